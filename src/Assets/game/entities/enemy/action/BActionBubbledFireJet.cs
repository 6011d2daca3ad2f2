using game.entities.enemy.action;
using sfx.lookup;
using UnityEngine;
using visual;

namespace game.entities.enemy.action
{
	/// <summary>
	/// Bubbled Enemy Interaction. Each BUBBLE_DURATION seconds with each button press, the bubble effect remains active for its duration.
	/// When the bubble is cleared, the fire is shown again.
	/// For flame jet
	/// </summary>
	public class BActionBubbledFireJet : BActionBubbled
	{
		protected SimpleVisual _fire;

		public BActionBubbledFireJet(SimpleVisual fire, Enemy e, Bubble b) : base(e, b)
		{
			_fire = fire;
		}

		public override void Dispose()
		{
			base.Dispose();
			_fire = null;
		}

		/// <summary>
		/// Same as the base ClearBubble, but it also shows the fire again. The fire visual is
		/// passed to the next action before Dispose drops this action's reference to it.
		/// </summary>
		public override void ClearBubble()
		{
			// turn off the bubble state.
			_e.OnLeaveBubble();
			_e.ShowFire();
			_e.SetBubbleAction(new BActionCanBubbleFireJet(_fire, _e));
		}
	}
}
