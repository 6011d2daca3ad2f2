	using game.level;
	using UnityEngine;
	using sfx.lookup;
namespace game.entities.enemy.action
{
	public class EActionKill : EnemyInteraction
	{
		public EActionKill(Enemy e) : base(e)
		{
		}

		public override void EnemyHit(Enemy e)
		{
			switch (e.type)
			{
				case (int)Spawn.TYPE.BIGBOMB:
					// other enemy bubble, i am the key. i get freed, i can pop it.
					_e.Die();
					e.ClearBubble();
					break;
				case (int)EnemyType.BOMB:
				case (int)EnemyType.ELEC:
					// SPIKE and BIGBOMB survive a BOMB or ELEC. The other enemy dies either way.
					if (_e.type != (int)Spawn.TYPE.SPIKE && _e.type != (int)Spawn.TYPE.BIGBOMB)
					{
						_e.Die();
					}
					e.Die();
					break;
				// For every other type, only the other enemy dies.
				default:
					e.Die();
					break;
			}
		}
	}
}
