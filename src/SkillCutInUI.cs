using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 스킬 이름이 새겨진 스킬 배경(새겨진 이름 치고 들어오는 이미지)
/// 오른쪽, 왼쪽에 위치한 각각의 플레이어가 발동 시킨 스킬 이름으로 이펙트 처리 됨.
/// </summary>
public class SkillCutInUI : MonoBehaviour {

	public enum AnimationEventType { START, END }

	public delegate void SkillCutInDelegate(SkillCutInUI skillCutIn);

	public event SkillCutInDelegate onAnimationStart;
	public event SkillCutInDelegate onAnimationEnd;

	// skill background 이미지가 들어 오는 Animation 효과를 관장하는 Component
	private Animator _animator;
	// Animation에 전달되는 Trigger Parameter
	public string playTrigger = string.Empty;

	private Text _textName;

	private bool _isPlaying = false;

	public bool isPlaying { get { return _isPlaying; } }

	void Awake()
	{
		_animator = GetComponent<Animator>();
		_textName = GetComponentInChildren<Text>();
	}
	
	void Update () {
	}
	
	public void SetSkillName(string skillName, Font textFont)
	{
		if (_textName != null) {
			_textName.font = textFont;
			_textName.text  = skillName;
		}
	}

	/// <summary>
	/// Without an Animator the END event fires at once, so listeners still get a completion.
	/// </summary>
	public void PlayEffect()
	{
		if (_animator != null) {
			_animator.SetTrigger(playTrigger);
			_isPlaying = true;
		} else {
			AnimationEventCallback(AnimationEventType.END);
		}
	}

	/// <summary>
	/// Called with START and END from animation events, which drive isPlaying and the listeners.
	/// </summary>
	public void AnimationEventCallback(AnimationEventType eventType)
	{
		switch (eventType) {
		case AnimationEventType.START:
			_isPlaying = true;
			if(onAnimationStart != null) {
				onAnimationStart(this);
			}
			break;
		case AnimationEventType.END:
			_isPlaying = false;
			if (onAnimationEnd != null) {
				onAnimationEnd(this);
			}
			break;
		}
	}
}
