using UnityEngine;

/// <summary>
/// One shared component per type, kept across scene loads. Instance finds the component in the
/// scene, or makes a GameObject named after the type that carries it. It gives null once the
/// application is quitting, so teardown code that checks for null does not build a new one.
/// Subclasses keep their own Awake and Start; this base declares neither.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	private static bool _applicationIsQuitting = false;

	public static T Instance
	{
		get
		{
			if (_applicationIsQuitting)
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
	/// Unity sends this before it destroys the objects at quit; from then on Instance stays null.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
		_applicationIsQuitting = true;
	}
}
