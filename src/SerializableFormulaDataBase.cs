/*
 * Keeps one process-wide table of experience per level and super-training costs. UpdateDataBase
 * fills it from server JSON, and it is saved to and reloaded from a file under
 * Application.persistentDataPath through SaveLoadSerializableFile. Every lookup first calls Load
 * whenever either list is empty, then works on the static instance. The experience list drives the
 * two level estimators, and the cost list is indexed by how many super trainings have been done.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class SerializableFormulaDataBase {
#region ATTRIBUTES
    /// <summary>
    /// Index lv - 1 holds the experience needed to leave level lv, so index 0 is level 1.
    /// </summary>
    public List<int>           expValuePerLv = new List<int>();
    public List<int>           superTrainCost = new List<int>();

    public static string       filePath = System.IO.Path.Combine(Application.persistentDataPath, "FormulaData.selnenor");
    private static SerializableFormulaDataBase   _instance = null;
#endregion // ATTRIBUTES

#region CONSTRUCTOR
    public SerializableFormulaDataBase() {
    }
#endregion // CONSTRUCTOR

#region PUBLIC_METHODS
    public static SerializableFormulaDataBase Load() {
        _instance = (SerializableFormulaDataBase) SaveLoadSerializableFile.Load(filePath);
        return _instance;
    }

    public static bool Save() {
        // Nothing is written while either list is empty, so an empty table never overwrites a
        // stored file.
        if(hasDataLoaded)
            return SaveLoadSerializableFile.Save(_instance, filePath);
        return false;
    }

    /// <summary>
    /// Drops the instance only when it holds data; the next access through Instance reloads it from
    /// the file.
    /// </summary>
    public static void Release() {
        if(hasDataLoaded)
            _instance = null;
    }
#endregion // PUBLIC_METHODS

#region SETTER_GETTER
    public static SerializableFormulaDataBase Instance {
        get { 
            if(_instance == null)
                Load();
            return _instance; 
        }
    }

    /// <summary>
    /// Reads through Instance, so merely checking this can trigger a file load.
    /// </summary>
    private static bool hasDataLoaded {
        get {
            return Instance != null && Instance.expValuePerLv != null && Instance.expValuePerLv.Count > 0 && Instance.superTrainCost != null && Instance.superTrainCost.Count > 0;
        }
    }
#endregion // SETTER_GETTER

#region PUBLIC_APIS
    public static void UpdateDataBase(JSONNode jsonNode) {
        if(jsonNode != null) {
            _instance = new SerializableFormulaDataBase();

            if(jsonNode["exp_formula"] != null) {
                _instance.expValuePerLv = new List<int>();
                // Reads the keys "1", "2" and so on in order, and stops at the first number whose
                // lookup compares equal to null, so any entries after a gap are ignored.
                for(int i = 1; jsonNode["exp_formula"][i.ToString()] != null; i++) {
                    _instance.expValuePerLv.Add(jsonNode["exp_formula"][i.ToString()].AsInt);
                }
            }

            if(jsonNode["super_train_cost_formula"] != null) {
                _instance.superTrainCost = new List<int>();
                // Costs keep array order; element n is returned by GetSuperTrainCost for a trained
                // count of n.
                foreach(JSONNode node in jsonNode["super_train_cost_formula"].AsArray) {
                    _instance.superTrainCost.Add(node.AsInt);
                }
            }

            Save();
        }
    }

    public static int GetExpValueByLv(int lv) {
        if(!hasDataLoaded)
            Load();
        
        int lvIndex = lv - 1;
        if(Instance.expValuePerLv != null && lvIndex >= 0 && lvIndex < Instance.expValuePerLv.Count)
            return Instance.expValuePerLv[lvIndex];
        return 0;   // Default
    }

    /// <summary>
    /// Worked example with expValuePerLv [100, 200, 300]: level 1 with 50 exp plus 300 gives 350.
    /// Subtracting 100 leaves 250 at level 2, subtracting 200 leaves 50 at level 3, and since 50
    /// &lt; 300 the loop stops and returns 3. Past the end of the table GetExpValueByLv returns 0,
    /// which also ends the loop, so the result never exceeds the table length plus one.
    /// </summary>
    public static int EstimateUpLv(int currLv, int currExp, int upExp) {
        if(!hasDataLoaded)
            Load();
        
        int estimatedLv = currLv;
        int estimatedExp = currExp + upExp;

        int maxExpByLv = GetExpValueByLv(estimatedLv);
        while(estimatedExp > 0 && maxExpByLv > 0) {
            if(estimatedExp >= maxExpByLv) {
                estimatedExp -= maxExpByLv;
                estimatedLv += 1;
                maxExpByLv = GetExpValueByLv(estimatedLv);
            } else {
                // Setting the requirement to 0 is how the loop exits once the remaining exp no
                // longer fills the current level.
                maxExpByLv = 0;
            }
        }

        return estimatedLv;
    }

    /// <summary>
    /// Runs the same walk as EstimateUpLv but returns progress into the reached level as a value
    /// from 0 to 1; the example above gives 50 / 300, about 0.17. Returns 1 when the loop ends
    /// without a partial level, for instance when the exp runs out exactly or the table has no
    /// entry for the level.
    /// </summary>
    public static float EstimateUpLvExp10(int currLv, int currExp, int upExp) {
        if(!hasDataLoaded)
            Load();

        int estimatedLv = currLv;
        int estimatedExp = currExp + upExp;
        int maxExpByLv = GetExpValueByLv(estimatedLv);
        while(estimatedExp > 0 && maxExpByLv > 0) {
            if(estimatedExp >= maxExpByLv) {
                estimatedExp -= maxExpByLv;
                estimatedLv += 1;
                maxExpByLv = GetExpValueByLv(estimatedLv);
            } else {
                float exp10 = (float)estimatedExp / (float)maxExpByLv;
                return Mathf.Clamp01(exp10);
            }
        }

        return 1f;
    }


    public static int GetSuperTrainCost(int currTrainedCount) {
        if(!hasDataLoaded)
            Load();
        
        if(currTrainedCount >= 0 && Instance.superTrainCost != null && Instance.superTrainCost.Count > 0) {
            // Counts past the end reuse the last cost: with [10, 20, 50], a count of 5 returns 50.
            // A negative count returns 0.
            if(currTrainedCount >= Instance.superTrainCost.Count)
                currTrainedCount = Instance.superTrainCost.Count - 1;
            return Instance.superTrainCost[currTrainedCount];
        }
        return 0;
    }
#endregion // API
}
