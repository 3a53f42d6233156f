/*
 * Re-raises string, int or float callbacks to subscribers of the matching C# event. With no
 * subscribers, a call does nothing. The single-parameter signatures suit Unity animation events.
 */
using UnityEngine;

public class AnimationCallBackDelegate : MonoBehaviour
{
	public delegate void CallBackString(string data);
	public event CallBackString onStringCallBack;

	public void StringCallBack(string content) {
		if (onStringCallBack != null) 
			onStringCallBack(content);
	}
		
	public delegate void CallBackInt(int data);
	public event CallBackInt onIntCallBack;
	
	public void IntCallBack(int content) {
		if (onIntCallBack != null) 
			onIntCallBack(content);
	}

	public delegate void CallBackFloat(float data);
	public event CallBackFloat onFloatCallBack;

	public void FloatCallBack(float content) {
		if (onFloatCallBack != null) 
			onFloatCallBack(content);
	}
}
