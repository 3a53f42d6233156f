/*
 * Holds equipment sets, each pairing an id with a prefab name and a texture name, and finds them
 * by id through a dictionary built from the serialized array on first access.
 */
using System;
using System.Collections.Generic;
using Library.DataTable;
using Library.K_Collection;
using UnityEngine;


public class FootballerEquipmentData : ScriptableObject
{
	public EquipmentSetData[] setDatas;

	/// <summary>
	/// Built once on first read and never rebuilt, so later changes to setDatas are not seen; a
	/// repeated id in setDatas makes Add throw.
	/// </summary>
	[NonSerialized] Dictionary<int, EquipmentSetData> _dictEquipmentSetData;
	public Dictionary<int, EquipmentSetData> dictEquipmentSetData{
		get{
			if(_dictEquipmentSetData == null){
				_dictEquipmentSetData = new Dictionary<int, EquipmentSetData>();
				if(setDatas != null){
					for(int i=0; i<setDatas.Length; i++){
						_dictEquipmentSetData.Add(setDatas[i].id, setDatas[i]);
					}
				}
			}
			return _dictEquipmentSetData;
		}
	}

	/// <summary>
	/// An unknown id gives null instead of throwing.
	/// </summary>
	public EquipmentSetData GetSetDataById(int id){
		if(dictEquipmentSetData != null && (dictEquipmentSetData.Count > 0) && dictEquipmentSetData.ContainsKey(id))
			return dictEquipmentSetData[id];
		return null;
	}
}

[Serializable]
public class EquipmentSetData
{
	public int id;
	public string prefabName;
	public string textureName;
}
