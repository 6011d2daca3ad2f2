/*
 * A colored monster face that loads its face, mouth-indicator and shadow visuals in the
 * constructor and drives them all from one position. SetPos snaps the face in place, while
 * SetWayPoint and the bounce methods arm timers that Update turns into positions each frame.
 * Update then moves the face, indicator and shadow together through UpdatePos. Two animation
 * controllers on the same animation component (layer 0 for the body, layer 1 for the eyes) are
 * started through OnAnimTrigger and advanced in Update. The face starts hidden; Init shows it and
 * starts idle, and Clear hides it again.
 */
using UnityEngine;
using gui;
using visual;
using anim;
using game.entities.enemy;

namespace game.entities
{
	public class GobbleFace : ColorEntity
	{
		public enum ANIM
		{
			IDLE=1,
			MOUTH_OPEN,
			EAT,
			BUBBLE,
			WIN,
			SAVEME,
			FAIL,
			HURT,
			EYE_IDLE,
			EYE_BLINK,
			EYE_HURT
		}

		public const float MOUTH_Z = 104f;
		public const float MOUTH_MODEL_Z = 64f;

		public const float MOUTH_SPACING_X = 60f;
		public const float MOUTH_POS_X = 90f;

		public const float MOUTH_HIT_WIDTH = 70f;
		public const float MOUTH_HIT_HEIGHT = 100f;

		private Vector3 _wayPoint;
		private bool _moveUnder;
		public float _moveTime;
		private float _moveStartTime;
		private Vector3 _moveStartPos;

		private float _bounceTime;
		private float _bounceStartTime;
		private float _bounceDist;

		protected anim.AnimController _anim;
		protected anim.AnimController _eyeAnim;

		protected string _idleAnim;
		protected string _mouthOpenAnim;
		protected string _eatAnim;
		protected string _bubbleAnim;
		protected string _winAnim;
		protected string _failAnim;
		protected string _hurtAnim;
		protected string _eyeIdleAnim;
		protected string _eyeBlinkAnim;
		protected string _eyeHurtAnim;

		private SimpleVisual _mouthIndicatorVis;

		private Visual _shadow;

		private string _prefabPath;
		private string _mouthPrefabPath;
		private string _shadowPrefabPath;

		/// <summary>
		/// color is stored before InitAnims runs because the animation names are built from it.
		/// Colors outside the four cases keep the shadow's default size.
		/// </summary>
		public GobbleFace(GameMode mode, int colorIndex, string faceGOName, string mouthIndicatorGOName)
		{
			color = colorIndex;
			_prefabPath = "models/wheel/" + faceGOName;
			_mouthPrefabPath = "models/wheel/" + mouthIndicatorGOName;
			_shadowPrefabPath = "models/bg/monster_shadow.tgac";

			_visual = new SimpleVisual(Manager.CreateGameObject(_prefabPath));
			_anim = new AnimController(_visual.GetTopAnimation(), 0);
			_eyeAnim = new AnimController(_visual.GetTopAnimation(), 1);

			_mouthIndicatorVis = new SimpleVisual(Manager.CreateGameObject(_mouthPrefabPath));
			_mouthIndicatorVis.SetVisible(false);

			_shadow = (Visual)mode.GetGUIManager().GetEntity(_shadowPrefabPath);

			switch(color)
			{
			case (int)EnemyColor.RED:
				_shadow.SetSizeToTexSize(0.67f, 0.55f);
				break;
			case (int)EnemyColor.GREEN:
				_shadow.SetSizeToTexSize(0.5f, 0.5f);
				break;
			case (int)EnemyColor.BLUE:
				_shadow.SetSizeToTexSize(0.55f, 0.5f);
				break;
			case (int)EnemyColor.YELLOW:
				_shadow.SetSizeToTexSize(0.45f, 0.45f);
				break;
			}

			_shadow.SetLayer(0);
			_shadow.Hide();

			slotPos = 0;
			_moveTime = 0;
			_bounceTime = 0;

			_visual.SetVisible(false);

			InitAnims();
		}

		public override void SetPos(Vector3 pos)
		{
			// Setting _wayPoint and newPos as well means a later move or bounce in Update starts
			// from this spot rather than a stale one.
			base.SetPos(pos);
			_wayPoint = pos;
			newPos = pos;
			UpdatePos(pos);
		}

		/// <summary>
		/// The indicator sits 100 up in z and 30 down in y from the given point, e.g. (90, 0, 64)
		/// gives (90, -30, 164).
		/// </summary>
		private void SetMouthIndicatorPos(Vector3 pos)
		{
			pos.z += MOUTH_HIT_HEIGHT;
			pos.y -= 30;
			_mouthIndicatorVis.GetTopTransform().position = pos;
		}

		public void Clear()
		{
			_visual.SetVisible(false);
			_shadow.Hide();
		}

		public void Init()
		{
			_visual.SetVisible(true);
			_shadow.Show();
			// Both channels are cleared before idle so no earlier clip stays queued on them.
			_anim.Clear();
			_eyeAnim.Clear();
			OnAnimTrigger((int)ANIM.IDLE);
		}

		public void SetWayPoint(Vector3 pos, bool moveUnder)
		{
			_wayPoint = pos;
			_moveUnder = moveUnder;
			// Every waypoint move lasts a fixed 0.1 seconds and starts from the face's current
			// transform position, not from the old waypoint.
			_moveTime = 0.1f;
			_moveStartTime = Time.time;
			_moveStartPos = _visual.GetTopTransform().position;
		}

		Vector3 newPos = Vector3.zero;
		bool moved = false;
		/// <summary>
		/// The move timer writes all of newPos first, then the bounce timer overrides only z, so a
		/// bounce wins on z when both run. newPos keeps its last value, so a bounce with no active
		/// move reuses the last position's x and y.
		/// </summary>
		public void Update()
		{
			if(_moveTime > 0)
			{
				float t = Time.time - _moveStartTime;
				if(t > _moveTime)
				{
					newPos = _wayPoint;
					_moveTime = 0;
				}
				else
				{
					float lerpValue = Mathf.SmoothStep(0.0f, 1.0f, t/_moveTime);
					newPos = Vector3.Lerp(_moveStartPos, _wayPoint, lerpValue);
					if (_moveUnder)
					{
						// y follows a triangle from 0 down to -10 at the halfway point and back to
						// 0. For example, lerpValue 0.25 gives (0.5 - 0.25) * -20 = -5.
						newPos.y = (0.5f - Mathf.Abs(lerpValue - 0.5f)) * -20;
					}
				}
				moved = true;
			}

			// The start-time check lets DoBounce schedule a bounce that begins later.
			if(_bounceTime > 0 && _bounceStartTime < Time.time)
			{
				float t = Time.time - _bounceStartTime;
				if(t > _bounceTime)
				{
					newPos.z = MOUTH_MODEL_Z;
					_bounceTime = 0;
				}
				else
				{
					// The offset eases from the full _bounceDist to zero. With EatCorrect's -10, z
					// goes from 54 at the start back to MOUTH_MODEL_Z (64) after 0.15 s.
					float deltaPos = Mathf.SmoothStep(1, 0, t/_bounceTime);
					newPos.z = MOUTH_MODEL_Z + deltaPos * _bounceDist;
				}
				moved = true;
			}

			if(moved)
			{
				UpdatePos(newPos);
				moved = false;
			}

			_anim.Update();
			_eyeAnim.Update();
		}

		private void UpdatePos(Vector3 pos)
		{
			_visual.GetTopTransform().position = pos;
			// The indicator follows the target waypoint, not the interpolated position. The shadow
			// is placed 1 lower in z and 40 lower in y than the face.
			SetMouthIndicatorPos(_wayPoint);
			pos.z = pos.z - 1;
			pos.y = pos.y - 40;
			_shadow.SetPos(pos);
		}

		public void EatCorrect()
		{
			OnAnimTrigger((int)ANIM.EAT);
			_bounceTime = 0.15f;
			_bounceStartTime = Time.time;
			_bounceDist = -10;
		}

		public void EatWrong()
		{
			OnAnimTrigger((int)ANIM.HURT);
			_bounceTime = 0.5f;
			// No distance is set here, so the bounce uses whatever _bounceDist was last assigned.
			_bounceStartTime = Time.time;
		}

		public void DoBounce(float delay)
		{
			_bounceTime = 0.15f;
			// For example, delay 2 gives a distance of -6 and a start 0.1 s from now; delay 5
			// gives a distance of 0 and a start 0.25 s from now.
			_bounceDist = delay * 2 - 10;
			_bounceStartTime = Time.time + delay * 0.05f;
		}

		/// <summary>
		/// Places the face at the bounce's starting offset right away, instead of waiting for
		/// Update.
		/// </summary>
		public void UpdateToBouncePos()
		{
			newPos = _wayPoint;
			newPos.z = MOUTH_MODEL_Z + _bounceDist;
			UpdatePos(newPos);
		}

		public void AddBounceStartTime(float t)
		{
			// Pushes the pending bounce start later by t seconds.
			_bounceStartTime += t;
		}

		public void FreezeAnim()
		{
			_anim.Freeze();
			_eyeAnim.Freeze();
		}

		public void UnFreezeAnim()
		{
			_anim.UnFreeze();
			_eyeAnim.UnFreeze();
		}

		/// <summary>
		/// On an unknown color this logs and returns, leaving every animation name null.
		/// </summary>
		private void InitAnims()
		{
			// Colors: 0=Red, 1=Green, 2=Blue, 3=Yellow
			string colorString = null;

			switch (color)
			{
				case (int)EnemyColor.RED:
					colorString = "r";
					break;
				case (int)EnemyColor.GREEN:
					colorString = "g";
					break;
				case (int)EnemyColor.BLUE:
					colorString = "b";
					break;
				case (int)EnemyColor.YELLOW:
					colorString = "y";
					break;
				default:
					Debug.Log("Error! GobbleFace->InitAnims() - color (" + color + ") not recognized.");
					return;
			}

			_idleAnim = "anim_monster_" + colorString + "_idle";
			_winAnim = "anim_monster_" + colorString + "_win";
			_failAnim = "anim_monster_" + colorString + "_lose";
			_hurtAnim = "anim_monster_" + colorString + "_hit";
			_eatAnim = "anim_monster_" + colorString + "_eat";
			_mouthOpenAnim = "anim_monster_" + colorString + "_open";
			_bubbleAnim = "anim_monster_" + colorString + "_blow";

			_eyeIdleAnim = "anim_monster_" + colorString + "_eyeidle";
			_eyeHurtAnim = "anim_monster_" + colorString + "_eyehit";
			_eyeBlinkAnim = "anim_monster_" + colorString + "_eyeblink";
		}

		public void OnAnimTrigger(int anim)
		{
			// EYE_IDLE has no case of its own and falls to the logging default. EAT restarts the
			// idle loop before playing eat once, and SAVEME plays the win clip once.
			switch (anim)
			{
				case (int)ANIM.IDLE:
					_anim.PlayLoop(_idleAnim, 0);
					_eyeAnim.PlayLoop(_eyeIdleAnim, 0);
					break;
				case (int)ANIM.MOUTH_OPEN:
					_anim.PlayLoop(_mouthOpenAnim, 0);
					break;
				case (int)ANIM.EAT:
					_anim.PlayLoop(_idleAnim, 0);
					_anim.PlayOnce(_eatAnim, 0.67f, 1, 0.1f);
					break;
				case (int)ANIM.BUBBLE:
					_anim.PlayOnce(_bubbleAnim, 0.25f, 2, 0f);
					break;
				case (int)ANIM.WIN:
					_anim.PlayLoop(_winAnim, 1);
					break;
				case (int)ANIM.SAVEME:
					_anim.PlayOnce(_winAnim, 2.0f, 1);
					break;
				case (int)ANIM.FAIL:
					_anim.PlayLoop(_failAnim, 1);
					_eyeAnim.PlayLoop(_eyeHurtAnim, 1, true);
					break;
				case (int)ANIM.HURT:
					_anim.PlayOnce(_hurtAnim, 1.5f, 3);
					_eyeAnim.PlayOnce(_eyeHurtAnim, 1.5f, 1);
					break;
				case (int)ANIM.EYE_BLINK:
					_eyeAnim.PlayOnce(_eyeBlinkAnim, 0.5f, 0, 0f);
					break;
				default:
					Debug.Log("Error! GobbleFace->OnAnimTrigger() - cannot recognize anim (" + anim + ").");
					return;
			}
		}

		public void SetIndicatorEnabled(bool enabled)
		{
			_mouthIndicatorVis.SetVisible(enabled);
		}

		public Vector3 GetWayPointPos()
		{
			return _wayPoint;
		}
	}
}
