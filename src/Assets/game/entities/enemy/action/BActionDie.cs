/*
 * Bubbling this enemy kills it outright and stops the bubble's death animation.
 */
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class BActionDie : BubbleInteraction
	{
		public BActionDie(Enemy e) : base(e)
		{
		}

		public override bool DoBubble(Bubble b)
		{
			_e.Die();
			b.animOnDeath = false;
			return true;
		}
	}
}
