/*
 * Loads a ShirtDatasObject asset from Resources on the first access to Instance and indexes its
 * shirtTextureDatas list by id for GetShirtTextureData. Load failures are caught and logged, which
 * leaves Instance null or with its dictionary not yet built.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShirtDatasObject : ScriptableObject
{
    public static string assetPath = "Model/ShirtDatasObject"; // do not change this

    private static ShirtDatasObject _instance;
    public static ShirtDatasObject Instance
    {
        get
        {
            if(_instance == null)
            {
                InitAPI();
            }
            return _instance;
        }
    }

    private static void InitAPI()
    {
        try
        {
            _instance = (ShirtDatasObject)Resources.Load(assetPath, typeof(ShirtDatasObject));  
            _instance.Init();
        }
        catch(System.Exception e)
        {
            Debug.Log("Error getting ShirtDatasObject in InitAPI: " + e.Message);
        }
    }

    
    /// <summary>
    /// Not serialized, so a loaded asset starts uninitialized and builds its dictionary on its
    /// first lookup.
    /// </summary>
    [System.NonSerialized]
    private bool isInited;

    public Color[] ShirtColors;
    public List<ShirtTextureData> shirtTextureDatas;

    [System.NonSerialized]
    private Dictionary<string, ShirtTextureData> _dictShirtTextureData;


    private void Init()
    {
        UpdateDictionary();
        isInited = true;
    }

    private void UpdateDictionary()
    {
        // Reuses an existing dictionary by clearing it, so a repeat call rebuilds it from the
        // current list.
        if(_dictShirtTextureData == null)
        {
            _dictShirtTextureData = new Dictionary<string, ShirtTextureData>();
        }
        else
        {
            _dictShirtTextureData.Clear();
        }

        for (int i = 0; i < shirtTextureDatas.Count; i++)
        {
            // Add throws ArgumentException on a duplicate id; when that happens inside InitAPI, it
            // is caught and logged.
            _dictShirtTextureData.Add(shirtTextureDatas[i].id, shirtTextureDatas[i]);
        }
    }

    public ShirtTextureData GetShirtTextureData(string shirtId)
    {
        if (!isInited)
        {
            Init();
        }

        // An unknown id logs an error and returns null.
        if (_dictShirtTextureData.ContainsKey(shirtId))
        {
            return _dictShirtTextureData[shirtId];
        }
        else
        {
            Debug.LogError("Can not find ShirtData: " + shirtId);
            return null;
        }
    }
}
