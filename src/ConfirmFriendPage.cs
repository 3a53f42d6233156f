/*
 * A sub-page that lists friend entries in a scroll view and slides in and out horizontally with
 * DOTween. Assigning listFriendData rebuilds the list in a coroutine, creating one
 * ConfirmFriendItem per entry from a prefab under Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using UnityEngine.UI;

public class ConfirmFriendPage : SubPage
{
	RectTransform _rtScoll;
	RectTransform _rtFriendItemContainer;

	List<FriendData> _listFriendData;

	/// <summary>
	/// Each assignment starts a new rebuild coroutine.
	/// </summary>
	public List<FriendData> listFriendData { set {
			_listFriendData = value;
			StartCoroutine (UpdateContent ());
		} }


	protected override void Awake ()
	{
		base.Awake ();

		_rtScoll = transform.Find ("Scroll").GetComponent<RectTransform> ();
		_rtFriendItemContainer = _rtScoll.transform.Find ("VerticalLayout").GetComponent<RectTransform> ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void Update ()
	{
		base.Update ();
	}

	IEnumerator UpdateContent ()
	{
		foreach (Transform child in _rtFriendItemContainer) {
			Destroy (child.gameObject);
		}
		// Destroy removes objects at the end of the frame, so waiting one frame lets the old rows
		// leave the layout before the new ones are added.
		yield return 0;

		foreach (FriendData friendData in _listFriendData) {
			ConfirmFriendItem friendItem = (Instantiate (Resources.Load<GameObject> ("Prefab/Friend/ConfirmFriend/ConfirmFriendItem"))).GetComponent<ConfirmFriendItem> ();
			if (friendItem != null) {
				friendItem.friendData = friendData;

				// Exact type match, so a subclass of FriendPage would not be passed to the items.
				if (parentPage.GetType () == typeof(FriendPage)) {
					FriendPage friendPage = (FriendPage)parentPage;
					friendItem.friendPage = friendPage;
				}

				RectTransform friendItem_trans = friendItem.GetComponent<RectTransform> ();
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position.
				friendItem_trans.SetParent (_rtFriendItemContainer, false);
			}
		}
	}

	public override void PageIn (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageIn (duration, delay);
		// Slides the scroll view in from one reference-resolution width to the right, e.g. x =
		// 1080 to its scene position.
		_rtScoll.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).From ().SetDelay (delay);
	}

	public override void PageOut (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOut (duration, delay);

		_rtScoll.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay (delay);
	}

	public override void PageInForSubPage (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageInForSubPage (duration, delay);

		// Brings the scroll view back to x = 0 after a child sub-page has covered it.
		_rtScoll.DOLocalMoveX (0.0f, duration).SetDelay (delay);
	}

	public override void PageOutForSubPage (float duration = 0.5f, float delay = 0.0f)
	{
		base.PageOutForSubPage (duration, delay);

		_rtScoll.DOLocalMoveX (_canvasScaler.referenceResolution.x, duration).SetDelay (delay);
	}


	public override void OnBtnClicked (Button button)
	{
		base.OnBtnClicked (button);

	}

	public override void OnSubPageBackBtnClicked (SubPage subPage)
	{
		// Returning from a child sub-page slides this page back in.
		PageInForSubPage ();
	}
}
