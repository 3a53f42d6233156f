/*
 * Loading scene that asks the server for the current data and asset versions, saves the data
 * version, and updates the local skill, footballer and formula databases from the reply. It then
 * downloads or loads the cached asset bundle for the server's asset version, showing progress on a
 * slider. Once the bundle is ready it hands the WWW object to Request and moves on to
 * LandingScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class DownloadContentScene : MonoBehaviour
{
	WWW www;
	Text _textPrecent;
	Slider _slider;

	private void Awake ()
	{
		_slider = transform.Find ("ImageBg/Slider").GetComponent<Slider> ();
		_textPrecent = transform.Find ("ImageBg/Slider/TextPercent").GetComponent<Text> ();
	}

	void Start ()
	{
		Input.multiTouchEnabled = false;

		CheckDataVersion ();
	}

	private void CheckDataVersion ()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		// If any local database fails to load, "-1" is sent instead of the saved version. The
		// saved version defaults to "-1" too, so a first run or a missing database requests all
		// the data.
		if (SerializableFootballerDataBase.Load () == null || SerializableFormulaDataBase.Load () == null || SerializableSkillDataBase.Load () == null) {
			parameters.Add ("data_version", "-1");
		} else {
			parameters.Add ("data_version", PlayerPrefs.GetString ("DATA_VERSION", "-1"));
		}

		Singleton<Request>.Instance.CallAPI (Request.API_CHECK_VERSION, parameters, OnCheckVersionCallback, false, true, true);
	}

	private void OnCheckVersionCallback (SimpleJSON.JSONNode jsonNode)
	{
		if (jsonNode ["error_code"].AsInt == (int)Request.RequestError.SUCCESS) {
			int assetVersion = jsonNode ["data"] ["asset_version"].AsInt;

			// Starts the bundle download before the databases are updated; both happen in this
			// callback.
			LoadAsset (assetVersion);

			string dataVersion = (string)jsonNode ["data"] ["data_version"];
			PlayerPrefs.SetString ("DATA_VERSION", dataVersion);
			PlayerPrefs.Save ();

			if (jsonNode ["data"] ["skill_arr"] != null) {
				SerializableSkillDataBase.UpdateSkillDataBase (jsonNode ["data"] ["skill_arr"]);
			}

			if (jsonNode ["data"] ["footballer_arr"] != null) {
				SerializableFootballerDataBase.UpdateFootballerDataBase (jsonNode ["data"] ["footballer_arr"]);
			}

			if (jsonNode ["data"] ["formula_arr"] != null && jsonNode ["data"] ["formula_arr"] != null) {
				SerializableFormulaDataBase.UpdateDataBase (jsonNode ["data"] ["formula_arr"]);
			}
		}
	}

	void Update ()
	{
		if (www != null) {
			_slider.value = www.progress;
			// Progress is a fraction from 0 to 1, so 0.374 shows as "37%".
			_textPrecent.text = (int)(_slider.value * 100.0f) + "%";
		}
	}

	void LoadAsset (int version)
	{
		string url = Request.ASSETBUNDLE_URL;
		url += ".android.unity3d";
		StartCoroutine (load (url, version));
	}

	IEnumerator load (string url, int version)
	{
		// The Unity cache must be ready before versions can be checked or loaded.
		while (!Caching.ready)
			yield return null;

		if (!Caching.IsVersionCached (url, version)) {
			// When the requested version isn't cached, the whole cache is cleared before
			// downloading it.
			Caching.CleanCache ();
		}

		www = WWW.LoadFromCacheOrDownload (url, version);
		yield return www;

		// Throwing ends the coroutine, so Request never receives the bundle and LandingScene is
		// not loaded.
		if (www.error != null)
			throw new System.Exception ("WWW download had an error: " + www.error);

		Singleton<Request>.Instance.wwwAsset = www;

		// Releases the databases once the bundle is ready, just before leaving the scene.
		SerializableFootballerDataBase.Release ();
		SerializableFormulaDataBase.Release ();
		SerializableSkillDataBase.Release ();
		Singleton<LoadLevelManager>.Instance.LoadLevel ("LandingScene");
	}
}
