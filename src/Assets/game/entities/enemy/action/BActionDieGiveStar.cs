/*
 * Works like the boss bubble reaction, with 20 hit points and a spring-back in Update. The
 * differences are a 20-unit z push, the spawner-hit callback on each hit, and both the
 * bubbled-death report and Die on the final hit.
 */
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class BActionDieGiveStar : BubbleInteraction
	{
		protected int _hitPoints;
		protected Vector3 _origMoveStartPos;
		protected Vector3 _elasticTargetPos;
		protected float _elasticBounceTime;
		protected Vector3 _fx;
		protected Vector3 _fxOffset;

		public BActionDieGiveStar(Enemy e, Vector3 fx, Vector3 fxOffset) : base(e)
		{
			_fx = fx;
			_fxOffset = fxOffset;
			Reset();
		}

		public override void Reset()
		{
			_hitPoints = 20;
			_elasticBounceTime = 0;
			_origMoveStartPos = Vector3.zero;
		}

		public override void Update(float deltaTime)
		{
			if (_elasticBounceTime > 0)
			{
				// do an elastic movement around the target
				_elasticBounceTime -= deltaTime * 6;
				if (_elasticBounceTime <= 0)
				{
					// trigger an update
					_elasticBounceTime = 0;
					_e.moveStartPos = _origMoveStartPos;
				}
				else
				{	
					float loc;
					// t runs from 2 to 0 at six per second. From 2 to 1 the spot moves toward the
					// target as loc=(t-1)^2 falls to 0, then it returns as loc=(1-t)^2 rises to 1.
					// For example, t=1.5 gives loc 0.25, a z offset of 15.
					if (_elasticBounceTime >= 1)
					{
						loc = 2 - _elasticBounceTime;
						loc = 1 - loc;
						loc *= loc;
					}
					else 
					{
						loc = 1 - _elasticBounceTime;
						loc *= loc;
					}
					
					_e.moveStartPos = Vector3.Lerp(_elasticTargetPos, _origMoveStartPos, loc);
				}
			}

		}

		public override bool DoBubble(Bubble b)
		{
			_hitPoints--;
			b.animOnDeath = false;
			_e.PlayFX(_fx, _fxOffset);

			if (_hitPoints <= 0)
			{
				_e.moveStartPos = _origMoveStartPos;
				_e.OnSpawnerBubbledToDeath();
				_e.Die();
			}
			else
			{
				// A zero value means the start point has not been captured yet, and Reset clears
				// it again.
				if (_origMoveStartPos == Vector3.zero)
				{
					_origMoveStartPos = _e.moveStartPos;
				}
				// do a spawner hit
				_elasticTargetPos = _origMoveStartPos;
				_elasticTargetPos.z += 20;
				_elasticBounceTime = 2;
				
				_e.OnSpawnerHit();
				
			}
			return true;
		}
	}
}
