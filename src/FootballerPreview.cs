/*
 * Footballer whose footballerData setter resets stamina, GK state and model, while the Set methods
 * swap shirt, glove, hair and skin art loaded from the shared asset bundle. Models 1 and 3, or no
 * data at all, use the normal textures, and other models use robot_ ones. Update and LateUpdate
 * are overridden empty, so no per-frame base behaviour runs.
 */
using UnityEngine;

public class FootballerPreview : FootballerBase
{
	public override FootballerData footballerData
	{
		get
		{
			return _footballerData;
		}
		set
		{
			// Reassigning the same data does nothing, so stamina is not refilled and the model is
			// not rebuilt.
			if (_footballerData != value)
			{
				_footballerData = value;
				stamina = _footballerData.totalStamina;
				if (_footballerData.displayPosition == FootballerData.DisplayPosistion.GK)
				{
					// isGK is set to true here and cleared below when a non-GK footballer is
					// assigned later.
					isGK = true;
				}
				else
				{
					isGK = false;
				}
				UpdateModel();
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
	}

	protected override void LateUpdate()
	{
	}

	public void InitForCreateAccount()
	{
		FootballerData footballerData = new FootballerData();
		// Assigning through the property runs the setter, so the new data resets stamina, GK state
		// and model.
		this.footballerData = footballerData;
	}

	public void SetShirtColorId(int colorID)
	{
		_shirtColorID = colorID;
		// Reapplying the current shirt ID rebuilds the textures with the new colour.
		SetShirtID(shirtID);
	}

	public void SetShirtID(int shirtID)
	{
		// The number comes from footballerData, so this overload needs data assigned.
		SetShirtID(shirtID, footballerData.shirtNumber);
	}

	public void SetShirtID(int shirtID, int shirtNumber)
	{
		this.shirtID = shirtID;
		this.shirtNumber = shirtNumber;
		// The key is gk_ or p_ plus the ID. For example, a GK with shirt 5 gives gk_5, which is
		// used for shirt_gk_5 and grove_gk_5.
		string text = (isGK ? "gk_" : "p_") + shirtID;
		Texture2D texture2D;
		if (footballerData == null || footballerData.model == 1 || footballerData.model == 3)
		{
			texture2D = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("shirt_" + text);
		}
		else
		{
			texture2D = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("robot_shirt_" + footballerData.skinID);
		}
		if (texture2D)
		{
			ShirtTextureData shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData(text);
			Texture2D blendTex = ShirtNumberUtil.AddNumber(texture2D, shirtTextureData.numberDatas, shirtNumber, shirtTextureData.GetShirtColorData(shirtColorID));
			if (footballerData == null || footballerData.model == 1 || footballerData.model == 3)
			{
				_body.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", blendTex);
				_leftFoot.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", blendTex);
				_rightFoot.GetComponent<Renderer>().materials[0].SetTexture("_BlendTex", blendTex);
				// Colour IDs are 1-based, so ID 1 tints with ShirtColors[0]. An ID of 0, or one
				// past the end of the array, leaves the tint unchanged.
				if (_shirtColorID > 0 && _shirtColorID <= ShirtDatasObject.Instance.ShirtColors.Length)
				{
					_body.GetComponent<Renderer>().materials[0].SetColor("_Color", ShirtDatasObject.Instance.ShirtColors[_shirtColorID - 1]);
				}
			}
			else if (footballerData.model == 2)
			{
				// Model 2 gets the numbered shirt as its main texture with no tint. Any other
				// model outside 1 and 3 loads the robot shirt but applies nothing.
				_body.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", blendTex);
				_leftFoot.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", blendTex);
				_rightFoot.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", blendTex);
			}
		}
		if (isGK)
		{
			Texture2D mainTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("grove_" + text);
			if (mainTexture == null)
			{
				// A missing glove texture for this shirt falls back to grove_gk_1.
				mainTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("grove_gk_1");
			}
			_leftGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", mainTexture);
			_rightGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", mainTexture);
		}
		else
		{
			_leftGrove.SetActive(false);
			_rightGrove.SetActive(false);
		}
	}

	public void SetHairID(int hairID, bool fromAssetBundle = true)
	{
		// The prefab name comes from the field this.hairID, which is first set from the hairID parameter.
		this.hairID = hairID;
		// A missing prefab returns below and leaves the current hair in place. So clearing hair
		// with an ID of zero or less only happens when a prefab of that name loads.
		GameObject hairPrefab = (fromAssetBundle ? Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<GameObject>("hair_" + this.hairID) : Resources.Load<GameObject>("model/hair_" + this.hairID));
		if (!(hairPrefab != null))
		{
			return;
		}
		if (hairPrefab.GetComponent<Renderer>() != null)
		{
			hairPrefab.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Toon/Basic Outline");
		}
		else
		{
			Renderer[] componentsInChildren = hairPrefab.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in componentsInChildren)
			{
				renderer.material.shader = Shader.Find("Toon/Basic Outline");
			}
		}
		// Object.Destroy takes effect at the end of the frame, so oldHair can still be read below
		// to pass its rotation to the new hair.
		GameObject oldHair = _hair;
		if (_hair != null)
		{
			Object.Destroy(_hair);
		}
		if (!(_hairContainer != null) || this.hairID <= 0)
		{
			return;
		}
		_hair = Object.Instantiate(hairPrefab);
		if (_hair != null)
		{
			_hair.transform.parent = _hairContainer;
			_hair.transform.localPosition = Vector3.zero;
			if (oldHair != null)
			{
				_hair.transform.localRotation = oldHair.transform.localRotation;
			}
		}
	}

	public void SetSkinID(int skinID)
	{
		Texture2D skinTexture;
		if (footballerData == null || footballerData.model == 1 || footballerData.model == 3)
		{
			skinTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("skin_" + skinID);
		}
		else
		{
			skinTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("robot_skin_" + skinID);
		}
		// The texture is passed on even when the load found nothing.
		SetSkinTexture(skinTexture);
	}
}
