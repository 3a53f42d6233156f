/*
 * Saves objects to disk and loads them back with BinaryFormatter. Both methods log failures and
 * return false or null instead of throwing.
 */
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveLoadSerializableFile 
{
	public SaveLoadSerializableFile()
	{
		
	}

	public static bool Save(object saveData, string filePath)
	{
		// A null object is not written and returns false without logging.
		if (saveData != null)
		{
			BinaryFormatter bf = null;
			try {
				bf = new BinaryFormatter();
				FileStream file = File.Create(filePath);

				bf.Serialize(file, saveData);
				file.Close();

				return true;
			}
			catch (System.Exception e) {
				// Any exception during create or serialize is logged, and the method returns
				// false.
				Debug.LogError(saveData.ToString() + " failed to save. Reason: " + e);
			}
		}

		return false;
	}

	public static object Load(string filePath)
	{
		// A missing file logs a warning and returns null. The caller must cast the result to the
		// expected type.
		if (File.Exists(filePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			try {
				FileStream iFile = File.Open(filePath, FileMode.Open);
				object savedData = bf.Deserialize(iFile);
				iFile.Close();

				return savedData;
			}
			catch (System.Exception ex)
			{
				Debug.LogError("File at " + filePath + " failed to load. Reason: " + ex);
			}
		}
		else
		{
			Debug.LogWarning("Can not find " + filePath);
		}

		return null;
	}
}
