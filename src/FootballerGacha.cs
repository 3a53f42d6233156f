/*
 * Builds the look of a gacha footballer model from a FootballerData. Assigning a different
 * footballerData records whether the player is a goalkeeper and calls UpdateModel. Awake caches
 * the model's child objects by their hierarchy paths. UpdateModel then swaps the hair prefab,
 * applies skin and shirt textures loaded by name from the asset bundle held by Singleton<Request>,
 * and shows or hides the gloves. Models 1 and 3 use the plain texture names and the user's shirt,
 * while other model values use "robot_" names and the player's skinID.
 */
using UnityEngine;

public class FootballerGacha : MonoBehaviour
{
	/// <summary>
	/// Read by UpdateModel and written only by the footballerData setter, which updates it before
	/// calling UpdateModel.
	/// </summary>
	private bool isGK = false;

	private FootballerData _footballerData;
	public FootballerData footballerData
	{
		get { return _footballerData; }
		set
		{
			// Assigning the same instance again does nothing, so the model is rebuilt only when a
			// different data object arrives.
			if (_footballerData != value)
			{
				_footballerData = value;

				// isGK is reset on each assignment and set to true only for a goalkeeper, which
				// gets gloves and "gk_" shirt keys.
				isGK = false;
				if(_footballerData.displayPosition == FootballerData.DisplayPosistion.GK)
				{
					isGK = true;
				}

				UpdateModel();
			}
		}
	}

	protected GameObject _main;
	protected Transform _hairContainer;
	protected GameObject _face;
	protected GameObject _leftEar;
	protected GameObject _rightEar;
	protected GameObject _body;
	protected GameObject _leftHand;
	protected GameObject _rightHand;
	protected GameObject _leftGrove;
	protected GameObject _rightGrove;
	protected GameObject _leftFoot;
	protected GameObject _rightFoot;
	protected GameObject _hair;

	void Awake()
	{
		// Children are looked up by fixed hierarchy names, and UpdateModel uses these references,
		// so the prefab must contain every path and footballerData should be assigned only after
		// Awake has run.
		_main = transform.Find ("main").gameObject;
		_hairContainer = _main.transform.Find ("upperbody").Find ("chest").Find ("head").Find ("HairContainer");
		_body = transform.Find ("model1").Find ("body").gameObject;
		_face = transform.Find ("model1").Find ("face").gameObject;
		_leftEar = transform.Find ("model1").Find ("L_ear").gameObject;
		_rightEar = transform.Find ("model1").Find ("R_ear").gameObject;
		_leftHand = transform.Find ("model1").Find ("LH").gameObject;
		_rightHand = transform.Find ("model1").Find ("RH").gameObject;
		_leftGrove = transform.Find ("model1").Find ("groves:LH_grove").gameObject;
		_rightGrove = transform.Find ("model1").Find ("groves:RH_grove").gameObject;

		_leftFoot = transform.Find ("model1").Find ("LF").gameObject;
		_rightFoot = transform.Find ("model1").Find ("RF").gameObject;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void UpdateModel()
	{
		// The model is moved to the same fixed world position on every rebuild.
		transform.position = new Vector3 (0f, -157.4534f, -10.64415f);

		//创建头发模型
		GameObject hairModel = _hair;

		// The previous hair stays referenced in hairModel. Destroy only takes effect at the end of
		// the frame, so its local rotation can still be copied onto the new hair below.
		if (_hair != null) 
		{
			Destroy(_hair);
		}

		// A hairID of 0 or less leaves the player without hair. Otherwise the prefab named "hair_"
		// plus the ID, for example "hair_7", is instantiated from the shared asset bundle.
		if (_hairContainer != null && _footballerData != null && _footballerData.hairID > 0) 
		{
			_hair = Instantiate (Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("hair_" + (_footballerData == null ? 1 : _footballerData.hairID))) as GameObject;

			// The outline shader goes on the root renderer if there is one, otherwise on every
			// child renderer.
			if (_hair.GetComponent<Renderer> () != null) 
			{
				_hair.GetComponent<Renderer> ().material.shader = Shader.Find ("Toon/Basic Outline");
			} 
			else 
			{
				foreach (Renderer renderer in _hair.GetComponentsInChildren<Renderer>()) 
				{
					renderer.material.shader = Shader.Find ("Toon/Basic Outline");
				}
			}

			if (_hair != null) 
			{
				_hair.transform.parent = _hairContainer;
				_hair.transform.localPosition = Vector3.zero;
				if (hairModel != null) 
				{
					_hair.transform.localRotation = hairModel.transform.localRotation;
				}
			}
		}

		// Skin ID 1 keeps the model's current skin textures. Any other ID loads "skin_N" for
		// models 1 and 3 or "robot_skin_N" otherwise, so skinID 4 on model 2 loads "robot_skin_4".
		int skinId = _footballerData == null ? 1 : _footballerData.skinID;

		if (skinId != 1) 
		{
			Texture2D faceTexture = null;
			if (_footballerData.model == 1 || _footballerData.model == 3)
			{
				faceTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("skin_" + skinId) as Texture2D;
			}
			else
			{
				faceTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("robot_skin_" + skinId) as Texture2D;
			}
			
			if (faceTexture != null) 
			{
				if (_face != null)
				{
					_face.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", faceTexture);
				}
				
				_leftEar.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", faceTexture);
				_rightEar.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", faceTexture);

				// Only models 1 and 3 also put the skin on the hands and on the body's second
				// material.
				if(footballerData.model == 1 || footballerData.model == 3)
				{
					_leftHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", faceTexture);
					_rightHand.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", faceTexture);
					_body.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", faceTexture);
				}
			}
		}
		
		// The key joins "gk_" or "p_" with the user's shirtID for models 1 and 3 (or no data) and
		// with the player's skinID for other models. A goalkeeper on model 1 with shirtID 3 gets
		// "gk_3", loaded as "shirt_gk_3" and later as "grove_gk_3".
		string shirtTextureKey = (isGK ? "gk_" + "" : "p_" + "") + (_footballerData == null || _footballerData.model == 1 || _footballerData.model == 3 ? Singleton<GameData>.Instance.userData.shirtID : _footballerData.skinID);
		
		Texture2D shirtTexture = null;
		if (_footballerData == null || _footballerData.model == 1 || _footballerData.model == 3) 
		{
			shirtTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("shirt_" + shirtTextureKey) as Texture2D;
		} 
		else 
		{
			shirtTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("robot_shirt_" + shirtTextureKey) as Texture2D;
		}
		
		// If no shirt texture is found, the shirt, foot and hand materials keep whatever they had.
		if (shirtTexture)
		{
			int shirtNumber = _footballerData == null ? 1 : _footballerData.shirtNumber;
			ShirtTextureData shirtTextureData = ShirtDatasObject.Instance.GetShirtTextureData (shirtTextureKey);
			
			// The numbered shirt comes from ShirtNumberUtil.AddNumber. It is given the key's
			// number data, the shirt number (1 without data) and the colour data for the user's
			// shirtColorID.
			Texture2D resultShirt = ShirtNumberUtil.AddNumber(shirtTexture, shirtTextureData.numberDatas, shirtNumber, shirtTextureData.GetShirtColorData(Singleton<GameData>.Instance.userData.shirtColorID));
			
			// Models 1 and 3 blend the shirt over material 0 through _BlendTex and tint the body.
			// Model 2 replaces _MainTex, including on the hands. Any other model value loads a
			// shirt but applies it nowhere.
			if (_footballerData == null
			    || _footballerData.model == 1 || _footballerData.model == 3)
			{
				_body.GetComponent<Renderer> ().materials [0].SetTexture ("_BlendTex", resultShirt);
				_leftFoot.GetComponent<Renderer> ().materials [0].SetTexture ("_BlendTex", resultShirt);
				_rightFoot.GetComponent<Renderer> ().materials [0].SetTexture ("_BlendTex", resultShirt);
				// shirtColorID is treated as 1-based here, so ID 1 reads ShirtColors[0].
				_body.GetComponent<Renderer>().materials[0].SetColor("_Color", ShirtDatasObject.Instance.ShirtColors[Singleton<GameData>.Instance.userData.shirtColorID - 1]);
			}
			else if (_footballerData.model == 2)
			{
				_body.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", resultShirt);
				_leftFoot.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", resultShirt);
				_rightFoot.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", resultShirt);
				_leftHand.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", resultShirt);
				_rightHand.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", resultShirt);
			}
		}

		if (isGK) 
		{
            Texture2D leftGroveTexture;

			// Glove textures follow the shirt key and fall back to "grove_gk_1" when no matching
			// texture exists. Both gloves share one texture.
			leftGroveTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("grove_" + shirtTextureKey) as Texture2D;

			if (leftGroveTexture == null) 
			{
				leftGroveTexture = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset ("grove_gk_1") as Texture2D;
			} 
			
			_leftGrove.SetActive(true);
			_rightGrove.SetActive(true);
			_leftGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", leftGroveTexture);
			_rightGrove.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", leftGroveTexture);
		} 
		else 
		{
			// Gloves are hidden for field players and shown again for a goalkeeper.
			_leftGrove.SetActive(false);
			_rightGrove.SetActive(false);
		}
	}
}
