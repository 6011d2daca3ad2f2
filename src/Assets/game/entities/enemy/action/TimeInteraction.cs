/*
 * Base for per-frame enemy behaviour: Reset and Update do nothing, and Dispose drops the enemy
 * reference.
 */
using game.level;
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class TimeInteraction
	{
		protected Enemy _e;
		public TimeInteraction(Enemy e)
		{
			_e = e;
		}

		public virtual void Reset() {}

		public virtual void Update(float deltaTime)
		{
		}

		public virtual void Dispose()
		{
			_e = null;
		}
	}
}
