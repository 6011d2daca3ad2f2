/*
 * Bubbling this enemy kills it, spawns an enemy of Spawn type N and stops the bubble's death
 * animation.
 */
using game.level;
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class BActionDieSpawnCandy : BubbleInteraction
	{
		public BActionDieSpawnCandy(Enemy e) : base(e)
		{
		}

		public override bool DoBubble(Bubble b)
		{
			_e.Die();
			_e.SpawnEnemy((int)Spawn.TYPE.N);
			b.animOnDeath = false;
			return true;
		}
	}
}
