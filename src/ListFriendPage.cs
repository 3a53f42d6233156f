/*
 * Shows the accepted-friend list and the team leader's icon as a sub page. Assigning
 * listFriendData starts UpdateContent, which destroys the existing rows, waits a frame, then
 * instantiates one FriendItem prefab per entry into the scroll's VerticalLayout. ResetContent
 * reloads accepted friends from GameData and refreshes the leader icon. The page-in and page-out
 * overrides tween the popup's scale and slide the scroll horizontally by the canvas reference
 * width. Opening ChangeLeaderPage slides this page out, and a sub page's back button slides it in
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class ListFriendPage : SubPage
{
	private RectTransform _rtPopup;
	private RectTransform _rtScoll;
	private RectTransform _rtFriendItemContainer;

	private List<FriendData> _listFriendData;
	public List<FriendData> listFriendData
	{
		set
		{
			_listFriendData = value;
			// Each assignment starts a full rebuild of the rows. There is no getter.
			StartCoroutine(UpdateContent());
		}
	}

	private IconBase _imageIcon;

	protected override void Awake()
	{
		base.Awake ();

		_rtPopup = transform.Find ("Popup").GetComponent<RectTransform> ();
        _rtScoll = transform.Find("Scroll").GetComponent<RectTransform>();
		_rtFriendItemContainer = _rtScoll.transform.Find ("VerticalLayout").GetComponent<RectTransform> ();
		_imageIcon = transform.Find("Popup/HorizontalLayout/ImageIcon").GetComponent<IconBase>();
	}

	protected override void Start()
	{
		base.Start ();

		if (_imageIcon != null && Singleton<GameData>.Instance.userData.teamleader != null)
		{
			_imageIcon.iconData = Singleton<GameData>.Instance.userData.teamleader;
            _imageIcon.canTriggerLongPress = true;
            _imageIcon.ShowLv();
        }
	}

	protected override void Update()
	{
		base.Update ();
	}

	public override void PageIn(float duration = 0.5f, float delay = 0f)
	{
		base.PageIn (duration, delay);

		// From() animates from the given values to the current ones, so the popup grows from zero
		// scale and the scroll slides in from one reference width to the right.
		_rtPopup.DOScale(new Vector3(0f, 0f, 1f), duration).From().SetDelay(delay);
		_rtScoll.DOLocalMoveX (_canvasScaler.referenceResolution .x, duration).From().SetDelay(delay);
	}

	public override void PageOut(float duration = 0.5f, float delay = 0f)
	{
		base.PageOut (duration, delay);

		_rtPopup.DOScale(new Vector3(0f, 0f, 1f), duration).SetDelay(delay);
		_rtScoll.DOLocalMoveX ( _canvasScaler.referenceResolution .x, duration).SetDelay(delay);
	}

	public override void PageInForSubPage(float duration = 0.5f, float delay = 0f)
	{
		base.PageInForSubPage (duration, delay);

		// Returns to fixed resting values, scale 1 and local x 0, instead of using From().
		_rtPopup.DOScale(new Vector3(1f, 1f, 1f), duration).SetDelay(delay);
		_rtScoll.DOLocalMoveX (0f, duration).SetDelay(delay);
	}

	public override void PageOutForSubPage(float duration = 0.5f, float delay = 0f)
	{
		base.PageOutForSubPage (duration, delay);

		_rtPopup.DOScale(new Vector3(0f, 0f, 1f), duration).SetDelay(delay);
		_rtScoll.DOLocalMoveX ( _canvasScaler.referenceResolution .x, duration).SetDelay(delay);
	}

	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);
		if (button.name == "ButtonChange") {     
			PageOutForSubPage (0.5f, 0f);
			this.AddSubPage ("Prefab/Friend/ListFriend/ChangeLeaderPage", 0.5f, 0.7f);
        }
	}

	public override void OnSubPageBackBtnClicked(SubPage subPage)
	{
		PageInForSubPage();
	}

    IEnumerator UpdateContent()
	{
		foreach (Transform child in _rtFriendItemContainer) 
		{
			Destroy (child.gameObject);
		}

        // Destroy is deferred to the end of the frame, so waiting one frame keeps the old rows out
        // of the layout while the new ones are added.
        yield return 0;

        GameObject friendItemPrefab = Resources.Load("Prefab/Friend/ListFriend/FriendItem") as GameObject;

        foreach(var friendData in _listFriendData)
		{
			FriendItem friendItem = GameObject.Instantiate(friendItemPrefab).GetComponent<FriendItem>();

			if (friendItem != null)
			{
				friendItem.friendData = friendData;
                RectTransform target = friendItem.GetComponent<RectTransform>();

                // Passing false keeps the prefab's local layout values instead of its world
                // position.
                target.SetParent (_rtFriendItemContainer, false);
			}
		}
    }

    public void ResetContent()
    {
        // Only a page that already received a list reloads it, taking the user's friends with
        // ACCEPT status.
        if (_listFriendData != null)
        {
            _listFriendData = null;
            _listFriendData = Singleton<GameData>.Instance.userData.GetAllFriendData(FriendData.FD_STATUS.ACCEPT);
            StartCoroutine(UpdateContent());
        }

        if(_imageIcon != null && Singleton<GameData>.Instance.userData.teamleader != null)
        {
            _imageIcon.iconData = Singleton<GameData>.Instance.userData.teamleader;
            _imageIcon.ShowLv();
        }
    }
}
