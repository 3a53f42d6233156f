/*
 * Panel of five player and five opponent status rows, filled from MatchInfo when shown and emptied
 * when hidden. Showing fills the rows before activating the panel, with an optional pop in scale.
 * Hiding either tears down at once or shrinks to zero first and tears down in AnimationComplete.
 * Teardown calls the close callback, clears every row, resets both lists' scroll positions and
 * deactivates the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class FootballerStatusPanel : MonoBehaviour
{
	private RectTransform _rtPlayer;

	private RectTransform _rtOppo;

	private List<FootballerStatus> _listPlayerFootballerStatus = new List<FootballerStatus>();

	private List<FootballerStatus> _listOppoFootballerStatus = new List<FootballerStatus>();

	private MatchInfo _matchInfo;

	private System.Action _closeCallback;

	public System.Action closeCallback
	{
		set
		{
			// Null is ignored, so once set the callback can be replaced but not removed.
			if (value != null)
			{
				_closeCallback = value;
			}
		}
	}

	private void Awake()
	{
		_rtPlayer = base.transform.Find("PlayerFootballerScrollRect/VerticalLayout").GetComponent<RectTransform>();
		_rtOppo = base.transform.Find("OppoFootballerScrollRect/VerticalLayout").GetComponent<RectTransform>();
		// The rows must be named FootballerStatus1 to FootballerStatus5, or the lookup here
		// throws.
		for (int i = 1; i <= 5; i++)
		{
			FootballerStatus component = base.transform.Find("PlayerFootballerScrollRect/VerticalLayout/FootballerStatus" + i).GetComponent<FootballerStatus>();
			_listPlayerFootballerStatus.Add(component);
		}
		for (int j = 1; j <= 5; j++)
		{
			FootballerStatus component2 = base.transform.Find("OppoFootballerScrollRect/VerticalLayout/FootballerStatus" + j).GetComponent<FootballerStatus>();
			_listOppoFootballerStatus.Add(component2);
		}
		_matchInfo = GameObject.Find("MatchInfo").GetComponent<MatchInfo>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ShowFootballerStatus(bool playAni = false)
	{
		UpdateContent();
		base.gameObject.SetActive(true);
		if (playAni)
		{
			// The pop grows to 1.05 over 0.2 s, then returns to 1 over 0.1 s. SetUpdate(true) runs
			// it on unscaled time, so it plays even while timeScale is zero.
			DOTween.Sequence().Append(GetComponent<RectTransform>().DOScale(Vector3.one * 1.05f, 0.2f)).Append(GetComponent<RectTransform>().DOScale(Vector3.one, 0.1f))
				.SetUpdate(true);
		}
	}

	public void HideFootballerStatus(bool playAni = false)
	{
		if (playAni)
		{
			// Teardown waits for the shrink to finish. AnimationComplete also restores the scale
			// to one, since the next show would otherwise start at zero size.
			GetComponent<RectTransform>().DOScale(Vector3.zero, 0.3f).SetUpdate(true).OnComplete(delegate
			{
				AnimationComplete();
			});
			return;
		}
		// The callback runs before the rows are cleared, so it still sees them filled.
		if (_closeCallback != null)
		{
			_closeCallback();
		}
		for (int i = 0; i < 5; i++)
		{
			_listPlayerFootballerStatus[i].footballerBase = null;
		}
		for (int j = 0; j < 5; j++)
		{
			_listOppoFootballerStatus[j].footballerBase = null;
		}
		_rtPlayer.anchoredPosition = Vector2.zero;
		_rtOppo.anchoredPosition = Vector2.zero;
		base.gameObject.SetActive(false);
	}

	private void AnimationComplete()
	{
		if (_closeCallback != null)
		{
			_closeCallback();
		}
		for (int i = 0; i < 5; i++)
		{
			_listPlayerFootballerStatus[i].footballerBase = null;
		}
		for (int j = 0; j < 5; j++)
		{
			_listOppoFootballerStatus[j].footballerBase = null;
		}
		_rtPlayer.anchoredPosition = Vector2.zero;
		_rtOppo.anchoredPosition = Vector2.zero;
		base.gameObject.SetActive(false);
		GetComponent<RectTransform>().localScale = Vector3.one;
	}

	private void UpdateContent()
	{
		List<FootballerBase> listFootballerPlayer = _matchInfo.listFootballerPlayer;
		// Both MatchInfo lists need at least five entries, and a null entry clears that row.
		for (int i = 0; i < 5; i++)
		{
			FootballerBase footballerBase = listFootballerPlayer[i];
			_listPlayerFootballerStatus[i].footballerBase = footballerBase;
		}
		List<FootballerBase> listFootballerOppo = _matchInfo.listFootballerOppo;
		for (int j = 0; j < 5; j++)
		{
			FootballerBase footballerBase2 = listFootballerOppo[j];
			_listOppoFootballerStatus[j].footballerBase = footballerBase2;
		}
	}

	public void OnButtonClick()
	{
		HideFootballerStatus(true);
	}
}
