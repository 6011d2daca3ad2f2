/*
 * Models a falling enemy that moves along one of four lanes from depth SPAWN_Z toward TARGET_Z,
 * easing in as it goes, and reacts to bubbles, other enemies and elapsed time. The constructor
 * runs once per instance and fixes everything that depends on the type code: scale, clip names,
 * fire visual, effect and sound lookups from GameMode, score values, and three interaction objects
 * (bubble, enemy, time) that hold most of the per-type behaviour. Init must run before Update; it
 * places the enemy, sets its speed and head start, and starts per-type intro sequences through the
 * mode's timed-action queue. Update advances progress and ticks the bubble and time interactions.
 * Clear restores scale, points, interactions, fire and sound so Init can run again on the same
 * instance.
 */
using UnityEngine;
using System.Globalization;
using game.level;
using game.entities.enemy.action;
using update;
using visual;
using anim;
using sfx.playback;

namespace game.entities.enemy
{
	/// <summary>
	/// Relies on ColorEntity for color, slotPos, _visual, GetPos and SetPos; every visual call here
	/// goes through _visual's top GameObject.
	/// </summary>
	public class Enemy : ColorEntity
	{
		/// <summary>
		/// Values start at 1 and are passed around as int, for example through TimedAction, then
		/// cast back in OnBossAnimTrigger; body states use _anim and the DOOR_ values use _secAnim.
		/// </summary>
		public enum ANIM
		{
			IDLE=1,
			HIT,
			INTRO,
			DEATH,
			ANGER,
			DIZZY,
			DOOR_OPEN,
			DOOR_CLOSE,
			DOOR_CLOSE_IDLE
		}
		/// <summary>
		/// Five- and six-argument delegate types; inside this class the name Action with those
		/// arities resolves to these, and they wrap GameMode effect calls for TimedAction.
		/// </summary>
		public delegate void Action<T1,T2,T3,T4,T5>(T1 p1,T2 p2,T3 p3,T4 p4,T5 p5);
		public delegate void Action<T1,T2,T3,T4,T5,T6>(T1 p1,T2 p2,T3 p3,T4 p4,T5 p5,T6 p6);
		/// <summary>
		/// Path depths: Init and SetSlotPos start an enemy at z = SPAWN_Z and aim it at z =
		/// TARGET_Z, so a straight path is 366 units long.
		/// </summary>
		public const float SPAWN_Z = 500f;
		public const float TARGET_Z = 134f;
		/// <summary>
		/// Blink schedule for piggy and cupcake: the first hide happens 0.6 after START_BLINK, and
		/// each reappearance follows its hide by BLINK_INTERVAL.
		/// </summary>
		private const float START_BLINK = 10f;
		private const float BLINK_INTERVAL = 0.15f;
		
		/// <summary>
		/// Type codes passed to the constructor as enemyType; every switch in this class keys on
		/// them, and unlisted codes take each switch's default branch.
		/// </summary>
		private const int TYPE_VANILLA = 1;
		private const int TYPE_VANILLA_LARGE = 2;
		private const int TYPE_VANILLA_FIRE = 3;
		private const int TYPE_VANILLA_FIRE_LARGE = 4;
		private const int TYPE_LARGE = 5;
		private const int TYPE_BIG_BOMB = 6;
		private const int TYPE_PAPERBAG = 7;
		private const int TYPE_CANDY = 8;
		private const int TYPE_FIRECORE = 9;
		private const int TYPE_LARGE_BOMB_2X = 10;
		private const int TYPE_BOMB_ATTACH_SELF = 11;
		private const int TYPE_FIRE_BOMB = 12;
		private const int TYPE_RAINBOW_BOMB = 13;
		private const int TYPE_FIRE_BOMB_ELEC = 14;
		private const int TYPE_CUPCAKE = 15;
		private const int TYPE_PIGGY = 16;
		private const int TYPE_BOSS = 17;
		
		/// <summary>
		/// When _dieFX.x equals FX_SMOKE, Die plays the smoke sequence instead of a plain PlayFX;
		/// BOSS_ANIM_PRIORITY is passed to every AnimController call.
		/// </summary>
		private const int FX_SMOKE = 3;
		private const int BOSS_ANIM_PRIORITY = 0;
		
		/// <summary>
		/// Set in Init as speed * _speedMulti, or forced to 0.1 for piggy, cupcake and boss;
		/// SetWayPoint divides by it, so it must be nonzero.
		/// </summary>
		protected float _speed = 0f;
		protected float _speedMulti = 1f;
		
		public int type;
		
		protected GameMode _mode;
		/// <summary>
		/// Target of the current path; Update writes NaN into x once the target is reached.
		/// </summary>
		protected Vector3 _wayPoint = Vector3.zero;
		/// <summary>
		/// Total time for the current path; Update only moves the enemy while this is above zero
		/// and sets it to 0 on arrival.
		/// </summary>
		public float moveTime;
        public Vector3 moveStartPos = Vector3.zero;

		/// <summary>
		/// Prefab scale times GetScaleMulti; Enlarge scales from it, and Clear writes it back after
		/// Enlarge or the zero scale used by piggy and cupcake.
		/// </summary>
		protected Vector3 _origScale;
		
		/// <summary>
		/// Multiplies deltaTime in Update, so 0.5 halves progress per tick; Init resets it to 1.
		/// </summary>
		protected float _fallRate = 1f;
		
		public bool dead;
		
		public bool onFire=false;
		protected SimpleVisual _fireVisual;
		
		public bool invincible;
		
		/// <summary>
		/// Progress along the path: elapsedPercent = elapsedTime / moveTime, and GetCurPos squares
		/// it for the position.
		/// </summary>
		public float elapsedTime;
		public float elapsedPercent;
		
		/// <summary>
		/// Score values written by SetPoints; bombs and the paper bag use -1 for points and 0
		/// coins.
		/// </summary>
		public float points=1f;
		public float losePoints=1f;
		
		public int coinPoints = 1;
		public int bossDifficulty = 1;
		
		public bool teleported=false;
		
		
		/// <summary>
		/// Set when SetBubbleAction or SetEnemyAction swaps in a non-default interaction, so Clear
		/// knows to rebuild the type's default.
		/// </summary>
		protected bool _bubbleActionDirty;
		protected bool _enemyActionDirty;
		
		protected BubbleInteraction _bubbleAction;
		protected EnemyInteraction _enemyAction;
		protected TimeInteraction _timeAction;
		
		/// <summary>
		/// Clip names from GetFallingAnim and GetFallingSecondaryAnim; the secondary is empty for
		/// types that have none.
		/// </summary>
		protected string _fallingAnim;
		protected string _fallingSecondaryAnim;
		
		/// <summary>
		/// Packs three ints from the mode: x is an effect category, where a negative value means
		/// none, and y and z become PlayFX's next two arguments, which elsewhere carry a colour
		/// index and a world order.
		/// </summary>
		protected Vector3 _dieFX;
		
		/// <summary>
		/// Sound events from the mode; either may be null, and Die and ResumeFallingSFX check for
		/// that.
		/// </summary>
		protected sfx.lookup.SFXEvent _dieSFX;
		protected sfx.lookup.SFXEvent _fallingSFX;
		/// <summary>
		/// Channel of the falling loop that is playing now, or null; UpdateFallingSFXPitch adjusts
		/// it, and StopFallingSFX stops and clears it.
		/// </summary>
		protected Channel _fallingSFXPlaying;
		
		/// <summary>
		/// Only rainbow bomb and cupcake fill this in Init; a cupcake spawns it in
		/// OnSpawnerBubbledToDeath, and Clear drops it.
		/// </summary>
		protected Wave _wave = null;
		
		/// <summary>
		/// Created only for TYPE_BOSS, so UpdateAnims and OnBossAnimTrigger need a boss instance.
		/// </summary>
		protected AnimController _anim;
		protected AnimController _secAnim;
		
		/// <summary>
		/// Order matters: _fireVisual must exist before GetBubbleAction runs, because the
		/// vanilla-fire and rainbow-bomb bubble actions are handed that visual.
		/// </summary>
		public Enemy(GameMode mode, int enemyType, int colorIndex, string enemyGOName)
		{
			_mode = mode;
			type = enemyType;

			color = colorIndex;
			
			_visual = new SimpleVisual(gui.Manager.CreateGameObject("models/enemies/"+enemyGOName));

			// The scale multiplier is 1.25 for the large vanilla types, so a prefab scale of
			// (1,1,1) becomes (1.25,1.25,1.25) and is stored as the baseline.
			_origScale = (_visual.GetTopTransform().localScale)*GetScaleMulti(type);
			
			_visual.GetTopTransform().localScale = _origScale;
			
			_fallingAnim = GetFallingAnim(type);
			_fallingSecondaryAnim = GetFallingSecondaryAnim(type);
			
			_dieFX = _mode.GetDieFX(type);
			_dieSFX = _mode.GetDieSFX(type);
			_fallingSFX = _mode.GetFallingSFX(type);
			
			_speedMulti = _mode.GetSpeedMultiplier(type);
			
			// Putting the secondary clip on animation layer 1 means Unity's Animation.Play of that
			// clip does not stop the layer-0 falling clip, so the two blend.
			switch(type)
			{
				case TYPE_FIRE_BOMB:
				case TYPE_RAINBOW_BOMB:
					{
						_visual.GetTopAnimation()[_fallingSecondaryAnim].layer = 1;
						_fireVisual = new SimpleVisual(gui.Manager.CreateGameObject(
						"models/enemies/enemy_firecore_bomb_p"));
						
						break;
					}
				case TYPE_FIRE_BOMB_ELEC:
					{
						_visual.GetTopAnimation()[_fallingSecondaryAnim].layer = 1;
						break;
					}
				default:
					break;
			}

			// Only the plain vanilla fire type starts with onFire set; its fire model differs from
			// the bombs' one.
			switch(type)
			{
				case TYPE_VANILLA_FIRE:
				{
					_fireVisual = new SimpleVisual(gui.Manager.CreateGameObject(
						"models/enemies/enemy_firecore_mac_p"));
					
					onFire = true;
						break;
				}
				default:
					break;
			}
			
			
			// The boss gets two controllers over the same Animation, built with 0 and 1, and
			// OnBossAnimTrigger drives body clips through the first and door clips through the
			// second.
			switch(type)
			{
				case TYPE_BOSS:
				{
					_anim = new AnimController(_visual.GetTopAnimation(),0);
					_secAnim = new AnimController(_visual.GetTopAnimation(),1);
					break;
				}
				default:
					break;
			}
			
			// SetPoints runs last and sets the score for the type; Clear and Enlarge call it again
			// later.
			_bubbleAction = GetBubbleAction(type);
			_enemyAction = GetEnemyAction(type);
			_timeAction = GetTimeAction(type);
			SetPoints(type);
		}
		
		/// <summary>
		/// Hides both visuals without checking that a fire visual exists.
		/// </summary>
		private void HideAll()
		{
			HideGO();
			HideFire();
		}
		
		/// <summary>
		/// Safe for every type because the fire is hidden only when a fire visual was created.
		/// </summary>
		public void HideGOAndFire()
		{
			if(HasFireGameObject()){
				HideFire();
			}
			HideGO();
		}
		public void ShowGO()
		{
			_visual.SetVisible(true);
		}
		public void HideGO()
		{
			_visual.SetVisible(false);
		}
		public void ShowFire()
		{
			_fireVisual.SetVisible(true);
		}
		
		/// <summary>
		/// Any type other than vanilla fire shows its fire unconditionally, and vanilla fire only
		/// while onFire is set; either way a fire visual must exist.
		/// </summary>
		public void ShowFireIfOnFire()
		{
			if(type!=TYPE_VANILLA_FIRE || onFire)
			{
				ShowFire ();
			}
		}
		
		public void HideFire()
		{
			_fireVisual.SetVisible(false);
		}
		
		/// <summary>
		/// Run every tick for TYPE_FIRE_BOMB through TActionUpdate; it keeps the fire model 12
		/// units further along z than the body and updates the falling sound.
		/// </summary>
		private void UpdateBombFirePos()
		{
			Vector3 tempPos = GetPos();
			tempPos.z+=12f;
			_fireVisual.GetTopTransform().position=tempPos;
			
			UpdateFallingSFXPitch();
		}
		
		/// <summary>
		/// Pitch falls and volume rises with progress: at elapsedPercent 0.5 the pitch is 1 -
		/// 0.7*0.25 = 0.825 and the volume 1 + 2*0.125 = 1.25, and at 1.0 they reach 0.3 and 3.
		/// </summary>
		private void UpdateFallingSFXPitch()
		{
			if(_fallingSFXPlaying!=null){
				_fallingSFXPlaying.SetPitch(1-0.7f*elapsedPercent*elapsedPercent);
				
				_fallingSFXPlaying.SetVolume(1+2f*elapsedPercent*elapsedPercent*elapsedPercent);
			}
		}
		
		public GameObject GetGameObject()
		{
			return _visual.GetTopGameObject();
		}
		public bool HasFireGameObject()
		{
			return _fireVisual!=null;
		}
		public GameObject GetFireGameObject()
		{
			return _fireVisual.GetTopGameObject();
		}
		
		/// <summary>
		/// Returns 1.25 for the two large vanilla types and 1 for every other type.
		/// </summary>
		private float GetScaleMulti(int type){
			switch(type)
			{	
				case TYPE_VANILLA_LARGE:
				case TYPE_VANILLA_FIRE_LARGE:
					return 1.25f;
				default:
					return 1;
			}
		}
		
		/// <summary>
		/// Enlarge calls this with a large type to upgrade a small enemy. Types with no case of
		/// their own, including TYPE_VANILLA, take 0.1 points, 0.2 lose points and 1 coin;
		/// TYPE_LARGE raises points to 1 and TYPE_BIG_BOMB raises coins to 10.
		/// </summary>
		private void SetPoints(int type){
			switch(type)
			{
				case TYPE_VANILLA_LARGE:
					points = 0.3f;
					losePoints = 0.6f;
					coinPoints=2;
					break;
				case TYPE_VANILLA_FIRE:
					points = 0.2f;
					losePoints = 0.4f;
					coinPoints = 1;
					break;
				case TYPE_VANILLA_FIRE_LARGE:
					points = 0.3f;
					losePoints = 0.6f;
					coinPoints=2;
					break;
				case TYPE_LARGE_BOMB_2X:
					points=-1f;
					losePoints = 0.6f;
					coinPoints=0;
					break;
				case TYPE_FIRECORE:
				case TYPE_BOMB_ATTACH_SELF:
				case TYPE_FIRE_BOMB:
				case TYPE_RAINBOW_BOMB:
				case TYPE_FIRE_BOMB_ELEC:
					points=-1f;
					losePoints=3.5f;
					coinPoints=0;
					break;
				case TYPE_PAPERBAG :
					points=-1f;
					losePoints=0.3f;
					coinPoints=0;
					break;
				default:
					points=0.1f;
					losePoints = 0.2f;
					switch(type)
					{
						case TYPE_LARGE:
							points=1f;
							coinPoints=1;
							break;
						case TYPE_BIG_BOMB:
							coinPoints=10;
							break;
						case TYPE_CANDY:
							coinPoints=1;
							break;
						default:
							coinPoints=1;
							break;
					}
					break;
			}
		}
		
		/// <summary>
		/// Picks the strategy that handles a bubble hit; types with no case get the base
		/// BubbleInteraction. The two fire bombs share a class and differ only in the numeric
		/// arguments 5 against 15 and 0.2 against 0.4.
		/// </summary>
		private BubbleInteraction GetBubbleAction(int type)
		{
			switch(type)
			{
				case TYPE_FIRE_BOMB:
					return new BActionDieHP(this,5,_mode.GetHitFX(type),new Vector3(0,0,0),_mode.GetHitSFX(type),0.6f,0.2f);
				case TYPE_FIRE_BOMB_ELEC:
					return new BActionDieHP(this,15,_mode.GetHitFX(type),new Vector3(0,0,0),_mode.GetHitSFX(type),0.6f,0.4f);
				case TYPE_RAINBOW_BOMB:
					return new BActionCanBubbleFireJet(_fireVisual,this);
				case TYPE_VANILLA_FIRE:
					return new BActionOnFire(_fireVisual,this);
				case TYPE_FIRECORE:
					return new BActionDie(this);
				case TYPE_VANILLA:
					return new BActionCanBubble(this);
				case TYPE_PAPERBAG:
					return new BActionDieSpawnCandy(this);
				case TYPE_CUPCAKE:
				case TYPE_PIGGY:
					return new BActionDieGiveStar(this,_mode.GetHitFX(type),Vector3.zero);
				case TYPE_BOSS:
					return new BActionDieBoss(this,_mode.GetHitFX(type),new Vector3(0,0,50));
				default:
					return new BubbleInteraction(this);
			}
		}
		
		/// <summary>
		/// Vanilla and vanilla fire keep the base EnemyInteraction; firecore and the fire bombs get
		/// their own classes, and every other type ends in EActionKill, whether by its own case or
		/// the default.
		/// </summary>
		private EnemyInteraction GetEnemyAction(int type){
			switch(type)
			{
				case TYPE_FIRECORE:
					return new EActionDiePopBubble(this);
				case TYPE_FIRE_BOMB:
				case TYPE_FIRE_BOMB_ELEC:
					return new EActionKillBoth(this);
				case TYPE_PIGGY:
				case TYPE_CUPCAKE:
				case TYPE_BOSS:
					return new EActionKill(this);
				default:
					switch(type)
					{
						case TYPE_VANILLA:
						case TYPE_VANILLA_FIRE:
							return new EnemyInteraction(this);
						default:
							return new EActionKill(this);
					}
			}
		}
		
		/// <summary>
		/// Builds the per-tick time behaviour: the fire bombs get a per-tick callback, the boss a
		/// spawning action, piggy and cupcake a fixed schedule, and all others the base
		/// TimeInteraction.
		/// </summary>
		private TimeInteraction GetTimeAction(int type){
			switch(type)
			{
				case TYPE_FIRE_BOMB:
					return new TActionUpdate(this,UpdateBombFirePos);
				case TYPE_FIRE_BOMB_ELEC:
					return new TActionUpdate(this,UpdateFallingSFXPitch);
				case TYPE_PIGGY:
				case TYPE_CUPCAKE:
				{
					float[] timesWhen = new float[20];
					System.Action[] whatToDo = new System.Action[20];
					
					float blinkTime = START_BLINK;
					
					// Even slots hide and odd slots show. Times run 10.6 (hide), 10.75 (show),
					// 11.35 (hide) and so on, and the last kept entry is a show at 16.75, so the
					// enemy ends up visible.
					for(int i = 0; i<19;i++)
					{
						if(i%2==0)
						{
							blinkTime+=0.6f;
							whatToDo[i]=HideGO;
						}	
						else
						{
							blinkTime+=BLINK_INTERVAL;
							whatToDo[i]=ShowGO;
						}
						timesWhen[i]=blinkTime;
					}
					// The loop also wrote slot 18 at 17.35; it is replaced here with the portal
					// effect at 17.85, and the enemy then times out and dies at 18.35.
					timesWhen[18]=blinkTime+0.5f;
					whatToDo[18] = TimeOutPortal;
					timesWhen[19]=blinkTime+1.0f;
					whatToDo[19] = TimeOutDie;
					
					return new TActionInvoke(this,timesWhen,whatToDo);
				}
				case TYPE_BOSS:
				{
					return new TActionBossSpawnRandom(this);
				}
				default:
					return new TimeInteraction(this);
			}
		}
		
		/// <summary>
		/// The clip played while the enemy falls; types with no case use the slow test clip.
		/// </summary>
		private string GetFallingAnim(int type){
			switch(type)
			{
				case TYPE_VANILLA:
					return "enemy_test_falling";
				case TYPE_FIRECORE:
					return "anim_firecore_spin";
				case TYPE_VANILLA_FIRE:
					return "enemy_test_falling";
				case TYPE_FIRE_BOMB:
					return "bomb_rotation";
				case TYPE_FIRE_BOMB_ELEC:
					return "enemy_bomb_elec_falling";
				case TYPE_RAINBOW_BOMB:
					return "anim_rainbow_bomb_idle";
				case TYPE_PAPERBAG:
					return "paperbag_default";
				case TYPE_PIGGY:
					return "piggy_idle";
				case TYPE_CUPCAKE:
					return "cupcake_container_idle";
				case TYPE_BOSS:
					return "boss_idle";
				default:
					return "enemy_test_falling_slow";
			}
		}
		
		/// <summary>
		/// Vanilla types get a clip here that Enlarge plays; bomb and paper bag clips are played on
		/// hit or reveal, and other types get an empty name.
		/// </summary>
		private string GetFallingSecondaryAnim(int type){
			switch(type)
			{
				case TYPE_PAPERBAG:
					return "paperbag_reveal";
				case TYPE_FIRE_BOMB:
					return "bomb_hit";
				case TYPE_FIRE_BOMB_ELEC:
					return "enemy_bomb_elec_hit";
				case TYPE_RAINBOW_BOMB:
					return "enemy_bomb_test_explode";
				default:
					switch(type)
					{
						case TYPE_VANILLA:
						case TYPE_VANILLA_FIRE:
							return "enemy_test_falling_slow";
						default:
							return string.Empty;
					}
			}
		}
		
		/// <summary>
		/// The old action is disposed before it is replaced. Setting the flag marks the enemy for
		/// Clear, which rebuilds the default through this same method and clears the flag only
		/// afterwards.
		/// </summary>
		public void SetBubbleAction(BubbleInteraction bi)
		{
			_bubbleActionDirty=true;
			_bubbleAction.Dispose();
			_bubbleAction=bi;
		}
		
		public void SetEnemyAction(EnemyInteraction ei)
		{
			_enemyActionDirty=true;
			_enemyAction.Dispose();
			_enemyAction = ei;
		}
		
		/// <summary>
		/// Called for each spawn. lagTime becomes the starting elapsedTime, so a larger value
		/// starts the enemy further down its path, and s.wave is read as a number (piggy), a
		/// difficulty name (boss) or a wave key (rainbow bomb, cupcake).
		/// </summary>
		public virtual void Init(int enemySlotPos,float speed, float lagTime, Spawn s)
		{
			slotPos = enemySlotPos;
			SetFallRate(1f);
			
			_speed = speed*_speedMulti;
			
			teleported = false;
			invincible = false;

			// Lane x positions: slotPos 0 to 3 give -90, -30, 30 and 90.
			Vector3 initPos = new Vector3((slotPos*60)-90,50,SPAWN_Z);

			string waveTimeString;
			
			float waveTime = 0f;
			
			// With speed 0.1 the 366-unit path takes 3660, and a head start of 2600 gives
			// elapsedPercent 0.71, squared 0.505, which places the enemy near z 315. The type
			// multiplier is not applied here.
			if(type==TYPE_CUPCAKE){
				_speed = 0.1f;
				lagTime = 2600f;
				teleported=true;
			}
			else if(type==TYPE_PIGGY){
				_speed = 0.1f;
				lagTime = 2600f;
				// A null wave keeps 2600; any parsed value is clamped to 2600 to 3400, so "5000"
				// gives 3400 (about z 184) and "100" gives 2600.
				if(s.wave!=null)
				{
					// The invariant culture makes "2800.5" parse the same on every locale; a text
					// that does not parse keeps 2600 and logs an error.
					if(!float.TryParse(s.wave, NumberStyles.Float, CultureInfo.InvariantCulture, out waveTime))
					{
						lagTime = 2600f;
						Debug.Log("Error! game.entities.Enemy->Init() - s.wave ("+s.wave+") has to be a float for STAR position!");
					}
					else
					{
						lagTime = Mathf.Clamp(waveTime,2600f,3400f);
					}
				}
				teleported=true;
			}
			else if(type==TYPE_BOSS)
			{
				// The boss starts invincible and hidden; one second later
				// SetInvincibleAndShow(false) shows it and ends invincibility. The mode is also
				// told that the end of the level has been reached.
				_anim.Clear();
				_secAnim.Clear();
				
				SetInvincible(true);
				_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<bool>(SetInvincibleAndShow),false),1f);
				_mode.EndOfLevelReached();
				_speed = 0.1f;
				lagTime = 2400f;
				teleported=true;
				waveTimeString = s.wave;
				// Unrecognised strings and a null wave leave bossDifficulty at its current value;
				// nothing in this class resets it between spawns.
				if(waveTimeString!=null)
				{
					switch(waveTimeString)
					{
						case "EASY_1":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.EASY_1;
							break;
						}
						case "EASY_2":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.EASY_2;
							break;
						}
						case "MED_1":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.MED_1;
							break;
						}
						case "MED_2":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.MED_2;
							break;
						}
						case "HARD_1":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.HARD_1;
							break;
						}
						case "HARD_2":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.HARD_2;
							break;
						}
						case "EXT_1":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.EXT_1;
							break;
						}
						case "EXT_2":
						{
							bossDifficulty = (int)TActionBossSpawnRandom.DIFF.EXT_2;
							break;
						}
					}
				}
			}

			// The GameObject is made visible here; boss, piggy and cupcake then hide or shrink it
			// again below for their intro.
			ShowGO();
			
			// SetWayPoint measures the distance and records the start point from the transform's
			// current position, so the position has to be set first.
			SetPos(initPos);
			SetWayPoint(new Vector3(slotPos*60-90,50,TARGET_Z),lagTime);
			
			_visual.GetTopAnimation().Play(_fallingAnim);

			switch(type)
			{
				case TYPE_BOSS:
				{
					// Boss intro: the body is hidden now, with the door idling closed, while a
					// BOSS_ANIM effect moves from the spawn point to the current position over
					// 1.0. The landing sound plays at 0.3, the shake starts at 0.4, and at 1.0 the
					// intro clip and the laugh play.
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<int>(OnBossAnimTrigger),(int)ANIM.INTRO),1f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,float,Channel>(_mode.PlaySFX),_mode.evilLaughLevelSFX,0.12f),1f);
					OnBossAnimTrigger((int)ANIM.DOOR_CLOSE_IDLE);
					HideGO ();
					_mode.PlayAnimFXMove(initPos,(int)PoolManager.FXCAT.BOSS_ANIM,0,(int)GameMode.WorldOrder.FX_TOP,"boss_idle",GetCurPos(),1.0f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossLandSFX),0.3f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<float,Vector3>(_mode.ScreenShake),0.6f,new Vector3(0.5f,0,0.5f)),0.4f);
					break;
				}
				case TYPE_PIGGY:
				{
					// Piggy and cupcake start at zero scale with their clip stopped; the enter
					// clip, spawn sound and idle clip are queued at 0.5 and 1.22, and Clear
					// restores the scale afterwards.
					_visual.GetTopAnimation().Stop();
					_visual.GetTopTransform().localScale = Vector3.zero;
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<string,bool>(_visual.GetTopAnimation().Play),"piggy_enter"),0.5f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<string,bool>(_visual.GetTopAnimation().Play),"piggy_idle"),1.22f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3>(_mode.PlaySpawnerSpawnSFX),GetCurPos()),0.5f);
					_mode.PlayAnimFX(GetCurPos() + new Vector3(-160,-50,0), (int)PoolManager.FXCAT.SPAWN_HOLE,0,(int)GameMode.WorldOrder.FX_TOP,"spawn_hole_open");
					break;
				}
				case TYPE_CUPCAKE:
				{
					_visual.GetTopAnimation().Stop();
					
					_visual.GetTopTransform().localScale = Vector3.zero;
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<string,bool>(_visual.GetTopAnimation().Play),"cupcake_container_enter"),0.5f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<string,bool>(_visual.GetTopAnimation().Play),"cupcake_container_idle"),1.22f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3>(_mode.PlaySpawnerSpawnSFX),GetCurPos()),0.5f);
					_mode.PlayAnimFX(GetCurPos() + new Vector3(-160,-50,0), (int)PoolManager.FXCAT.SPAWN_HOLE,0,(int)GameMode.WorldOrder.FX_TOP,"spawn_hole_open");
					break;
				}
				case TYPE_FIRE_BOMB:
				{
					// The fire bomb always starts its rotation at time 0; the default case starts
					// at a random point in the clip so that enemies do not move in step.
					_visual.GetTopAnimation()[_fallingAnim].time = 0f;
					break;
				}
				default:
				{
					_visual.GetTopAnimation()[_fallingAnim].time = Random.Range(0f,_visual.GetTopAnimation()[_fallingAnim].length);
					break;
				}
			}
			
			// dead is cleared only after positioning, and the fire types show their fire again;
			// Clear had hidden it.
			dead=false;
			if(type==TYPE_VANILLA_FIRE)
			{
				ShowFire();
				onFire=true;
			}
			if(type==TYPE_FIRE_BOMB || type==TYPE_RAINBOW_BOMB)
			{
				ShowFire();
			}			
			
			if(type==TYPE_RAINBOW_BOMB||type==TYPE_CUPCAKE)
			{
				_wave = _mode.GetWave(s.wave);
			}
			
			// Stores the new channel so UpdateFallingSFXPitch and StopFallingSFX can act on it.
			ResumeFallingSFX();

            // Reset followed by zero-length ticks lets the interactions act on the starting
            // position before the first real Update.
            _bubbleAction.Reset();
            _bubbleAction.Update(0);

            _timeAction.Update(0);
		}
		
		public void PlayFallingAnim()
		{
			_visual.GetTopAnimation().Play(_fallingAnim);
		}
		
		/// <summary>
		/// Bombs die with effects but no sound; every type stops its falling loop.
		/// </summary>
		public void OnEat()
		{
			if(type==TYPE_FIRE_BOMB || type ==TYPE_FIRE_BOMB_ELEC || type==TYPE_RAINBOW_BOMB){
				Die(false,true);
			}
			StopFallingSFX();
		}
		
		/// <summary>
		/// Returns the instance to its constructed state for the next Init: it restores the scale,
		/// reapplies SetPoints to undo Enlarge, rebuilds any swapped interactions, hides the fire
		/// and stops sound. Each flag is reset only after its setter has set it again.
		/// </summary>
		public void Clear()
		{
			HideGO();
			_visual.GetTopTransform().localScale = _origScale;
			SetPoints(type);
			elapsedTime=0;
			elapsedPercent=0;
			if(_bubbleActionDirty)
			{
				SetBubbleAction(GetBubbleAction(type));
				_bubbleActionDirty=false;
			}
			if(_enemyActionDirty)
			{
				SetEnemyAction(GetEnemyAction(type));
				_enemyActionDirty=false;
			}
			if(type==TYPE_VANILLA_FIRE || type==TYPE_FIRE_BOMB || type==TYPE_RAINBOW_BOMB)
			{
				onFire=false;
				HideFire();
			}
			
			StopFallingSFX();
			
			_timeAction.Reset();
			
			_wave=null;
			
			invincible=false;
		}
		
		/// <summary>
		/// moveTime is the distance divided by _speed. For example, from z 500 to 134 at speed 2,
		/// moveTime is 183, and a lagTime of 91.5 starts the enemy at percent 0.5.
		/// </summary>
		protected void SetWayPoint(Vector3 wayPoint, float lagTime)
		{
			_wayPoint = wayPoint;
			moveTime = Vector3.Distance(_wayPoint,_visual.GetTopTransform().position)/_speed;
			elapsedTime = lagTime;
			elapsedPercent = elapsedTime/moveTime;
			moveStartPos = _visual.GetTopTransform().position;
		}
		
		/// <summary>
		/// Moves the enemy to another lane's start and sets its progress directly; the head start
		/// is 0 because SetElapsedPercent overwrites it right after.
		/// </summary>
		public void SetSlotPos(int lane, float percent)
		{
			slotPos=lane;
			SetPos(new Vector3((lane*60)-90,50,SPAWN_Z));
			SetWayPoint(new Vector3((lane*60)-90,50,TARGET_Z),0f);
			SetElapsedPercent(percent);
		}
		
		/// <summary>
		/// Once moveTime is zero the enemy no longer moves and its interactions are no longer
		/// ticked. On the arrival tick it snaps to the waypoint, and the interactions still get
		/// that last tick; elapsedPercent keeps its last value below 1.
		/// </summary>
		public void Update(float deltaTime)
		{
			if(moveTime>0)
			{
				elapsedTime+=deltaTime*_fallRate;
				if(elapsedTime>moveTime)
				{
					_visual.GetTopTransform().position=_wayPoint;
					_wayPoint.x = float.NaN;
					moveTime=0;
				}
				else
				{
					elapsedPercent = elapsedTime/moveTime;
					_visual.GetTopTransform().position=GetCurPos();
				}

				_bubbleAction.Update(deltaTime);
				_timeAction.Update(deltaTime);
			}
		}
		
		/// <summary>
		/// percent is a share of time, not distance: 0.5 places the enemy a quarter of the way
		/// along. moveTime must be above zero or the ratio is NaN.
		/// </summary>
		public void SetElapsedPercent(float percent)
		{
			elapsedTime = moveTime*percent;
			elapsedPercent = elapsedTime/moveTime;
			
			_visual.GetTopTransform().position=GetCurPos();
			_bubbleAction.Update(0);
			_timeAction.Update(0);
		}

		/// <summary>
		/// Squaring the percent gives an ease-in; percent 0.5 is 25% of the distance and 0.9 is
		/// 81%, so the enemy speeds up as it approaches.
		/// </summary>
		private Vector3 GetCurPos(){
			return Vector3.Lerp(moveStartPos,_wayPoint,elapsedPercent*elapsedPercent);
			
		}
		
		/// <summary>
		/// Boss only; _anim and _secAnim are null for every other type.
		/// </summary>
		public void UpdateAnims()
		{
			_anim.Update();
			_secAnim.Update();
		}
		
		/// <summary>
		/// An invincible enemy reports true without asking its bubble action; otherwise the action
		/// decides.
		/// </summary>
		public bool BubbleHit(Bubble b)
		{
			if(invincible) return true;
			return _bubbleAction.DoBubble(b);
		}

		public void EnemyHit(Enemy e)
		{
			_enemyAction.EnemyHit(e);
		}
		
		public void OnCombine()
		{
			_mode.PlayBubbleCombineSFX();
			_mode.PlayFX(GetPos(),(int)PoolManager.FXCAT.COMBINE,color,(int)GameMode.WorldOrder.FX);
		}
		
		public void OnCombineBad()
		{
			_mode.PlayFX(GetPos(),(int)PoolManager.FXCAT.COMBINEBAD,0,(int)GameMode.WorldOrder.FX);
		}
		
		/// <summary>
		/// The scale grows from the original, not the current scale, so repeated calls stay at
		/// 1.25x. The base bubble action is swapped in, which marks the enemy for Clear. Vanilla
		/// points go from 0.1/0.2/1 to 0.3/0.6/2.
		/// </summary>
		public void Enlarge()
		{
			_visual.GetTopTransform().localScale = _origScale*1.25f;
			_visual.GetTopAnimation().Play(_fallingSecondaryAnim);
			_visual.GetTopAnimation()[_fallingSecondaryAnim].time = Random.Range(0f,_visual.GetTopAnimation()[_fallingSecondaryAnim].length);
			SetBubbleAction(new BubbleInteraction(this));
			if(type==TYPE_VANILLA_FIRE)
			{
				SetPoints(TYPE_VANILLA_FIRE_LARGE);
			}
			else
			{
				SetPoints(TYPE_VANILLA_LARGE);
			}
		}
		
		/// <summary>
		/// Queued as a timed callback by Init for the boss.
		/// </summary>
		public void SetInvincibleAndShow(bool inv)
		{
			ShowGO();
			SetInvincible(inv);
		}
		public void SetInvincible(bool inv){
			invincible = inv;
		}
		public void SetFallRate(float rate)
		{
			_fallRate = rate;
		}
		public float GetFallRate()
		{
			return _fallRate;
		}
		/// <summary>
		/// Called from the piggy and cupcake schedule half a second before TimeOutDie.
		/// </summary>
		public void TimeOutPortal()
		{
			_mode.TimeOutPortal(GetPos());
		}
		
		/// <summary>
		/// Informs the mode, plays the matching exit animation, then dies without sound or default
		/// effects.
		/// </summary>
		public void TimeOutDie()
		{
			_mode.OnSpawnerTimedOut();
			if(type==TYPE_PIGGY){
				_mode.PlaySFX(_mode.buttonUpSFX);
				_mode.PlayAnimFX(GetPos() + new Vector3(-160,0,0), (int)PoolManager.FXCAT.STAR_OUT,0,(int)GameMode.WorldOrder.FX_TOP,"piggy_out");
			}
			else if(type==TYPE_CUPCAKE){
				_mode.PlaySFX(_mode.buttonUpSFX);
				_mode.PlayAnimFX(GetPos() + new Vector3(-160,0,0), (int)PoolManager.FXCAT.CUPCAKE_OUT,0,(int)GameMode.WorldOrder.FX_TOP,"cupcake_container_out");
			}
			Die(false,false);
		}
		
		
		public void Die(){
			Die (true,true);
		}
		/// <summary>
		/// dead is set first. A negative _dieFX.x skips the default effect, fire bombs also shake
		/// the screen, and the paper bag adds a reveal burst. The death sound needs both doSound
		/// and a non-null event, and the falling loop always stops.
		/// </summary>
		public void Die(bool doSound, bool doFX)
		{
			dead=true;
			if(doFX)
			{
				if(_dieFX.x>=0)
				{
					if((int)_dieFX.x==FX_SMOKE){
						PlaySmokeFX(doSound);
					}
					else
					{
						_mode.PlayFX(GetPos(),(int)_dieFX.x,(int)_dieFX.y, (int)_dieFX.z);
					}
				}
				if(type==TYPE_FIRE_BOMB || type==TYPE_FIRE_BOMB_ELEC)
				{
					_mode.ScreenShake(0.3f,new Vector3(0.75f,0.0f,0.75f));
					if(doSound)
						_mode.PlayBubbleCombineSFX();
				}
				else if(type==TYPE_PAPERBAG)
				{
					_mode.PlayParticleFX(GetPos() + new Vector3(0,0,10f),(int)PoolManager.FXCAT.GHOST_REVEAL);
				}
			}
			if(_dieSFX != null)
			{
				if(doSound)
					_mode.PlaySFX(_dieSFX);
			}
			StopFallingSFX();
		}
		/// <summary>
		/// Overwrites the stored channel with the new one; the stored channel is what later pitch
		/// updates and stops act on.
		/// </summary>
		public void ResumeFallingSFX()
		{
			if(_fallingSFX != null)
			{
				_fallingSFXPlaying = _mode.PlaySFX(_fallingSFX);
			}
		}
		public void StopLoopingSFX()
		{

			StopFallingSFX();
		}
		/// <summary>
		/// Clearing the field makes repeated calls harmless.
		/// </summary>
		private void StopFallingSFX()
		{
			if(_fallingSFXPlaying !=null)
			{
				_mode.StopSFX(_fallingSFXPlaying);
				_fallingSFXPlaying = null;
			}
		}
		
		public bool IsDead()
		{
			return dead;
		}
		
		public void DisableBubbleDieFX()
		{
			_bubbleAction.DisableBubbleDieFX();
		}
		
		public void ClearBubble()
		{
			_bubbleAction.ClearBubble();
		}
		
		/// <summary>
		/// The new enemy takes this one's colour, lane and elapsedTime, so it carries on from the
		/// same point; a short slowdown and the combine sound follow.
		/// </summary>
		public void SpawnEnemy(int type)
		{
			Spawn s = Spawn.empty;
			s.type = type;
			_mode.SpawnEnemy(color, slotPos, elapsedTime, s);
			_mode.DoTimeDilation(0.5f, 0.6f);
			_mode.PlayBubbleCombineSFX();
		}
		
		/// <summary>
		/// Places the new enemy by progress percent instead of time, with an optional tick sound.
		/// </summary>
		public void SpawnEnemy(int type, int theColor, int theSlotPos, float theElapsedPercent, bool playSound)
		{
			Spawn s = Spawn.empty;
			s.type = type;
			_mode.SpawnEnemyPercent(theColor, theSlotPos, theElapsedPercent, s);
			if(playSound)
				_mode.PlayBombTickSFX(Vector3.zero,0);
		}
		
		public void ClearFire()
		{
			onFire = false;
			HideFire();
			PlaySmokeFX(true);
			_mode.PlayFireDieSFX();
		}
		
		/// <summary>
		/// Smoke is placed 20 units forward in z, and a combine flash with variant 2 is placed 10
		/// units higher in y.
		/// </summary>
		private void PlaySmokeFX(bool doSound)
		{
			Vector3 tempPos = GetPos();
			tempPos.z+=20f;
			_mode.PlaySmokeFX(tempPos);
			tempPos.y+=10f;
			_mode.PlayFX(tempPos,(int)PoolManager.FXCAT.COMBINE,2,(int)GameMode.WorldOrder.FX);
			if(doSound)
				_mode.PlayBubbleCombineSFX();
		}
		
		private void BombCountDownExplode(){
			_visual.GetTopAnimation().Play(_fallingSecondaryAnim);
			_mode.PlayBombCountDownSFX(GetPos());
		}
		
		/// <summary>
		/// The pitch offset falls as the enemy nears the end: at progress 0.5 it is (0.5-1)*0.06 =
		/// -0.03, and at 1.0 it is 0.
		/// </summary>
		private void BombTick()
		{
			float explodePercent = elapsedTime/moveTime;
			_mode.PlayBombTickSFX(GetPos(),(explodePercent-1)*0.06f);
		}
		
		/// <summary>
		/// The falling loop is silenced while the enemy sits in a bubble, and OnLeaveBubble starts
		/// it again.
		/// </summary>
		public void OnEnterBubble()
		{
			_mode.PlayBubbledSFX(GetPos());
			StopFallingSFX();
		}
		
		public void OnLeaveBubble()
		{
			ResumeFallingSFX();
		}
		
		/// <summary>
		/// The reaction when a piggy, cupcake or boss is bubbled to death; other types do nothing.
		/// Delays are in the mode's timed-action units.
		/// </summary>
		public void OnSpawnerBubbledToDeath()
		{
			Vector3 tempPos = GetPos();
			switch(type){
				case TYPE_PIGGY:
					OnSpawnerHit();
					_mode.PlaySFX(_mode.pigExplodeSFX);
					tempPos.x+=Random.Range(-3f,3f);
					tempPos.z+=50f;
					_mode.PlayAnimFX(tempPos, (int)PoolManager.FXCAT.COIN_BOUNCE,0,(int)GameMode.WorldOrder.FX_TOP,"coin_bounce");
					tempPos.z+=15;
					tempPos.y-=20;
					_mode.PlayDelayedFX(tempPos,(int)PoolManager.FXCAT.COMBINE,3,(int)GameMode.WorldOrder.FX,0.5f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<float,Vector3>(_mode.ScreenShake),0.3f,new Vector3(0.75f,0.0f,0.75f)),0.5f);
					_mode.PlayAnimFXForceTime(GetPos() + new Vector3(0,0,25), (int)PoolManager.FXCAT.PIG_EXPLODE_ANIM,0,(int)GameMode.WorldOrder.FX_TOP,"piggy_explode",0.7f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3,int>(_mode.PlayParticleFX),GetPos() + new Vector3(0,0,25),(int)PoolManager.FXCAT.PIG_EXPLODE),0.6f);
					break;
				// The cupcake clears the board, spawns its stored wave, then runs a cutscene timed
				// against a 4.5-long freeze from DoTimeDilation; the star state is set to 2 at 5.
				case TYPE_CUPCAKE:
					_mode.KillActiveEnemiesGiveScore(1f);
					_mode.KillBubbles();
					_mode.SpawnWave(_wave);
					tempPos.x+=Random.Range(-3f,3f);
					tempPos.z+=50f;
					_mode.PlayAnimFX(tempPos, (int)PoolManager.FXCAT.COIN_BOUNCE,0,(int)GameMode.WorldOrder.FX_TOP,"coin_bounce");
					tempPos.z+=15;
					tempPos.y-=20;
					_mode.PlayDelayedFX(tempPos,(int)PoolManager.FXCAT.COMBINE,3,(int)GameMode.WorldOrder.FX,0.5f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3>(_mode.PlaySpawnerHitSFX),tempPos),0.5f);
					_mode.PlayParticleFX(GetPos(), (int)PoolManager.FXCAT.RAINBOW_BURST);
					//cup cake flip
					tempPos = GetPos();
					tempPos.y+=200;
					// The spinning cupcake moves 200 units above the enemy to (0, same y, 260)
					// over 1.25; the open effect later uses x -160, z 260 and that height less 70.
					_mode.PlayAnimFXMove(tempPos, (int)PoolManager.FXCAT.CUPCAKE_SPIN,0,(int)GameMode.WorldOrder.FX_TOP,"cupcake_container_spin",new Vector3(0,tempPos.y,260),1.25f);
					tempPos.x = -160;
					tempPos.z=260;
					tempPos.y-=70;
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new Action<Vector3,int,int,int,string,float>(_mode.PlayDelayedFXShow),tempPos,(int)PoolManager.FXCAT.CUPCAKE_OPEN,0,(int)GameMode.WorldOrder.FX_TOP,"cupcake_container_open",0.23f),1.24f);
					_mode.PlaySFX(_mode.spawnerOpenSFX);
					// Eight shoot sounds at 1.58, 2.08 and on to 5.08.
					for(int i = 0;i<8;i++){
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.spawnerShootSFX),(1.58f+0.5f*i));
					}
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.spawnerCloseSFX),4.48f);
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<float,Vector3>(_mode.ScreenShake),4.5f,new Vector3(0.5f,0,0.5f)),1.48f);
					//mac spawn
					tempPos.y+=110;
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new Action<Vector3,int,int,int,string>(_mode.PlayAnimFX),tempPos, (int)PoolManager.FXCAT.MAC_SPAWN,0,(int)GameMode.WorldOrder.FX_TOP,"mac_spawn"),1.7f);
					
					_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<int>(_mode.SetStarState),2),5f);
					_mode.DoTimeDilation(0.00f, 4.5f);
					_mode.SetAnimPlaying(4.5f);
					_mode.ScreenShake(0.3f,new Vector3(0.75f,0.0f,0.75f));
					break;
				// The boss kills all active enemies with score, sets the star state to 3 and
				// becomes invincible so that further bubbles are ignored.
				case TYPE_BOSS:
					_mode.KillActiveEnemiesGiveScore(1f);
					_mode.SetStarState(3);
					SetInvincible(true);
					//boss death
					_mode.BossDefeatedAtEndOfLevel();
					// Final boss: dizzy now, anger at 3.5, final anim at 4.5, explosion at 5,
					// death clip at 5.05, crash at 8.30, hide at 8.55 and Die at 9.05, all within
					// the 10.5 animation window.
					if(_mode.OnLastBossLevel())
					{
						OnBossAnimTrigger((int)ANIM.DIZZY);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<int>(OnBossAnimTrigger),(int)ANIM.ANGER),3.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossNoSFX),3.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(DoBossFinalAnim),4.5f);
						_mode.PlayParticleStopFXForceTime(GetPos() + new Vector3(0,0,20),(int)PoolManager.FXCAT.BOSS_SHIP_SPARKS,0,(int)GameMode.WorldOrder.FX,3.5f,1.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new Action<Vector3,int,int,int,string,float>(_mode.PlayAnimFXForceTime),GetPos() + new Vector3(-160,0,52), (int)PoolManager.FXCAT.BOSS_DIZZY_STARS,0,(int)GameMode.WorldOrder.FX_TOP,"boss_star_headspin",2.4f),1f);
						
						// Nine small explosions every 0.4 from 0 to 3.2, the same in both
						// branches.
						for(int i = 0;i<9;i++){
							_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossExplodeSmallSFX),(0.4f*i));
						}
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<sfx.lookup.SFXEvent>(PlaySFX),_mode.bombDieSFX),5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3,int>(_mode.PlayParticleFX),GetPos()+new Vector3(0,50,0),(int)PoolManager.FXCAT.EXPLODE),5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<float,Vector3>(_mode.ScreenShake),0.3f,new Vector3(0.75f,0.0f,0.75f)),5f);
						
						
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<int>(OnBossAnimTrigger),(int)ANIM.DEATH),5.05f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<sfx.lookup.SFXEvent>(PlaySFX),_mode.bossHelpMeSFX),6.05f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<sfx.lookup.SFXEvent>(PlaySFX),_mode.bombDieSFX),8.30f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<sfx.lookup.SFXEvent>(PlaySFX),_mode.bossCrashSFX),8.30f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<float,Vector3>(_mode.ScreenShake),0.3f,new Vector3(0.75f,0.0f,0.75f)),8.30f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3,int>(_mode.PlayParticleFX),GetPos()+new Vector3(0,50,0),(int)PoolManager.FXCAT.EXPLODE),8.30f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(TempBossFinalMove),8.55f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(Die),9.05f);
						_mode.ScreenShake(0.3f,new Vector3(0.75f,0.0f,0.75f));
						
						
						_mode.SetAnimPlaying(10.5f);
					}
					else{
						OnBossAnimTrigger((int)ANIM.DIZZY);
						
						_mode.PlayParticleStopFXForceTime(GetPos() + new Vector3(0,0,20),(int)PoolManager.FXCAT.BOSS_SHIP_SPARKS,0,(int)GameMode.WorldOrder.FX,3.5f,1.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new Action<Vector3,int,int,int,string,float>(_mode.PlayAnimFXForceTime),GetPos() + new Vector3(-160,0,52), (int)PoolManager.FXCAT.BOSS_DIZZY_STARS,0,(int)GameMode.WorldOrder.FX_TOP,"boss_star_headspin",2.4f),1f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<int>(OnBossAnimTrigger),(int)ANIM.ANGER),3.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(DoBossDieAngerFlyAnim),4.5f);
						_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossNoSFX),3.5f);
						
						
						
						for(int i = 0;i<9;i++){
							_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossExplodeSmallSFX),(0.4f*i));
						}
						_mode.ScreenShake(0.3f,new Vector3(0.75f,0.0f,0.75f));
						
						_mode.SetAnimPlaying(3.5f);
					}
					break;
			}
		}
		/// <summary>
		/// The boss effect flies from here to depth 580 over 1.0 while the entity itself dies with
		/// sound and effects.
		/// </summary>
		private void DoBossDieAngerFlyAnim()
		{
			_mode.PlayAnimFXMove(GetPos(), (int)PoolManager.FXCAT.BOSS_ANIM,0,(int)GameMode.WorldOrder.FX_TOP,"boss_anger", new Vector3(GetPos().x,GetPos().y,580),1.0f);
			_mode.PlaySFX(_mode.bossTakeOffSFX);
			Die();
		}
		/// <summary>
		/// The effect plays a 20-unit move in z over 0.5 while the entity jumps to the end position
		/// and stays hidden until the effect finishes. SetWayPoint re-bases moveStartPos there with
		/// (1,1,1) as the target and elapsedTime 0.
		/// </summary>
		private void DoBossFinalAnim()
		{
			_mode.PlayAnimFXMove(GetPos(), (int)PoolManager.FXCAT.BOSS_ANIM,0,(int)GameMode.WorldOrder.FX_TOP,"boss_anger", GetPos() + new Vector3(0,0,20),0.5f);
			SetPos(GetPos() + new Vector3(0,0,20));
			SetWayPoint(Vector3.one,0);
			HideGO();
			_mode.GetUpdateMgr().AddTimedAction(new TimedAction(ShowGO),0.5f);
		}
		
		/// <summary>
		/// Plays the holder death animation and hides the body; Die follows 0.5 later.
		/// </summary>
		private void TempBossFinalMove()
		{
			_mode.PlayAnimFX(GetPos() + new Vector3(-160,0,0), (int)PoolManager.FXCAT.BOSS_DEATH,0,(int)GameMode.WorldOrder.FX_TOP,"boss_holder_death");
			HideGO();
		}
		/// <summary>
		/// Shared coin feedback: a coin bounce with a small random x jitter, a combine flash and
		/// hit sound after 0.5, and one coin added.
		/// </summary>
		public void OnSpawnerHit()
		{
			Vector3 tempPos = GetPos();
			tempPos.x+=Random.Range(-3f,3f);
			tempPos.z+=50f;
			_mode.PlayAnimFX(tempPos, (int)PoolManager.FXCAT.COIN_BOUNCE,0,(int)GameMode.WorldOrder.FX_TOP,"coin_bounce");
			tempPos.z+=15;
			tempPos.y-=20;
			_mode.PlayDelayedFX(tempPos,(int)PoolManager.FXCAT.COMBINE,3,(int)GameMode.WorldOrder.FX,0.5f);
			_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Action<Vector3>(_mode.PlaySpawnerHitSFX),tempPos),0.5f);
			_mode.PlaySFX(_mode.bossHitSFX);
			_mode.AddCoins(1);
		}
		
		public void OnBossHit()
		{
			_mode.PlaySFX(_mode.bossHitSFX);
			_mode.GetUpdateMgr().AddTimedAction(new TimedAction(new System.Func<sfx.lookup.SFXEvent,Channel>(_mode.PlaySFX),_mode.bossGruntSFX),0.2f);
			OnBossAnimTrigger((int)ANIM.HIT);
		}
		/// <summary>
		/// Body states loop a base clip and, where a one-shot follows, play it on top with its
		/// length; HIT first stops a running boss_hit so a new hit restarts it. Unknown values only
		/// log.
		/// </summary>
		public void OnBossAnimTrigger(int anim){
			switch((ANIM)anim)
			{
				case ANIM.IDLE:
				{
					_anim.PlayLoop("boss_idle",BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.HIT:
				{
					_visual.GetTopAnimation().Stop("boss_hit");
					_anim.PlayOnce("boss_hit",0.5f,BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.INTRO:
				{
					_anim.PlayLoop("boss_idle",BOSS_ANIM_PRIORITY);
					_anim.PlayOnce("boss_intro",1.5f,BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.ANGER:
				{
					_anim.PlayLoop("boss_anger",BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.DIZZY:
				{
					_anim.PlayLoop("boss_headspin",BOSS_ANIM_PRIORITY);
					_anim.PlayOnce("boss_hit_final",1.0f,BOSS_ANIM_PRIORITY);
					break;	
				}
				case ANIM.DEATH:
				{
					_anim.PlayLoop("boss_death",BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.DOOR_OPEN:
				{
					_secAnim.PlayLoop("boss_door_idle_open",BOSS_ANIM_PRIORITY);
					_secAnim.PlayOnce("boss_door_open",0.5f,BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.DOOR_CLOSE:
				{
					_secAnim.PlayLoop("boss_door_idle_close",BOSS_ANIM_PRIORITY);
					_secAnim.PlayOnce("boss_door_close",0.5f,BOSS_ANIM_PRIORITY);
					break;
				}
				case ANIM.DOOR_CLOSE_IDLE:
				{
					_secAnim.PlayLoop("boss_door_idle_close",BOSS_ANIM_PRIORITY);
					break;
				}
				default:
				{
					Debug.Log("Error! Enemy->OnAnimTrigger() - cannot recognize anim ("+anim+").");
					break;
				}
			}
		}
		/// <summary>
		/// The gate effect appears after 0.5, 10 units nearer in z and offset in x.
		/// </summary>
		public void PlaySpawnEffect()
		{
			Vector3 tempPos = GetPos();
			tempPos.z-=10;
			tempPos.x-=160;
			_mode.PlayDelayedFX(tempPos, (int)PoolManager.FXCAT.BOSS_GATE_OPEN,0,(int)GameMode.WorldOrder.FX,0.5f);
		}
		
		/// <summary>
		/// fx uses the same packing as _dieFX: x is the category and y and z are the next two
		/// PlayFX arguments, placed at the enemy plus offset.
		/// </summary>
		public void PlayFX(Vector3 fx, Vector3 offset)
		{
				_mode.PlayFX(GetPos() + offset,(int)fx.x,(int)fx.y, (int)fx.z);
		}
		
		public void PlaySFX(sfx.lookup.SFXEvent sfx){
			_mode.PlaySFX(sfx);
		}
		/// <summary>
		/// Paired with OnPostBubbleHit: fire bombs silence their loop and play the hit clip from
		/// the start, and the plain fire bomb also hides its fire; the post call brings both back.
		/// </summary>
		public void OnBubbleHit()
		{
			switch(type)
			{
				case TYPE_FIRE_BOMB:
					StopLoopingSFX();
					HideFire();
					_mode.PlayFX(GetPos() + new Vector3(0,0,45),(int)PoolManager.FXCAT.COMBINEBAD,0,(int)GameMode.WorldOrder.FX);
					_visual.GetTopAnimation().Play(_fallingSecondaryAnim);
					_visual.GetTopAnimation()[_fallingSecondaryAnim].time = 0;
					break;
				case TYPE_FIRE_BOMB_ELEC:
					StopLoopingSFX();
					_visual.GetTopAnimation().Play(_fallingSecondaryAnim);
					_visual.GetTopAnimation()[_fallingSecondaryAnim].time = 0;
					break;
			}
		}
		
		public void OnPostBubbleHit()
		{
			switch(type)
			{
				case TYPE_FIRE_BOMB:
					ResumeFallingSFX();
					ShowFire();
					break;
				case TYPE_FIRE_BOMB_ELEC:
					ResumeFallingSFX();
					break;
			}
		}
		
		public string GetAnimName()
		{
			return _fallingAnim;
		}
		
		/// <summary>
		/// The current time of the falling clip, read together with GetAnimName so callers can copy
		/// this enemy's animation state.
		/// </summary>
		public float GetAnimPlaybackTime()
		{
			return _visual.GetTopAnimation()[_fallingAnim].time;
		}
		
		public Vector3 GetScale()
		{
			return _visual.GetTopTransform().localScale;	
		}
	}
}
