/*
 * Forwards five pointer callbacks from the UI event system on this object to C# events, each
 * carrying the object and the event data. Controllers subscribe to these events instead of
 * implementing the handler interfaces.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Listen events of the attached gameobject,
/// deligate to events of EventPointerListener
/// EventPointerListener.onPointerClick += controller.OnHandler
/// EventPointerListener.onPointerClick -= controller.OnHandler
/// </summary>
[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class EventPointerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public delegate void DelOnPointerClick(GameObject obj, PointerEventData eventData);
	public delegate void DelOnPointerDown(GameObject obj, PointerEventData eventData);
	public delegate void DelOnPointerUp(GameObject obj, PointerEventData eventData);
	public delegate void DelOnPointerEnter(GameObject obj, PointerEventData eventData);
	public delegate void DelOnPointerExit(GameObject obj, PointerEventData eventData);
	
	public event DelOnPointerClick onPointerClick;
	public event DelOnPointerDown onPointerDown;
	public event DelOnPointerUp onPointerUp;
	public event DelOnPointerEnter onPointerEnter;
	public event DelOnPointerExit onPointerExit;
	
	void OnDestroy()
	{
		// Dropping all subscribers on destroy releases the listener's references to their
		// handlers.
		onPointerClick = null;
		onPointerDown = null;
		onPointerUp = null;
		onPointerEnter = null;
		onPointerExit = null;
	}
	
	public void OnPointerClick(PointerEventData eventData)
	{
		if(onPointerClick != null)
		{
			// Passing gameObject lets one handler serve several listeners and tell them apart.
			onPointerClick(gameObject, eventData);
		}
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		if(onPointerDown != null)
		{
			onPointerDown(gameObject, eventData);
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if(onPointerUp != null)
		{
			onPointerUp(gameObject, eventData);
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(onPointerEnter != null)
		{
			onPointerEnter(gameObject, eventData);
		}
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		if(onPointerExit != null)
		{
			onPointerExit(gameObject, eventData);
		}
	}
}
