/*
 * Shows a footballer model for preview. Assigning footballerData starts UpdateContent, which
 * destroys the previous model, loads the body prefab from Resources and the hair from an asset
 * bundle, applies the data and shirt settings, and moves the clone onto the Preview layer. While
 * it runs, _isLoading makes new assignments get dropped, not queued. SetModel adopts a preview
 * built elsewhere, and the shirt, animation and rotation calls act on whichever preview is
 * current.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PreviewModelSetup : MonoBehaviour
{
	FootballerPreview _footballerPreview;
	FootballerData _footballerData;

	public bool fadeInOnStart;
	bool _isFading;

	bool _isLoading;
	/// <summary>
	/// -1 means unset: the shirtId getter fills it from user data, or 1 without it, and keeps it
	/// until SetShirtId replaces it.
	/// </summary>
	int _shirtId = -1;
	public int shirtId
	{
		get
		{
			if(_shirtId < 0)
			{
				if(Singleton<GameData>.Instance.userData != null)
				{
					_shirtId = Singleton<GameData>.Instance.userData.shirtID;
				}else
				{
					_shirtId = 1;
				}
			}
			return _shirtId;
		}
	}

	public FootballerData footballerData
	{
		set
		{
			if(!_isLoading)
			{
				_footballerData = value;
				
				if(_footballerData != null)
				{
					StartCoroutine(UpdateContent());
				}
			}
		}
	}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
	
	IEnumerator UpdateContent()
	{
		_isLoading = true;
		
		if(_footballerPreview != null) Destroy(_footballerPreview.gameObject);
		
		yield return new WaitForSeconds(0.5f);
		ResourceRequest modelRequest = null;
        // Model 1 uses the unsuffixed prefab; any other value, e.g. 3, loads model_preview_3.
        if (_footballerData.model == 1)
        {
			modelRequest = Resources.LoadAsync("Model/Preview/model_preview");
        }
		else
		{
			modelRequest = Resources.LoadAsync("Model/Preview/model_preview_" + _footballerData.model);
		}
		
		yield return modelRequest;
		
		GameObject modelPrefab = null;
		if(modelRequest.isDone)
		{
			modelPrefab = (GameObject)modelRequest.asset;
		}
		
		GameObject clone = (GameObject)Instantiate(modelPrefab);
		clone.transform.parent = transform;
		_footballerPreview = clone.GetComponent<FootballerPreview>();
		
		GameObject hairPrefab = null;
		AssetBundleRequest hairRequest =  Singleton<Request>.Instance.LoadAssetFromAssetBundleAsync("hair_" + (_footballerData == null? 1 : _footballerData.hairID), typeof(GameObject));
		yield return hairRequest;
		if(hairRequest.isDone)
		{
			hairPrefab = (GameObject)hairRequest.asset;
		}
		if(hairPrefab != null)
		{
			_footballerPreview.SetHairModel(hairPrefab);
		}
		
		_footballerPreview.footballerData = _footballerData;
		if(Singleton<GameData>.Instance.userData != null)
		{
			_footballerPreview.shirtColorID = Singleton<GameData>.Instance.userData.shirtColorID;
		}else
		{
			_footballerPreview.shirtColorID = 1;
		}
		_footballerPreview.SetShirtID(shirtId);

		// The clone slides from -200 to 0 on local z over 0.5 s; _isFading blocks RotateModel
		// until OnFadeFinish.
		if(fadeInOnStart)
		{
			clone.transform.localPosition = Vector3.forward * -200f;
			clone.transform.DOLocalMoveZ(0, 0.5f).OnComplete(OnFadeFinish);
			_isFading = true;
		}else
		{
			clone.transform.localPosition = Vector3.zero;
			_isFading = false;
		}

		clone.layer = LayerMask.NameToLayer("Preview");
		Util.ChangeLayersRecursively(clone.transform, "Preview");

		
		_isLoading = false;
	}

	void OnFadeFinish()
	{
		_isFading = false;
	}
	
	public void SetAnimationTrigger(string name)
	{
		Animator modelAnimator = _footballerPreview.GetComponent<Animator>();
		modelAnimator.SetTrigger(name);
	}
	
	public void SetShirtColor(int colorId)
	{
		_footballerPreview.SetShirtColorId(colorId);
	}
	
	/// <summary>
	/// Kept for later loads as well, and applied now only if a preview exists.
	/// </summary>
	public void SetShirtId(int shirtId)
	{
		_shirtId = shirtId;
		if(_footballerPreview != null)
		{
			_footballerPreview.SetShirtID(shirtId);
		}
	}
	
	public void SetModel(FootballerPreview footballerPreview, FootballerData footballerData)
	{
		_footballerPreview = footballerPreview;
		_footballerData = footballerData;

		_footballerPreview.footballerData = footballerData;

		_footballerPreview.gameObject.layer = LayerMask.NameToLayer("Preview");
		Util.ChangeLayersRecursively(_footballerPreview.gameObject.transform, "Preview");
	}

	/// <summary>
	/// Turns about the world up axis by dir times deltaAngel degrees, e.g. dir -1 gives -10° by
	/// default; ignored while fading or with no preview.
	/// </summary>
	public void RotateModel(int dir, float deltaAngel = 10f)
	{
		if(_isFading) return;
		
		if(_footballerPreview == null) return;
		if(dir != 0)
		{
			_footballerPreview.transform.Rotate(Vector3.up, dir*deltaAngel, Space.World);
		}
	}
}
