/*
 * Default bubble reaction that holds the affected enemy. Every hook does nothing, DoBubble returns
 * true, and Dispose drops the enemy reference.
 */
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class BubbleInteraction
	{
		protected Enemy _e;
		public BubbleInteraction(Enemy e)
		{
			_e = e;
		}

		public virtual void Reset(){}
		
		public virtual void Update(float deltaTime)
		{
		}

		public virtual void Dispose()
		{
			_e = null;
		}

		public virtual void ClearBubble()
		{
		}

		public virtual void DisableBubbleDieFX() {}
		
		public virtual bool DoBubble(Bubble b)
		{
			return true;
		}
	}
}
