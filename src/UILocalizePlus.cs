using UnityEngine;

/// <summary>
/// Attach this script to any text label to make it localizable.
/// The value you provide for the key will replace whatever the label currently has.
/// </summary>

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class UILocalizePlus : MonoBehaviour
{
	public string key;

    bool mStarted = false;

    public string value
    {
        set
        {
            // Null or empty translations leave the component unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text>();
                UnityEngine.UI.Image image = GetComponent<UnityEngine.UI.Image>();

                if (label != null)
                {
                    // When the label is an InputField's text component, the field's text is set,
                    // because the field would otherwise overwrite the label.
                    UnityEngine.UI.InputField input = Util.FindInParents<UnityEngine.UI.InputField>(label.gameObject);
                    if (input != null && input.textComponent == label) input.text = value;
                    else label.text = value;
                }
                else
                if (image != null)
                {
                    // For an image the translation names the sprite to show, loaded from Resources.
                    image.sprite = Resources.Load<Sprite>(value);
                    image.SetNativeSize();
                }
            }
        }
    }

    /// <summary>
    /// Localize the widget on enable, but only if it has been started already.
    /// </summary>

    void OnEnable ()
    {
        // Start has not run before the first OnEnable, so this skips it there and avoids
        // localizing twice on the first activation.
        if (mStarted) OnLocalize();
    }

    void Start ()
    {
        mStarted = true;
        OnLocalize();
    }

    /// <summary>
    /// Localize the widget.
    /// </summary>

    public void OnLocalize ()
    {
        // With no key set, the label's current text becomes the key, and the key is then kept for
        // later refreshes.
        if (string.IsNullOrEmpty(key))
        {
            UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text>();
            if (label != null)
            {
                key = label.text;
            }
        }

        if (!string.IsNullOrEmpty(key)) value = K_Localization.Get(key);
    }
}
