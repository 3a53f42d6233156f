/*
 * On Awake, starts a coroutine that loads an asset bundle packed inside the Android APK and
 * instantiates the bundle's main asset. The other two coroutines load named prefabs or go through
 * Unity's versioned cache.
 */
using UnityEngine;
using System.Collections;

public class InitPref : MonoBehaviour {
	public static readonly string PathURL = "jar:file://" + Application.dataPath + "!/assets/";


	// Use this for initialization
	void Awake () {
		// The bundle is read from the local APK, so it is loaded whether or not there is a network.
		if(Application.internetReachability == NetworkReachability.NotReachable)
			Debug.Log("internet not connect");
		StartCoroutine(LoadMainGameObject(PathURL + "Fooballer Database.assetbundle"));
		Debug.Log (PathURL + "Fooballer Database.assetbundle");
	}

	IEnumerator LoadMainGameObject(string path){

		WWW bundle = new WWW (path);
		yield return bundle;

		yield return Instantiate (bundle.assetBundle.mainAsset);
		// Unload(false) frees the bundle but keeps the instantiated objects alive.
		bundle.assetBundle.Unload (false);
	}

	IEnumerator LoadALLGameObject(string path){
		
		WWW bundle = new WWW (path);
		yield return bundle;
		
		var obj0 = bundle.assetBundle.LoadAsset ("Prefab0");
		var obj1 = bundle.assetBundle.LoadAsset ("Prefab1");
		yield return Instantiate (obj0);
		yield return Instantiate (obj1);
		bundle.assetBundle.Unload (false);
	}

	IEnumerator LoadMainCacheGameObject(string path){
		
		// A cached copy is reused only when its version matches the 5 passed here; otherwise the
		// bundle is fetched again.
		WWW bundle = WWW.LoadFromCacheOrDownload(path,5);
		yield return bundle;
		
		yield return Instantiate (bundle.assetBundle.mainAsset);
		bundle.assetBundle.Unload (false);
	}
}
