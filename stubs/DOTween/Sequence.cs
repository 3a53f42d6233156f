// Stand-in for DOTween's Sequence (DG.Tweening.Sequence): a timeline of tweens, callbacks and intervals.
//
// Appended/inserted tweens leave the frame list and are driven by the sequence's clock: each starts (reads its start
// value) when the sequence reaches it, its own delay counting inside its slot, infinite loops counting as one.
// Callbacks fire when the clock passes them. A new loop (Restart) sends the nested tweens back to their start;
// Yoyo plays the timeline backwards. A sequence's default ease is Linear, applied to the whole timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float start;
			public Tween tween;
			public TweenCallback callback;
			public int order;
			/// <summary>0 = not reached, 1 = running, 2 = passed.</summary>
			public int state;

			public float Length
			{
				get { return tween == null ? 0f : tween.delay + tween.FullDuration; }
			}
		}

		readonly List<Item> _items = new List<Item>();
		float _duration;
		float _lastAppendStart;
		int _lastLoop;
		float _lastPos;
		int _nextOrder;

		internal Sequence()
		{
		}

		internal override Ease DefaultEase
		{
			get { return Ease.Linear; }
		}

		internal override float LoopDuration
		{
			get { return _duration; }
		}

		#region Building

		Item AddTween(float start, Tween t)
		{
			Item it = new Item();
			it.start = start;
			if (t != null)
			{
				t.nested = true;
				if (t.loops < 0)
					t.loops = 1;
				TweenManager.Remove(t);
				it.tween = t;
			}
			it.order = _nextOrder++;
			_items.Add(it);
			if (start + it.Length > _duration)
				_duration = start + it.Length;
			return it;
		}

		public Sequence Append(Tween t)
		{
			if (t == null)
				return this;
			_lastAppendStart = _duration;
			AddTween(_duration, t);
			return this;
		}

		public Sequence Join(Tween t)
		{
			if (t == null)
				return this;
			// This stub takes the start of the last Append only, so an Insert made after it does
			// not move where Join places the tween; DOTween instead joins at the position of the
			// last tween added, Insert included.
			AddTween(_lastAppendStart, t);
			return this;
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			if (t == null)
				return this;
			AddTween(atPosition < 0f ? 0f : atPosition, t);
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(_duration, callback);
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			if (callback == null)
				return this;
			Item it = AddTween(atPosition < 0f ? 0f : atPosition, null);
			it.callback = callback;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			if (interval > 0f)
				_duration += interval;
			return this;
		}

		public Sequence PrependInterval(float interval)
		{
			if (interval <= 0f)
				return this;
			foreach (Item it in _items)
				it.start += interval;
			_lastAppendStart += interval;
			_duration += interval;
			return this;
		}

		#endregion

		#region Playing

		List<Item> Sorted(bool ascending)
		{
			List<Item> list = new List<Item>(_items);
			list.Sort((a, b) =>
			{
				int c = a.start.CompareTo(b.start);
				if (c == 0)
					c = a.order.CompareTo(b.order);
				return ascending ? c : -c;
			});
			return list;
		}

		internal override void Startup()
		{
			_lastLoop = 0;
			_lastPos = 0f;
		}

		internal override void RenderLoop(int loopIndex, float loopTime)
		{
			if (loopIndex != _lastLoop)
			{
				if (loopType != LoopType.Yoyo)
				{
					// Finish the loop that ended, then send everything back to the start.
					Seek(LoopEndPos(_lastLoop));
					if (!active)
						return;
					RewindItems();
				}
				_lastLoop = loopIndex;
			}
			bool forward = !(loopType == LoopType.Yoyo && (loopIndex & 1) == 1);
			float p = _duration > 0f ? loopTime / _duration : 1f;
			if (!forward)
				p = 1f - p;
			Seek(_duration * EaseCurves.Evaluate(EffectiveEase, p));
		}

		float LoopEndPos(int loopIndex)
		{
			bool forward = !(loopType == LoopType.Yoyo && (loopIndex & 1) == 1);
			return forward ? _duration : 0f;
		}

		void Seek(float pos)
		{
			if (pos >= _lastPos)
			{
				foreach (Item it in Sorted(true))
				{
					if (!active)
						return;
					if (it.state == 2 || pos < it.start)
						continue;
					float local = pos - it.start;
					if (it.callback != null)
					{
						it.state = 2;
						Call(it.callback);
						continue;
					}
					RenderNested(it.tween, local);
					it.state = local >= it.Length ? 2 : 1;
				}
			}
			else
			{
				foreach (Item it in Sorted(false))
				{
					if (!active)
						return;
					if (it.state == 0)
						continue;
					if (it.callback != null)
					{
						if (pos < it.start)
						{
							it.state = 0;
							Call(it.callback);
						}
						continue;
					}
					if (pos >= it.start + it.Length)
						continue;
					float local = pos - it.start;
					if (local < 0f)
						local = 0f;
					it.tween.completed = false;
					RenderNested(it.tween, local);
					it.state = local <= 0f ? 0 : 1;
				}
			}
			_lastPos = pos;
		}

		static void RenderNested(Tween t, float local)
		{
			if (!t.active)
				return;
			if (t.TargetGone())
			{
				t.DoKill(false);
				return;
			}
			if (local < t.delay)
			{
				if (t.started)
					t.RenderLoop(0, 0f);
				return;
			}
			t.DoStart();
			if (!t.active)
				return;
			t.Goto(local - t.delay);
		}

		void RewindItems()
		{
			foreach (Item it in Sorted(false))
			{
				if (it.state != 0 && it.tween != null && it.tween.active && it.tween.started)
				{
					it.tween.RenderLoop(0, 0f);
					it.tween.completed = false;
				}
				it.state = 0;
			}
			_lastPos = 0f;
		}

		internal override void Rewind()
		{
			RewindItems();
			_lastLoop = 0;
		}

		#endregion
	}
}
