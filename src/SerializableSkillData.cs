/*
 * Holds the skill master list parsed from a server JSON array, kept as a lazily loaded static
 * instance that is saved to and read back from a file under persistentDataPath. The constructor
 * builds both a list of every entry and a dictionary keyed by id. UpdateSkillDataBase replaces the
 * instance and saves it, while Instance and GetSkillDataById reload from the file whenever the
 * instance is missing or empty. Callers get copies of entries rather than the stored objects,
 * though each copy shares the effect list.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Skill data.
/// Json parse for serializable.
/// </summary>
[System.Serializable]
public class SerializableSkillDataBase {
    private List<SerializableSkillData> _skillDatas = new List<SerializableSkillData>();
    private Dictionary<int, SerializableSkillData> _dictSkillDatas = new Dictionary<int, SerializableSkillData>();

    /// <summary>
    /// Expects the node to be an array of skill objects, and each one becomes a
    /// SerializableSkillData.
    /// </summary>
    public SerializableSkillDataBase(JSONNode jsonNode) {
        _skillDatas = new List<SerializableSkillData>();
        _dictSkillDatas = new Dictionary<int, SerializableSkillData>();

        foreach (JSONNode skillDataNode in (jsonNode.AsArray)) {
            SerializableSkillData skillData = new SerializableSkillData(skillDataNode);
            _skillDatas.Add(skillData);
            // The list keeps every entry, duplicates included, while the dictionary keeps only the
            // first entry seen for each id.
            if (!_dictSkillDatas.ContainsKey(skillData.id)) {
                _dictSkillDatas.Add(skillData.id, skillData);
            }
        }
    }

    public static string filePath = Path.Combine(Application.persistentDataPath, "SkillData.selnenor");
    private static SerializableSkillDataBase _instance = null;
    public static SerializableSkillDataBase Load() {
        _instance = (SerializableSkillDataBase) SaveLoadSerializableFile.Load(filePath);
        return _instance;
    }

    public static bool Save() {
        // Save and Release both act only on a non-empty instance, so an empty parse is neither
        // written to the file nor dropped.
        if (_instance != null && !_instance.isEmpty)
            return SaveLoadSerializableFile.Save(_instance, filePath);
        return false;
    }

    public static void Release() {
        if (_instance != null && !_instance.isEmpty)
            _instance = null;
    }

#region GETTER
    public List<SerializableSkillData> skillDatas {
        get {
            return _skillDatas;
        }
    }

    public Dictionary<int, SerializableSkillData> dictSkillDatas {
        get {
            return _dictSkillDatas;
        }
    }

    public bool isEmpty {
        get {
            return _skillDatas == null || _skillDatas.Count == 0;
        }
    }

    /// <summary>
    /// An empty instance counts as not loaded, so every access reads the file again until it yields
    /// entries.
    /// </summary>
    public static SerializableSkillDataBase Instance {
        get { 
            if (_instance == null || _instance.isEmpty) {
                Load();
            }
           
            return _instance; 
        }
    }
#endregion // GETTER

#region PUBLIC_APIS
    public static void UpdateSkillDataBase(JSONNode jsonNode) {
        _instance = new SerializableSkillDataBase(jsonNode);
        Save();
    }

    public static SerializableSkillData GetSkillDataById(int id) {
        if (_instance == null || _instance.isEmpty) {
            Load();
        }

        if (Instance.dictSkillDatas.ContainsKey(id)){
            // Returns a new object so callers can change its fields without touching the stored
            // entry, though skillEffectList is still shared. An unknown id gives null.
            return new SerializableSkillData(Instance.dictSkillDatas[id]);
        }
        return null;
    }
#endregion // PUBLIC_APIS 
}

[System.Serializable]
public class SerializableSkillData {
    public int id;
    public string nameKey;
    public string descKey;
    public string type;
    public int readyEffect;
    public int afterEffect;

    public List<EffectData> skillEffectList = new List<EffectData>();

    /// <summary>
    /// Copies fields one by one; skillEffectList is the same List reference, not a new list.
    /// </summary>
    public SerializableSkillData(SerializableSkillData instantiateFrom) {
        id = instantiateFrom.id;
        nameKey = instantiateFrom.nameKey;
        descKey = instantiateFrom.descKey;
        readyEffect = instantiateFrom.readyEffect;
        afterEffect = instantiateFrom.afterEffect;
        type = instantiateFrom.type;
        skillEffectList = instantiateFrom.skillEffectList;
    }

    public SerializableSkillData(JSONNode jsonNode) {
        id = jsonNode["id"].AsInt;
        // Value reads the raw text, while the numeric fields go through AsInt and default to 0
        // when missing.
        nameKey = jsonNode["key_name"].Value;
        descKey = jsonNode["key_desc"].Value;
        readyEffect = jsonNode["ready_effect"].AsInt;
        afterEffect = jsonNode["after_effect"].AsInt;
        type = (string)jsonNode["type"];

        // A skill without a data array keeps the empty list created where the field is declared.
        if (jsonNode["data"] != null)
        {
            foreach (JSONNode typeNode in jsonNode["data"].AsArray) {
                EffectData skillEffect = new EffectData(typeNode);
                skillEffectList.Add(skillEffect);
            }
        }
    }

    [System.Serializable]
    public class EffectData {
        public int id;
        public float value;

        public EffectData(JSONNode jsonNode) {
            id = jsonNode["i"].AsInt;
            value = jsonNode["v"].AsFloat;
        }
    }
}
