using UnityEngine;

/// <summary>
/// One shared component per type, kept across scene loads. Instance finds the component in the
/// scene, or makes a GameObject named after the type that carries it. Once the application is
/// quitting and the shared component has been destroyed, Instance gives null instead of making a
/// new one, so teardown code that checks for null leaves nothing behind. Subclasses keep their
/// own Awake and Start; this base declares neither.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	private static bool _applicationIsQuitting = false;

	private static bool _destroyedOnQuit = false;

	public static T Instance
	{
		get
		{
			if (_destroyedOnQuit)
			{
				return null;
			}

			if (_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));

				if (_instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					_instance = singleton.AddComponent<T>();
				}

				// No subclass calls this itself, and GameData, Request and PopupManager keep their
				// state from one scene to the next.
				DontDestroyOnLoad(_instance.gameObject);
			}

			return _instance;
		}
	}

	/// <summary>
	/// Unity sends this to every object before it destroys them at quit.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
		_applicationIsQuitting = true;
	}

	/// <summary>
	/// The shared component outlives every scene, so it is destroyed only when the application
	/// quits; from then on Instance stays null.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (_applicationIsQuitting && object.ReferenceEquals(this, _instance))
		{
			_destroyedOnQuit = true;
		}
	}
}
