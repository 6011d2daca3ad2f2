using game.entities.enemy.action;
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	/// <summary>
	/// Bubbled Enemy Interaction. Each BUBBLE_DURATION seconds with each button press, the bubble effect remains active for its duration.
	/// If the enemy is still bubbled at the end of the effect, the bubble pops and the enemy is freed.
	/// </summary>
	public class BActionBubbled : BubbleInteraction
	{
		/// <summary>
		/// Seconds a bubble holds the enemy. DoBubble resets the timer to this full value and does
		/// not add to it.
		/// </summary>
		public const float BUBBLE_DURATION = 1.5f;
		/// <summary>
		/// Fall-rate multiplier while bubbled. Dispose sets the rate back to 1.
		/// </summary>
		public const float BUBBLE_EFFECT = 0.100f;
		protected float _bubbleTimeLeft;
		protected bool _playPreBurst;
		protected Bubble _b;
		public BActionBubbled(Enemy e, Bubble b) : base(e)
		{
			_b = b;
			_bubbleTimeLeft = BUBBLE_DURATION;
			_b.SetEnemy(_e);
			_playPreBurst = true;
			_e.SetFallRate(BUBBLE_EFFECT);
			_e.OnEnterBubble();
		}

		public override void Update(float deltaTime)
		{
			// update bubble time. if the timer runs out, the bubble pops
			if (_bubbleTimeLeft > 0)
			{
				_bubbleTimeLeft -= deltaTime;
				// The pre-burst cue plays once, when 0.7 s remain. DoBubble re-arms it and plays
				// the float cue instead.
				if (_bubbleTimeLeft <= 0.7F && _playPreBurst)
				{
					_playPreBurst = false;
					_b.PlayPreBurst();
				}
			}
			else
			{
				// bubble expired. So we pop.
				// turn off the bubble state.
				_b.Die();
				// Return here so the bubble is not moved after it has popped and this action has
				// been replaced.
				ClearBubble();
				
				return;
			}
			
			// update the bubble position
			_b.SetPos(_e.GetPos());
		}

		public override void ClearBubble()
		{
			// turn off the bubble state.
			_e.OnLeaveBubble();
			// Replacing the action puts the enemy back in its bubble-able state.
			_e.SetBubbleAction(new BActionCanBubble(_e));
		}

		public override void DisableBubbleDieFX()
		{
			// if we are caught inside a bubble,
			// make sure that bubble doesn't play its pop fx before we die.
			_b.animOnDeath = false;
		}

		public override void Dispose()
		{
			// clean up.
			_e.SetFallRate(1.0F);
			base.Dispose();
			_bubbleTimeLeft = 0;
			_b.ClearEnemy();
			_b = null;
		}

		public override bool DoBubble(Bubble b)
		{
			// bubble'd more, extend the duration.
			_bubbleTimeLeft = BUBBLE_DURATION;
			if (_playPreBurst == false)
			{
				_playPreBurst = true;
				_b.PlayFloat();
			}
			return true;
		}
	}
}
