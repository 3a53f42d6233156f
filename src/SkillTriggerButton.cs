/*
 * Skill toggle button for one footballer: it shows the name and icon and switches sprites among
 * three states, not ready, ready and triggered. The isEnabled and footballer setters, OnClick,
 * OnTrigger and SetAuto all end in UpdateButton, which works out the state from the button's
 * enabled flag and the footballer's isTriggerSkill flag. A click toggles isTriggerSkill when the
 * footballer has at least one skill; disabling the button clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkillTriggerButton : MonoBehaviour 
{
	// 스킬 발동 준비 상태를 표현하는 버튼의 스프라이트 이미지
	public Sprite		spriteNotReady;
	public Sprite		spriteReady;
	public Sprite		spriteTriggered;

	// 스킬 버튼의 자신 자신 Component
	private Button 		_buttonSelf;
	// 연출되는 Sprite Image 아이콘의 Component
	private Image 		_imageSelf;
	// 스킬 버튼 Sprite 하단의 선수 이름 Text
	private Text		_textName;

	private Image		_imageGlow;
	private Image		_imageStatus;
	// 선수의 영아ㅣ 이미지
	private IconBase 	_iconBaseFootballer;

	// "_iconBaseFootballer"에 이미지로 표시할 선수의 정보
	private FootballerBase _footballer;
	
//	 스킬 버튼의 활성화, 비활성화 설정값
	public bool isEnabled
	{
		// Backed by the Button component's enabled flag.
		get { return _buttonSelf.enabled; }
		set {
			if (_buttonSelf.enabled != value) {
				_buttonSelf.enabled = value;
				// Disabling clears a pending trigger, so enabling again shows ready rather than
				// triggered.
				if (!value) {
					_footballer.isTriggerSkill = false;
				}
			}
			// Runs even when the flag is unchanged, so the skill count is checked again.
			UpdateButton();
		}
	}
	
	// 스킬 버튼에서 정보를 표시할 선수의 정보
	public FootballerBase footballer {
		get { return _footballer; }
		set {
			_footballer = value;
			_textName.text = _footballer.footballerData == null ? string.Empty : _footballer.footballerData.name;
			_iconBaseFootballer.iconData = _footballer.footballerData;
			// A footballer with no skills forces the button into its disabled state.
			if (_footballer != null && _footballer.footballerData.GetSkillCount() == 0) {
				isEnabled = false;
				UpdateButton();
			}
		}
	}
	
	void Awake()
	{
		_buttonSelf	= GetComponent<Button>();
		_imageSelf	= GetComponent<Image>();
		_imageGlow	= transform.Find("ImageGlow").GetComponent<Image>();
		_imageStatus = transform.Find("ImageStatusText").GetComponent<Image>();
		
		_textName	= transform.Find("TextName").GetComponent<Text>();
		_iconBaseFootballer = transform.Find("IconBase").GetComponent<IconBase>();
	}
	
	void Start () 
	{
		// The glow stays hidden until the ready state; its 2 s fade cycle loops without end.
		_imageGlow.gameObject.SetActive(false);
		DOTween.Sequence()
			.Append(_imageGlow.DOFade(0f, 1f))
			.Append(_imageGlow.DOFade(1f, 1f))
			.SetLoops(-1);

		// The status sprite path ends with the language name; SetNativeSize resizes the image to
		// the sprite.
		_imageStatus.sprite = Resources.Load<Sprite>("UI/Match/TextSkillReady1_" + K_Localization.language);
		_imageStatus.SetNativeSize();
	}
	
	void Update () 
	{
	}
	public void SetAuto(bool isAuto)
	{
		if (_footballer != null) {
			UpdateButton();
		}
	}

	private void UpdateButton()
	{
		if (_footballer != null) {
			if (_footballer.footballerData.GetSkillCount() > 0) {
				// 업로드 육각형에서 스킬을 업그레이드 할 수 있어 실시간으로 체크 해줘야함.
				int readyState = isEnabled ? (_footballer.isTriggerSkill ? 2 : 1) : 0;
				// The glow shows only in the ready state.
				_imageGlow.gameObject.SetActive(readyState == 1);

				Sprite spriteButton = null;
				Sprite spriteStatus = null;
			
				switch (readyState) {
				case 1:
					spriteButton = spriteReady;
					spriteStatus = Resources.Load<Sprite> ("UI/Match/TextSkillReady2_" + K_Localization.language);
					break;
				case 2:
					spriteButton = spriteTriggered;
					spriteStatus = Resources.Load<Sprite> ("UI/Match/TextSkillReady3_" + K_Localization.language);
					break;
				default:
					spriteButton = spriteNotReady;
					spriteStatus = Resources.Load<Sprite> ("UI/Match/TextSkillReady1_" + K_Localization.language);
					break;
				}
			
				_imageSelf.sprite = spriteButton;
				_imageStatus.sprite = spriteStatus;
				_imageStatus.SetNativeSize();
			} else {
				// With no skills the status image keeps its current sprite.
				_imageGlow.gameObject.SetActive (false);
				_imageSelf.sprite = spriteNotReady;
			}
		}
	}
	
	public void OnClick()
	{
		// With no skills a click does nothing; a footballer must already be assigned.
		if (_footballer.footballerData.GetSkillCount() > 0) {
			_footballer.isTriggerSkill = !_footballer.isTriggerSkill;
			UpdateButton();
		}
	}

	public void OnTrigger()
	{
		UpdateButton();
	}
}
