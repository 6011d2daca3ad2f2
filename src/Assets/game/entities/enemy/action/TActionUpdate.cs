/*
 * Calls the supplied action once on every Update, whatever the frame time, and Reset does nothing.
 */
using game.level;
using sfx.lookup;
using System;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class TActionUpdate : TimeInteraction
	{
		protected Action _invoke;
		protected float[] _time;

		public TActionUpdate(Enemy e, Action invoke) : base(e)
		{
			_invoke = invoke;
			Reset();
		}
		
		public override void Reset()
		{
		}

		public override void Update(float deltaTime)
		{
			_invoke.Invoke();
		}
	}
}
