using game.level;
using sfx.lookup;
using UnityEngine;

namespace game.entities.enemy.action
{
	public class EnemyInteraction
	{
		protected Enemy _e;
		public EnemyInteraction(Enemy e)
		{
			_e = e;
		}

		/// <summary>
		/// Resolves a collision by the other enemy's type. A pair with no matching case logs an
		/// error and changes nothing.
		/// </summary>
		public virtual void EnemyHit(Enemy e)
		{
			switch (e.type)
			{
				case (int)Spawn.TYPE.N:
					// i am either the same type or the other one, we can either merge or die.
					if (_e.type == (int)Spawn.TYPE.N)
					{
						DoSameHit(e);
						return;
					}
					else if (_e.type == (int)Spawn.TYPE.FOODFIRE)
					{
						DoDiffHit(e);
						return;
					}
					break;

				case (int)Spawn.TYPE.FOODFIRE:
					// i am either the other type or the same one, we can either merge or die.
					if (_e.type == (int)Spawn.TYPE.N)
					{
						DoDiffHit(e);
						return;
					}
					else if (_e.type == (int)Spawn.TYPE.FOODFIRE)
					{
						DoSameHit(e);
						return;
					}
					break;
				case (int)EnemyType.BOMB:
				case (int)EnemyType.ELEC:
					// i was hit by a killing enemy:
					// both cases are the same, unless resisted with protection
					if (_e.type != (int)Spawn.TYPE.SPIKE 
						&& _e.type != (int)Spawn.TYPE.BIGBOMB)
					{
						_e.Die();
					}
					e.Die();
					return;
				case (int)Spawn.TYPE.BIGBOMB:
					// the other guy is a bubble, i die. he just frees himself.
					_e.Die();
					e.ClearBubble();
					return;
			}

			Debug.Log("Error. Could not resolve enemy collision bubble enemy type (" + e.type + 
			          ") hit enemy type (" + _e.type + "). game.entities.enemy.action.EnemyInteraction->EnemyHit()");
		}

		private void DoSameHit(Enemy e)
		{
			// Turned off before ClearBubble, while the bubbled action still holds the bubble.
			e.DisableBubbleDieFX();
			e.ClearBubble();

			// Same type and same colour: the other enemy grows. Different colour: it is replaced
			// by POISON.
			if (e.color == _e.color)
			{
				// same color.
				// we can combine here
				// i increase in bubble level and spawn up
				e.OnCombine();
				e.Enlarge();
			}
			else
			{
				// different color
				// no combination. we die.
				e.OnCombineBad();
				e.Die();
				e.SpawnEnemy((int)Spawn.TYPE.POISON);
			}
			
			// we always die
			_e.Die();
		}

		private void DoDiffHit(Enemy e)
		{
			e.DisableBubbleDieFX();
			e.ClearBubble();
			// A cross-type match of the same colour gives a DONUT instead of an enlarged enemy.
			if (e.color == _e.color)
			{
				// same color.
				// we combine :)
				e.OnCombine();
				e.Die();
				e.SpawnEnemy((int)Spawn.TYPE.DONUT);
			}
			else
			{
				// different color
				// no combination. we die.
				e.OnCombineBad();
				e.Die();
				e.SpawnEnemy((int)Spawn.TYPE.POISON);
			}
			
			// we always die
			_e.Die();
			
		}
		
		public void Dispose()
		{
			_e = null;
		}
	}
}
