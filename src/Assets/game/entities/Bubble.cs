/*
 * A colored projectile that travels from its slot toward a fixed far depth and, once given an
 * enemy, follows that enemy's position instead. Init places it and starts the move. Update
 * advances it with the caller's frame time and reports when it has stopped. Clear hides and resets
 * it so the same instance can be initialized again, and Die plays the sound passed in at
 * construction through the game mode.
 */
using gui;
using UnityEngine;
using game.entities.enemy;
using sfx.lookup;

namespace game.entities
{
	public class Bubble : ColorEntity
	{
		public const float BUBBLE_REACH = 408;
		public const float BUBBLE_SPEED = 400;
		public const int BUBBLE_MAX_NUM = 5;

		private GameMode _mode;
        private float _speed;
        private Vector3 _wayPoint;
		public float moveTime;
		public float moveStartTime;
		private Vector3 _moveStartPos;
		private Vector3 _origScale;
		public Enemy target;
		protected SFXEvent _dieSFX;
		public float elapsedTime;

		public bool animOnDeath = true;

		public Bubble(GameMode mode, SFXEvent dieSFX) 
		{
			_mode = mode;
			_dieSFX = dieSFX;

			_speed = 0;
			moveTime = 0;
			slotPos = 0;
			moveStartTime = 0;
			_wayPoint = Vector3.zero;
			_moveStartPos = _wayPoint;

			_visual = new visual.SimpleVisual(Manager.CreateGameObject("models/wheel/fx/Bubble"));
			_origScale = _visual.GetTopTransform().localScale;
		}
		
		public void Init(int enemySlotPos, int colorIndex)
		{
			color = colorIndex;
			slotPos = enemySlotPos;
			_speed = BUBBLE_SPEED;
			_visual.SetVisible(true);
			// Position must be set before SetWayPoint, which measures from the current position;
			// slot 2 gives x = 2*60-90 = 30, slot 0 gives -90 and slot 3 gives 90.
			SetPos(new Vector3((slotPos * 60f) - 90f, 0, 134));
			SetWayPoint(new Vector3(slotPos * 60f - 90f, 0, BUBBLE_REACH));
			PlayFloat();
		}
		
		public void Clear()
		{
			_visual.SetVisible(false);
			_visual.GetTopTransform().localScale = _origScale;
			elapsedTime = 0;
			target = null;
			animOnDeath = true;
		}

        private void SetWayPoint(Vector3 wayPoint)
        {
            _wayPoint = wayPoint;
            // Travel time is distance over speed: from z 134 to z 408 at 400 units per second
            // takes 274/400 = 0.685 seconds.
            moveTime = Vector3.Distance(_wayPoint, _visual.GetTopTransform().position) / _speed;
	        moveStartTime = Time.time;
			_moveStartPos = _visual.GetTopTransform().position;
        }

        public GameObject GetGameObject()
        {
			return _visual.GetTopGameObject();
        }
		
		//return true if DONE moving 
		public bool Update(float deltaTime)
		{
			// A target overrides movement, so Update keeps returning false until ClearEnemy.
			// Otherwise progress is elapsedTime/moveTime, and the frame that reaches the waypoint
			// still returns false, so true comes one call later.
			if (target != null)
			{
				_visual.GetTopTransform().position = target.GetPos();
				return false;
			}
			
            if (moveTime > 0)
            {
				elapsedTime += deltaTime;
				if (elapsedTime > moveTime)
                {
					_visual.GetTopTransform().position = _wayPoint;
					_wayPoint.x = float.NaN;
					moveTime = 0;
                }
				else
				{
					float percent = elapsedTime / moveTime;
					_visual.GetTopTransform().position = Vector3.Lerp(_moveStartPos, _wayPoint, percent);
				}
				
                return false;
            }
			return true;
		}
		
		public void SetEnemy(Enemy e)
		{
			// Zeroing moveTime stops the straight-line move so Update only follows the enemy.
			_wayPoint.x = float.NaN;
			moveTime = 0;
			target = e;
		}
		
		public void ClearEnemy()
		{
			target = null;
		}
		
		public void PlayPreBurst()
		{
			_visual.GetTopAnimation().Play("bubble_pre_burst");
		}
		
		public void PlayFloat()
		{
			_visual.GetTopAnimation().Play("bubble_float", PlayMode.StopAll);
		}

		public void Die()
		{
			_mode.PlaySFX(_dieSFX);
		}

        public void Kill()
        {
            // Ending the move makes the next Update return true unless a target is set.
            moveTime = 0;
        }
	}
}
