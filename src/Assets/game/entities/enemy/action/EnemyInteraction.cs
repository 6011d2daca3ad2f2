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

		public virtual void EnemyHit(Enemy e)
		{
			switch (e.type)
			{
				case 1:
					// i am either the same type or the other one, we can either merge or die.
					if (_e.type == 1)
					{
						DoSameHit(e);
						return;
					}
					else if (_e.type == 3)
					{
						DoDiffHit(e);
						return;
					}
					break;

				case 3:
					// i am either the other type or the same one, we can either merge or die.
					if (_e.type == 1)
					{
						DoDiffHit(e);
						return;
					}
					else if (_e.type == 3)
					{
						DoSameHit(e);
						return;
					}
					break;
				case 12:
				case 14:
					// i was hit by a killing enemy:
					// both cases are the same, unless resisted with protection
					if (_e.type != 11 
						&& _e.type != 13)
					{
						_e.Die();
					}
					e.Die();
					return;
				case 13:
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
			e.DisableBubbleDieFX();
			e.ClearBubble();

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
				e.SpawnEnemy(10);
			}
			
			// we always die
			_e.Die();
		}

		private void DoDiffHit(Enemy e)
		{
			e.DisableBubbleDieFX();
			e.ClearBubble();
			if (e.color == _e.color)
			{
				// same color.
				// we combine :)
				e.OnCombine();
				e.Die();
				e.SpawnEnemy(5);
			}
			else
			{
				// different color
				// no combination. we die.
				e.OnCombineBad();
				e.Die();
				e.SpawnEnemy(10);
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
