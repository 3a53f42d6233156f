/*
 * Lets the user pick a shirt from a scroll list and a colour from buttons, previews the result on
 * a model that spins while the preview image is dragged, and sends the choice to the server. Start
 * seeds the selection from the stored user data, scrolls the list to the current shirt and applies
 * it to the preview. Scroll stops and colour clicks then update shirtId, shirtColor and the
 * preview. Drag callbacks set a direction that Update turns into continuous rotation until the
 * drag ends. On a successful confirm the parent page slides back and this page slides out, and the
 * end of that slide destroys the preview model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using SimpleJSON;

public class EditSuitPage : SubPage
{
    AutoPositionScrollRect _apScrollRect = null;
    /// <summary>
    /// Defaults of 1 remain in use when no user data is loaded in Start.
    /// </summary>
    int shirtId = 1;
    int shirtColor = 1;
    PreviewModelSetup _pmSetup = null;
    EventDragListener _dragListener = null;
    /// <summary>
    /// Rotation direction is -1, 0 or 1, and 0 means the model is not rotating.
    /// </summary>
    int _dragDir = 0;

    public EditSuitPage()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        _apScrollRect = transform.Find("AutoPositionScrollRect").GetComponent<AutoPositionScrollRect>();
        // The preview model is created here, owned by this page, and destroyed in
        // OnPageOutAniFinish.
        _pmSetup = Util.SetupPreviewModel(new FootballerData(), false, true);
        _dragListener = transform.Find("RawImage").GetComponent<EventDragListener>();
        _dragListener.onEventDrag += OnPreviewImageDrag;
        _dragListener.onEventEndDrag += OnPreviewImageEndDrag;
        _dragDir = 0;
    }

    protected override void Start()
    {
        base.Start();
        
        if (Singleton<GameData>.Instance.userData != null)
        {
            shirtId = Singleton<GameData>.Instance.userData.shirtID;
            shirtColor = Singleton<GameData>.Instance.userData.shirtColorID;
        }
        if (_apScrollRect != null) 
        {
            // The starting scroll index is shirtId - 1; for example, shirtId 3 scrolls to index 2.
            this._apScrollRect.SetContent(this.name, 6, this.shirtId - 1, 150, 0.25f, OnStopCallback, null);
        }
        _pmSetup.SetShirtId(shirtId);
    }

    protected override void Update()
    {
        base.Update();
        if (_dragDir != 0)
        {
            // Scaling by deltaTime gives 90 per second at any frame rate, for example 1.5 per
            // frame at 60 fps.
            _pmSetup.RotateModel(_dragDir, 90 * Time.deltaTime);
        }
    }

    public override void PageIn(float duration = 0.5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();
        _canvasGroup.blocksRaycasts = true;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).From().SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOut(float duration = 0.5f, float delay = 0)
    {
        _canvasGroup.blocksRaycasts = false;
        _rtTitle.parent.DOLocalMoveX(_canvasScaler.referenceResolution.x, duration).SetDelay(delay).OnComplete(OnPageOutAniFinish);
    }

    protected override void OnPageOutAniFinish()
    {
        if (_pmSetup != null)
        {
            // Destroys the preview model before base handling, so it does not outlive the page.
            GameObject.Destroy(_pmSetup.gameObject);
        }
        base.OnPageOutAniFinish();
    }

    public override void PageInForSubPage(float duration = 0.5f, float delay = 0)
    {
        MainScene mainScene = FindObjectOfType<MainScene>();
        mainScene.OnFadeInPageAniStart();
        _rtTitle.parent.DOLocalMoveX(0, duration).SetDelay(delay).OnComplete(OnPageInAniFinish);
    }

    public override void PageOutForSubPage(float duration = 0.5f, float delay = 0)
    {
        _rtTitle.parent.DOLocalMoveX(-_canvasScaler.referenceResolution.x, duration).SetDelay(delay);
    }

    public override void OnBtnClicked(Button button)
    {
        base.OnBtnClicked(button);
        if (button.name == "ButtonConfirm")
        {
            Dictionary<string, string> paramDic = new Dictionary<string, string>();
            // This requires userData and its teamIconData to be non-null when confirm is pressed,
            // because both are dereferenced directly.
            paramDic.Add("user_name", Singleton<GameData>.Instance.userData.name);
            paramDic.Add("emblem_id", Singleton<GameData>.Instance.userData.teamIconData.id.ToString());
            paramDic.Add("shirt_id", shirtId.ToString());
            paramDic.Add("shirt_color", shirtColor.ToString());
            paramDic.Add("language", K_Localization.language);
            // The response is handled by OnEditSuitCallback.
            Singleton<Request>.Instance.CallAPI(Request.API_USER_EDIT, paramDic, OnEditSuitCallback);
        }
        else if (button.name.Contains("ButtonColor"))
        {
            // Takes every character after the first "ButtonColor".Length (11) characters as the
            // colour number, so "ButtonColor3" gives 3; a non-numeric suffix makes int.Parse throw
            // a FormatException.
            shirtColor = int.Parse(button.name.Substring("ButtonColor".Length, (button.name.Length - "ButtonColor".Length)));
            if (_pmSetup != null)
            {
                _pmSetup.SetShirtColor(shirtColor);
            }
        }
    }

    void OnPreviewImageDrag(EventDragListener listener, Vector2 deltaPos)
    {
        // Reads the listener's DeltaDragPos rather than the deltaPos argument. A rightward drag
        // (positive x) sets -1 and a leftward drag sets 1, while zero keeps the previous
        // direction.
        float dragValue = listener.DeltaDragPos.x;
        if (dragValue > 0f)
        {
            _dragDir = -1;
        }
        else if (dragValue < 0f)
        {
            _dragDir = 1;
        }
    }

    void OnPreviewImageEndDrag(EventDragListener listener, Vector2 displacement)
    {
        // Ending the drag stops the rotation that Update applies.
        _dragDir = 0;
    }

    public override void OnSubPageBackBtnClicked(SubPage subPage)
    {
        this.PageInForSubPage(0.5f, 0.0f);
    }

    void OnStopCallback(int index)
    {
        // The index reported by the scroll rect is stored unchanged as shirtId.
        this.shirtId = index;
        if (_pmSetup != null)
        {
            _pmSetup.SetShirtId(shirtId);
        }
    }
    private void OnEditSuitCallback(JSONNode jsonNode)
    {
        // If error_code is non-zero, nothing happens and the page stays open.
        if (jsonNode["error_code"].AsInt == 0)
        {
            // Restores the title and menu that EditProfilePage hid when it opened this page.
            if (parentPage.GetType() == typeof(EditProfilePage))
            {
                EditProfilePage editProfilePage = (EditProfilePage)parentPage;
                editProfilePage.TitleAndMenuIn();
            }
            parentPage.PageInForSubPage(0.5f, 0.0f);
            // When PageOut finishes, OnPageOutAniFinish destroys the preview model.
            this.PageOut(0.5f, 0.0f);
        }
    }
}
