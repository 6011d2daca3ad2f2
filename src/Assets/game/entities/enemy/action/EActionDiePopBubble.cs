/*
 * When another enemy hits this one and it is BOMB or ELEC, both die. With any other type, the
 * other enemy's bubble is cleared and this enemy dies.
 */
using game.level;
using sfx.lookup;

namespace game.entities.enemy.action
{
	public class EActionDiePopBubble : EnemyInteraction
	{
		public EActionDiePopBubble(Enemy e) : base(e)
		{
		}

		public override void EnemyHit(Enemy e)
		{
			switch (e.type)
			{
				case (int)EnemyType.BOMB:
				case (int)EnemyType.ELEC:
					_e.Die();
					e.Die();
					break;
				case (int)Spawn.TYPE.BIGBOMB:
				default:
					e.ClearBubble();
					_e.Die();
					break;
			}
		}
	}
}
