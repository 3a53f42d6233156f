using UnityEngine;
using System;

/// <summary>
/// Sits on an effect object. The effect's clip calls OnAniComplete from an animation event at
/// its end, which hands this component to onAniCompleteCallback.
/// </summary>
public class AnimationCallBack : MonoBehaviour
{
	public Action<AnimationCallBack> onAniCompleteCallback;

	public void OnAniComplete()
	{
		if (onAniCompleteCallback != null)
		{
			onAniCompleteCallback(this);
		}
	}
}
