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
				case 12:
				case 14:
					_e.Die();
					e.Die();
					break;
				case 13:
				default:
					e.ClearBubble();
					_e.Die();
					break;
			}
		}
	}
}
