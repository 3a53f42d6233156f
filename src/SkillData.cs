/*
 * Runtime skill model built either from the stored SerializableSkillData or directly from a JSON
 * node. Both paths convert the type string into the Type enum and each effect entry into a
 * SkillEffectData. The display name and description are resolved on each read from a language
 * table loaded once from the asset bundle held by Singleton<Request>, using the current
 * K_Localization.language. GetReadyEffect and GetAfterEffect map numeric effect codes to prefabs
 * under Resources, and GetJSONNode writes a few of the fields back to JSON.
 */
using System.Collections.Generic;
using SimpleJSON;


/// <summary>
/// Skill data.
/// Json parse for runtime using
/// </summary>
public class SkillData
{
    private static K_LanguageData _languageData = null;

    /// <summary>
    /// Loaded on first access and kept in a static field shared by every SkillData, so the asset
    /// bundle must be reachable at that moment.
    /// </summary>
    public static K_LanguageData languageData {
        get {
            if (_languageData == null) {
                _languageData = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("SkillLanguageData", typeof(K_LanguageData)) as K_LanguageData;
            }
            return _languageData;
        }
    }
    public int id;
    public string nameKey;
    public string descKey;
    /// <summary>
    /// Stays at kNone, the enum's zero value, until a constructor parses a type string.
    /// </summary>
    public Type type;
    public int level;
    public int readyEffect;
    public int afterEffect;
    public List<SkillEffectData> skillEffectList = new List<SkillEffectData>();

    public string name {
        get {
            return languageData.GetText(nameKey, K_Localization.language);
        }
    }

    public string desc {
        get {
            return languageData.GetText(descKey, K_Localization.language);
        }
    }

    public enum Type
    {
        kNone = 0,
        kShoot = 1,
        kDribble = 2,
        kPass = 3,
        kIntercept = 4,
        kTackle = 5,
        kSave = 6,
        kCopy = 7,
    }

    /// <summary>
    /// Skill effect ids, matched against SkillEffectData.id (the server's data[].i).
    /// </summary>
    public enum EffectId
    {
        kAllFeeler = 1,
        kPowFeeler = 2,
        kSpeFeeler = 3,
        kTecFeeler = 4,
        kAllBlocker = 5,
        kPowBlocker = 6,
        kSpeBlocker = 7,
        kTecBlocker = 8,
        kPass = 9,
        kPowShoot = 10,
        kSpeShoot = 11,
        kAllShoot = 12,
        kPowFinish = 13,
        kSpeFinish = 14,
        kTecFinish = 15,
        kAllGk = 16,
        kPowGk = 17,
        kSpeGk = 18,
        kTecGk = 19,
    }

    /// <summary>
    /// init default skill
    /// </summary>
    public SkillData()
    {
        // No type, effect codes or effects are set, so type stays kNone and both effect getters
        // return null.
        id = 1;
        nameKey = "skill_name0";
        descKey = "skill_desc0";
        level = 10;
    }

    /// <summary>
    /// create instance with serializable data
    /// </summary>
    /// <param name="data">Data.</param>
    public SkillData(SerializableSkillData data) {
        id = data.id;
        nameKey = data.nameKey;
        descKey = data.descKey;
        // The serialized form carries no level, so a skill built from it starts at level 1.
        level = 1;
        readyEffect = data.readyEffect;
        afterEffect = data.afterEffect;
        type = getTypeFromString(data.type);
        // Each effect is converted into a new SkillEffectData, so this list is independent of the
        // source's list.
        skillEffectList = new List<SkillEffectData>();
        foreach (SerializableSkillData.EffectData _d in  data.skillEffectList) {
            SkillEffectData _e = new SkillEffectData(_d);
            skillEffectList.Add(_e);
        }
    }

    /// <summary>
    /// create instance use json data
    /// </summary>
    /// <param name="jsonNode">Json node.</param>
    public SkillData(JSONNode jsonNode)
    {
        id = jsonNode["id"].AsInt;
        nameKey = jsonNode["key_name"].Value;
        descKey = jsonNode["key_desc"].Value;
        // A missing lv reads as 0 through AsInt.
        level = jsonNode["lv"].AsInt;
        readyEffect = jsonNode["ready_effect"].AsInt;
        afterEffect = jsonNode["after_effect"].AsInt;
        type = getTypeFromString((string)jsonNode["type"]);

        // Without a data array the list stays as it was initialised at its declaration: empty.
        if (jsonNode["data"] != null)
        {
            foreach (JSONNode typeNode in jsonNode["data"].AsArray)
            {
                SkillEffectData skillEffect = new SkillEffectData(typeNode);
                skillEffectList.Add(skillEffect);
            }
        }

    }
        
    /// <summary>
    /// Builds a new object holding id, the name and description keys under skill_title and
    /// skill_desc, and lv. Type, effect codes and effects are not written.
    /// </summary>
    public JSONNode GetJSONNode()
    {
        JSONNode retVal = JSON.Parse("{}");
        retVal["id"].AsInt = this.id;
        retVal["skill_title"].Value = nameKey;
        retVal["skill_desc"].Value = descKey;
        retVal["lv"].AsInt = this.level;

        return retVal;
    }

    /// <summary>
    /// Matches exact lowercase strings; any other value, null included, logs an error and yields
    /// kNone.
    /// </summary>
    private Type getTypeFromString(string str) {
        if (str == "shoot")
            return Type.kShoot;
        else if (str == "dribble")
            return Type.kDribble;
        else if (str == "pass")
            return Type.kPass;
        else if (str == "intercept")
            return Type.kIntercept;
        else if (str == "tackle")
            return Type.kTackle;
        else if (str == "save")
            return Type.kSave;
        else if (str == "copy")
            return Type.kShoot;
        else
            UnityEngine.Debug.LogError("Do not have this skill type!!!( " + str + " )");
        return Type.kNone;
    }

    public UnityEngine.GameObject GetReadyEffect() {
        UnityEngine.GameObject _gameObject = null;
        // Codes 1 to 5 pick a ready prefab, and any other code, 0 included, returns null, as does
        // a path with no asset. The loaded prefab itself is returned, not a new instance of it.
        switch (this.readyEffect) {
            case 1:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/dribble_skills/SkillEffectObject_dribbleready");
                break;
            case 2:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/pass_skills/SkillEffectObject_passready");
                break;
            case 3:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/save_skills/SkillEffectObject_saveready");
                break;
            case 4:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/SkillEffectObject_shootready");
                break;
            case 5:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/tackle_skills/SkillEffectObject_tackleready");
                break;
            default:
                break;
        }

        return _gameObject;
    }

    public UnityEngine.GameObject GetAfterEffect() {
        UnityEngine.GameObject _gameObject = null;
        // Codes 1 to 11 map to after-effect prefabs; any other code gives null.
        switch (this.afterEffect) {
            case 1:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/dribble_skills/SkillEffectObject_boxdribble");
                break;
            case 2:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/dribble_skills/SkillEffectObject_lightingdribble");
                break;
            case 3:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/pass_skills/SkillEffectObject_pass");
                break;
            case 4:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/save_skills/SkillEffectObject_save");
                break;
            case 5:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/shootblue");
                break;
            case 6:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/shootgreen");
                break;
            case 7:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/shootorange");
                break;
            case 8:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/shootpurple");
                break;
            case 9:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/shoot_skills/SuperShoot_Star 1");
                break;
            case 10:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/tackle_skills/SkillEffectObject_tacklemetal");
                break;
            case 11:
                _gameObject = (UnityEngine.GameObject)UnityEngine.Resources.Load("SkillEffect/tackle_skills/SkillEffectObject_tacklemud");
                break;
            default:
                break;
        }
        return _gameObject;
    }

    /// <summary>
    /// Skill effect data
    /// </summary>
    public class SkillEffectData
    {
        /// <summary>
        /// Both constructors fill the same two values, either from the JSON keys i and v or from a
        /// stored EffectData.
        /// </summary>
        public int id;
        public float value;

        public SkillEffectData(JSONNode jsonNode)
        {
            id = jsonNode["i"].AsInt;
            value = jsonNode["v"].AsFloat;
        }

        public SkillEffectData(SerializableSkillData.EffectData data) {
            id = data.id;
            value = data.value;
        }
    }
}
