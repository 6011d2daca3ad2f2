/*
 * Runs actions on a timeline, where _invoke[i] fires once the elapsed seconds exceed _time[i]. At
 * most one action fires per Update, so thresholds passed in the same frame fire on successive
 * frames. Reset restarts the timeline.
 */
using game.level;
using sfx.lookup;
using System;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class TActionInvoke : TimeInteraction
	{
		protected Action[] _invoke;
		protected float[] _time;
		protected float _timeElapsed;
		protected int _actionIndex;
		public TActionInvoke(Enemy e, float[] time, Action[] invoke) : base(e)
		{
			_time = time;
			_invoke = invoke;
			Reset();
		}

		public override void Reset()
		{
			_timeElapsed = 0;
			_actionIndex = 0;
		}

		public override void Update(float deltaTime)
		{
			_timeElapsed += deltaTime;
			if(_actionIndex < _time.Length && _timeElapsed > _time[_actionIndex])
			{
				_invoke[_actionIndex].Invoke();
				_actionIndex++;
			}
		}
	}
}
