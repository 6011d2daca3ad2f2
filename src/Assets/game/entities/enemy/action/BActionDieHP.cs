/*
 * Gives an enemy a set number of bubble hits, and every bubble takes one point. The last hit kills
 * it. Earlier hits play the effect and sound and set the fall rate to the hit slowdown. Update
 * restores rate 1 and calls OnPostBubbleHit once the slow time runs out. With hp 3, two hits slow
 * it and the third kills it.
 */
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class BActionDieHP : BubbleInteraction
	{
		protected int _hp;
		protected int _maxHP;
		protected Vector3 _fx;
		protected Vector3 _fxOffset;
		protected SFXEvent _sfx;
		protected float _hitSlowdown;
		protected float _hitSlowtime;
		protected float _slowTimeLeft;
		public BActionDieHP(Enemy e, int hp, Vector3 fx, Vector3 fxOffset, SFXEvent sfx, float hitSlowTime, float hitSlowdown) : base(e)
		{
			_fx = fx;
			_fxOffset = fxOffset;
			_sfx = sfx;
			_maxHP = hp;
			_hitSlowtime = hitSlowTime;
			_hitSlowdown = hitSlowdown;
			Reset();
		}

		public override void Reset()
		{
			_hp = _maxHP;
			_slowTimeLeft = 0;
		}

		public override void Update(float deltaTime)
		{
			// do a slow down.
			if (_slowTimeLeft > 0)
			{
				_slowTimeLeft -= deltaTime;
				if (_slowTimeLeft <= 0)
				{
					_slowTimeLeft = 0;
					_e.SetFallRate(1);
					_e.OnPostBubbleHit();
				}
			}
		}

		public override void Dispose()
		{
			_sfx = null;
			base.Dispose();
		}

		public override bool DoBubble(Bubble b)
		{
			_hp--;
			if (_hp <= 0)
			{
				// die
				_e.Die();
				b.animOnDeath = false;
			}
			else
			{
				// hit anim
				_e.PlayFX(_fx, _fxOffset);
				_e.PlaySFX(_sfx);
				_e.SetFallRate(_hitSlowdown);
				_e.OnBubbleHit();
				// A new hit during a slowdown restarts the full slow time.
				_slowTimeLeft = _hitSlowtime;
			}
			b.animOnDeath = false;
			return true;
		}
	}
}
