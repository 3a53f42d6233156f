/*
 * Captures one screenshot per hair id on a footballer rig: Start hides every child of the head
 * except head2, and CapIt then swaps hair models under head2 frame by frame, saving to filePath
 * plus the id plus .png.
 */
using UnityEngine;
using System.Collections;

public class ShirtTestScreenCapture : MonoBehaviour
{
	public GameObject footballer;
	public string filePath;
	public int fromHairID = 1;
	public int toHairID = 1;
	public int quality = 1;
	
	GameObject _main;
	GameObject _hairContainer;
	GameObject _originalHair;
	
	void Start()
	{
		_main = footballer.transform.Find("main").gameObject;
		_hairContainer = _main.transform.Find("upperbody").Find("chest").Find("head").gameObject;
		_originalHair = _hairContainer.transform.Find("head2").gameObject;
		
		for(int i = 0; i < _hairContainer.transform.childCount; i++)
		{
			if(_hairContainer.transform.GetChild(i).name != "head2")
			{
				_hairContainer.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		
		StartCoroutine(CapIt());
	}
	
	void Update()
	{
		
	}
	
	IEnumerator CapIt()
	{
		for(int j = fromHairID; j <= toHairID; j++)
		{
			yield return 0;
			
			// Hiding all of head2's children also hides the hair cloned in the previous loop pass;
			// ids with no Resources prefab are skipped without a capture.
			for (int i = 0; i < _originalHair.transform.childCount; i++)
			{
				_originalHair.transform.GetChild(i).gameObject.SetActive(false);
			}
			
			Object hairObject = Resources.Load("Model/hair_" + j);
			if(hairObject != null)
			{
				GameObject hairClone = (GameObject)Object.Instantiate(Resources.Load("Model/hair_" + j));
				hairClone.transform.parent = _originalHair.transform;
				hairClone.transform.position = Vector3.zero;
				hairClone.transform.rotation = _originalHair.transform.rotation;
				
				// quality is passed as the supersize factor.
				Application.CaptureScreenshot(filePath + j + ".png", quality);
				Debug.Log("Cap hairID: " + j + " Complete!!!");
			}
		}
	}
}
