using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SwapImageSpriteOnToggle : MonoBehaviour
{
    public Image image;
    public Sprite defualtSprite;
    public Sprite targetSprite;

    /// <summary>
    /// Optional; without a Toggle here, the sprite changes only when ToggleChanged is called from
    /// outside.
    /// </summary>
    Toggle  _toogle;

    // Use this for initialization
    void Awake()
    {
        // Image가 할당되지 않은 경우 GetComponent로 Image를 검색
        if (image == null)
            image = GetComponent<Image>();

        // 토글 컴포넌트 GetComponet
        _toogle = GetComponent<Toggle>();
    }

    // 
    void Start () {
        
        // 토글 컴포넌트가 있는 경우에 초기 설정
        if ( _toogle != null )
        {
            // Matches the sprite to the toggle's starting state before any change event arrives.
            ToggleChanged(_toogle);
        }   
    }

    //
    public void ToggleChanged( Toggle toggle )
    {
        // Image가 할당되지 않은 경우 동작하지 않음
        if (image == null)
            return;

        // The toggle passed in decides the sprite, so it may be a toggle on another object.
        if ( toggle.isOn == true )
        {
            image.sprite = targetSprite;
        }
        else
        {
            image.sprite = defualtSprite;
        }
    }

}
