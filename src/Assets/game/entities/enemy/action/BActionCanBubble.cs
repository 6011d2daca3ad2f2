using sfx.lookup;
using visual;

namespace game.entities.enemy.action
{
	public class BActionCanBubble : BubbleInteraction
	{
		public BActionCanBubble(Enemy e) : base(e)
		{
		}

		/// <summary>
		/// Unlike the other overrides here, this returns false. The bubble is handed to the new
		/// bubbled action.
		/// </summary>
		public override bool DoBubble(Bubble b)
		{
			// we were bubbled.
			_e.SetBubbleAction(new BActionBubbled(_e, b));
			
			// override the death call into our collision introspection
			return false;
		}
	}
}
