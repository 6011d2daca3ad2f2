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
				case 13:
					// other enemy bubble, i am the key. i get freed, i can pop it.
					_e.Die();
					e.ClearBubble();
					break;
				case 12:
				case 14:
					if (_e.type != 11 && _e.type != 13)
					{
						_e.Die();
					}
					e.Die();
					break;
				default:
					e.Die();
					break;
			}
		}
	}
}
