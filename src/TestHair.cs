/*
 * Swaps the hair model on a previewed footballer when idx changes, through inspector edits or the
 * two on-screen buttons. Hair prefabs are loaded from the asset bundle as "hair_" plus the index
 * and attached through FootballerPreview.SetHairModel.
 */
using UnityEngine;
using System.Collections;

using System;

using EvlenoPlatform_Script.Model;
using EvlenoPlatform_Script.Extensions;

public class TestHair : MonoBehaviour {
	public int idx = 1;
	private int currIdx = 1;
	private GameObject _hair;

	// Use this for initialization
	void Start () {
		GameObject model = transform.Find("main").gameObject;
		Transform headTrans = model.transform.Find("upperbody").Find("chest").Find("head");
		Transform parentHairTrans = headTrans.Find("HairContainer");

		UnityEngine.Object asset = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("hair_" + idx);

		GameObject go = asset as GameObject;

		if (go != null) {
			// SetHairModel returns the created hair object, which is kept so the next change can
			// destroy it.
			_hair = GetComponent<FootballerPreview>().SetHairModel(go);
			Debug.Log("_hair.localRotation: " + _hair.transform.localRotation);
		}

		currIdx = idx;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Comparing against currIdx means a reload happens only once per change of idx.
		if (idx != currIdx) {
			ChangeHair();
		}
	}

	IEnumerator WaitAndAddHair () {
		yield return new WaitForSeconds(1f);
		ChangeHair();
	}

	private void ChangeHair () {
		Quaternion lTos = Quaternion.identity;
		if (_hair != null) {
			lTos = _hair.transform.localRotation;

			// The current hair is destroyed before the next one is loaded, so the model never
			// shows two hairs.
			GameObject.Destroy(_hair);
		}

		GameObject model = transform.Find("main").gameObject;
		Transform headTrans = model.transform.Find("upperbody").Find("chest").Find("head");
		Transform parentHairTrans = headTrans.Find("HairContainer");
		// Index 38 is never loaded; it is moved on to 39.
		if (idx == 38) {
			idx++;
		}
		// If the asset is missing or not a GameObject, no new hair is attached, but currIdx is
		// still updated so the same index is not retried.
		UnityEngine.Object asset = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset("hair_" + idx);
		
		GameObject go = asset as GameObject;
		
		if (go != null) {
			_hair = GetComponent<FootballerPreview>().SetHairModel(go);
			Debug.Log("_hair.localRotation: " + _hair.transform.localRotation);
		}

		currIdx = idx;
	}

	void OnGUI () {
		if (GUI.Button(new Rect(0, 0, 200, 50), "Id++")) {
			idx++;
		}
		if (GUI.Button(new Rect(0, 60, 200, 50), "Id--")) {
			idx--;
			// Decrementing stops at 0.
			if (idx < 0) {
				idx = 0;
			}
		}
	}
}
