using game.level;
using sfx.lookup;
using UnityEngine;
namespace game.entities.enemy.action
{
	public class EActionKillBoth : EnemyInteraction
	{
		public EActionKillBoth(Enemy e) : base(e)
		{
		}

		public override void EnemyHit(Enemy e)
		{
			switch (e.type)
			{
				case (int)Spawn.TYPE.BIGBOMB:
					// other enemy bubble, i get freed, i pop it.
					_e.Die();
					e.ClearBubble();
					break;
				// Any type except BIGBOMB, including BOMB and ELEC, removes both enemies.
				default:
					// for 'itself' - remove both
					_e.Die();
					e.Die();
					break;
			}
		}
	}
}
