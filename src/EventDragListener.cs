/*
 * Tracks one pointer drag on this object and republishes it as events carrying screen positions
 * from PointerEventData. OnBeginDrag records the start, and OnDrag and OnEndDrag each compute a
 * per-event delta and the total displacement since the start. LateUpdate also raises
 * onEventDragging every frame of the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventDragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void OnEventBeginDrag(EventDragListener listener, Vector2 beginPos);
	public delegate void OnEventDrag(EventDragListener listener, Vector2 deltaPos);
	/// <summary>
	/// Raised each frame during a drag, even when the pointer has not moved.
	/// </summary>
	public delegate void OnEventDragging(EventDragListener listener, Vector2 deltaPos);
	public delegate void OnEventEndDrag(EventDragListener listener, Vector2 displacement);
	
	public event OnEventBeginDrag onEventBeginDrag;
	public event OnEventDrag onEventDrag;
	public event OnEventDragging onEventDragging;
	public event OnEventEndDrag onEventEndDrag;
	
	#region Control Parameters
	private bool _isDragging;
	public bool isDragging
	{
		get
		{
			return _isDragging;
		}
	}
	
	private Vector2 _dragBeginPos = Vector2.zero;
	public Vector2 DragBeginPos
	{
		get
		{
			return _dragBeginPos;
		}
	}
	
	private Vector2 _lastDragPos = Vector2.zero;
	public Vector2 LastDragPos
	{
		get
		{
			return _lastDragPos;
		}
	}
	
	private Vector2 _deltaDragPos = Vector2.zero;
	public Vector2 DeltaDragPos
	{
		get
		{
			return _deltaDragPos;
		}
	}
	
	private Vector2 _dragDist = Vector2.zero;
	public Vector2 DragDist
	{
		get
		{
			return _dragDist;
		}
	}
	#endregion
	
	private void LateUpdate()
	{
		if(_isDragging && onEventDragging != null)
		{
			// The delta is not cleared between frames, so a still pointer repeats the last
			// movement.
			onEventDragging(this, _deltaDragPos);
		}
	}
	
	private void OnDestroy()
	{
		onEventBeginDrag = null;
		onEventDrag = null;
		onEventEndDrag = null;
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		_dragBeginPos = eventData.position;
		_lastDragPos = eventData.position;
		_isDragging = true;

		if(onEventBeginDrag != null)
		{
			onEventBeginDrag(this, _dragBeginPos);
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if(_isDragging)
		{
			// For example, a start at (100,100) and an event at (110,105) give a delta of (10,5)
			// and a distance of (10,5). A next event at (115,105) gives (5,0) and (15,5).
			_deltaDragPos = eventData.position - _lastDragPos;
			_dragDist = eventData.position - _dragBeginPos;
			_lastDragPos = eventData.position;

			if(onEventDrag != null)
			{
				onEventDrag(this, _deltaDragPos);
			}
		}
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
		if(_isDragging)
		{
			_deltaDragPos = eventData.position - _lastDragPos;
			_dragDist = eventData.position - _dragBeginPos;
			_lastDragPos = eventData.position;
			// The flag is cleared before the callback, so handlers already see isDragging as
			// false. They receive the total displacement, not the last delta.
			_isDragging = false;
			
			if(onEventEndDrag != null)
			{
				onEventEndDrag(this, _dragDist);
			}
		}
	}
}
