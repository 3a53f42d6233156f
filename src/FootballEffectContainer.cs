/*
 * Shows a skill particle effect that travels with the ball. AddEffect spawns a prefab under this
 * object and plays it; the SkillData overload spawns one only for shoot and pass skills via
 * GetAfterEffect. While an effect runs, LateUpdate keeps this object at the ball and facing along
 * its velocity. StopEffect stops the particles but keeps the object, so LateUpdate stops
 * following; RemoveEffect destroys it. Neither AddEffect removes an earlier effect, so
 * Football.ApplySkillEffect calls ClearSkillEffect first.
 */
using UnityEngine;

public class FootballEffectContainer : MonoBehaviour
{
	public Football football = null;

	GameObject _goEffect = null;
	/// <summary>
	/// True while there is no effect or it was stopped; LateUpdate only follows the ball while this
	/// is false.
	/// </summary>
	bool _isEffectStoped = true;

	//=======================================================================================
	void Start() {
		
	}
	
	//=======================================================================================
	void LateUpdate() {
		if (football == null || _goEffect == null || _isEffectStoped) {
			return;
		}
		this.transform.position = football.transform.position;
		this.transform.rotation = Quaternion.LookRotation(football.velocity);
	}

	//=======================================================================================
	public void AddEffect(SkillData skillData) {
		this.transform.position = football.transform.position;

		GameObject goEffect = null;
		// Other skill types get no effect and leave the current state untouched.
		if (skillData.type == SkillData.Type.kShoot || skillData.type == SkillData.Type.kPass)
		{
			goEffect = GameObject.Instantiate(skillData.GetAfterEffect(), this.transform.position, Quaternion.identity) as GameObject;
		}

		if (goEffect == null)
			return;
		_goEffect = goEffect;
		// Parented without keeping world position, then zeroed so it sits exactly at this object's
		// origin.
		_goEffect.transform.SetParent(this.transform, false);
		_goEffect.transform.localPosition = Vector3.zero;
		ParticleSystem ps = _goEffect.GetComponent<ParticleSystem>();
		ps.Play(true);
		_isEffectStoped = false;
	}

	//=======================================================================================
	public void AddEffect(GameObject skillEffectPrefab) {
		this.transform.position = football.transform.position;
		
		GameObject goEffect = null;

		goEffect = GameObject.Instantiate(skillEffectPrefab, this.transform.position, Quaternion.identity) as GameObject;
		
		if (goEffect == null)
			return;
		_goEffect = goEffect;
		_goEffect.transform.SetParent(this.transform, false);
		_goEffect.transform.localPosition = Vector3.zero;
		ParticleSystem ps = _goEffect.GetComponent<ParticleSystem>();
		ps.Play(true);
		_isEffectStoped = false;
	}

	//=======================================================================================
	public void StopEffect() {
		if (_goEffect == null)
			return;
		ParticleSystem ps = _goEffect.GetComponent<ParticleSystem>();
		ps.Stop(true);
		_isEffectStoped = true;
	}
	
	//=======================================================================================
	public void RemoveEffect() {
		if (_goEffect == null)
			return;
		// Destroyed and the reference dropped so StopEffect and LateUpdate treat the container as
		// empty.
		Destroy(this._goEffect);
		_goEffect = null;
		_isEffectStoped = true;
	}

}
