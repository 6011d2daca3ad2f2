using UnityEngine;
using visual;

namespace game.entities.enemy.action
{
	public class BActionCanBubbleFireJet : BubbleInteraction
	{
		protected SimpleVisual _fire;

		public BActionCanBubbleFireJet(SimpleVisual fire, Enemy e) : base(e)
		{
			_fire = fire;
			
			// update the fire position
			Vector3 p = _e.GetPos();
			// Same offset as in Update, so the fire does not jump on the first frame; change both
			// together.
			p.z += 12;
			_fire.GetTopTransform().position = p;
		}

		public override void Update(float deltaTime)
		{
			// update the fire position
			Vector3 p = _e.GetPos();
			p.z += 12;
			_fire.GetTopTransform().position = p;
		}

		public override void Dispose()
		{
			_e.HideFire();
			base.Dispose();
			// Cleared only after the enemy has hidden the fire.
			_fire = null;
		}

		public override bool DoBubble(Bubble b)
		{
			// we were bubbled.
			_e.SetBubbleAction(new BActionBubbledFireJet(_fire, _e, b));
			
			// override the death call into our collision introspection
			return false;
		}
	}
}
