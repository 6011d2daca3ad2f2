using sfx.lookup;
using UnityEngine;
using visual;

namespace game.entities.enemy.action
{
	public class BActionOnFire : BubbleInteraction
	{
		protected SimpleVisual _fire;

		public BActionOnFire(SimpleVisual fire, Enemy e) : base(e)
		{
			_fire = fire;
			_fire.GetTopTransform().position = e.GetPos();
		}

		public override void Update(float deltaTime)
		{
			// The fire visual follows the enemy every frame.
			_fire.GetTopTransform().position = _e.GetPos();
		}

		public override void Dispose()
		{
			_e.ClearFire();
			base.Dispose();
			_fire = null;
		}

		public override bool DoBubble(Bubble b)
		{
			// when we are already on fire, bubbling this enemy will just free it. It doesnt die.
			_e.SetBubbleAction(new BubbleInteraction(_e));
			return true;
		}
	}
}
