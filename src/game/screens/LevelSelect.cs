/*
 * Runs the level-select screen: one planet per world that the player flicks, drags or steps
 * through with arrow buttons, with a ring of level and bonus slots around it. The constructor
 * builds every slot, dot and planet once. DoShow, ShowPlanet and ShowLevelSlots then refresh them
 * for the current 1-based _world. Show picks one of three paths: a scheduled sequence of unlock
 * and boss animations after a level, a plain fade-in, or the first-time intro. Touch input is
 * ignored while _animPlaying or _planetAnimPlaying is set. Planet animations run in their own
 * timed-action category, so a drag can stop them apart from the screen's main sequence.
 */
using System;
using UnityEngine;
using gui.fx;
using update;
using sfx.playback;
using sfx.lookup;
using game.data.lookup;

namespace game.screens
{
	public class LevelSelect : GameScreen
	{
		/// <summary>
		/// Slots whose position index is at or above this value go on the lower half of the arc in
		/// GetSlotPos; below it they go on the upper half.
		/// </summary>
		const int NUM_COLS = 5;
		/// <summary>
		/// Best-star thresholds that SetSlotData tests against.
		/// </summary>
		public const int STAR_3 = 3;
		public const int STAR_2 = 2;
		
		/// <summary>
		/// Visual indices on a slot button that SetSlotData hides according to the stars earned.
		/// </summary>
		const int VIS_STAR_1 = 6;
		const int VIS_STAR_2 = 7;
		const int VIS_STAR_3 = 8;
		
		static Vector3 SLOT_SIZE = new Vector3( 70, 1, 70 );
		/// <summary>
		/// Centre of the slot arc. Also gives the planets' z position and the base of the
		/// world-unlock particle position.
		/// </summary>
		static Vector3 SLOT_POS = new Vector3( 160, 0, 240 );
		
		/// <summary>
		/// 1-based world number. Arrays are indexed with _world - 1.
		/// </summary>
		int _world;
		
		gui.Button _navLeft;
		gui.Button _navRight;
		/// <summary>
		/// The first WorldManager.NUM_LEVELS entries are regular level slots and the rest are bonus
		/// slots. UpdateClickedSlotData and OnLevelSlotClick rely on this order.
		/// </summary>
		gui.Button[] _slots = new gui.Button[10];
		/// <summary>
		/// One planet per world, created once in the constructor and shown one at a time.
		/// </summary>
		gui.Draggable[] _planets;
		gui.Switch[] _dots = new gui.Switch[WorldManager.NUM_WORLDS];
		/// <summary>
		/// The planet currently on screen; always one of _planets or null.
		/// </summary>
		gui.Draggable _planet;
		gui.Switch _soundSwitch;
		gui.Switch _musicSwitch;
		
		/// <summary>
		/// Set while a Show sequence runs; DoTouch drops all input until OnAnimFinished clears it.
		/// </summary>
		bool _animPlaying = false;
		/// <summary>
		/// Set for 0.1s after each planet swap in AnimDoShow, so a new touch cannot start mid-swap.
		/// </summary>
		bool _planetAnimPlaying = false;
		/// <summary>
		/// Timed-action category for planet hides, jiggles and their sounds. It is stopped
		/// separately from _sequenceCategory, so stopping one does not cancel the other.
		/// </summary>
		int _planetAnimSequence = UpdateManager.GetUniqueCat();
		VisualFX _levelIndicator;
		
		/// <summary>
		/// True when _world - 1 &lt;= NumWorldsCompleted(); e.g. with 2 worlds completed, worlds 1
		/// to 3 count as unlocked.
		/// </summary>
		bool _worldUnlocked;
		/// <summary>
		/// Time of the last planet swap; OnPlanetMove snaps back any drag released within 0.5s of
		/// it.
		/// </summary>
		float lastPlanetChangeTime;
		
		/// <summary>
		/// Builds all entities once and registers the arrow and sound/music callbacks. Later calls
		/// only show, hide, relabel and re-state these entities.
		/// </summary>
		public LevelSelect(GameMode mode) : base( mode )
		{
			_inter = _mode.GetGUIManager().GetInterface( "models/gui/interface/levelselect" );
			_inter.AddCallBack( InterfaceLevelSelect.ACTION_LEFT_CLICK, OnNavLeftClick );
			_inter.AddCallBack( InterfaceLevelSelect.ACTION_RIGHT_CLICK, OnNavRightClick );
			_inter.AddCallBack( InterfaceLevelSelect.ACTION_SOUND, OnSoundClicked );
			_inter.AddCallBack( InterfaceLevelSelect.ACTION_MUSIC, OnMusicClicked );
			
			for (int i = 0; i < _slots.Length; i++) 
			{
				if (i < WorldManager.NUM_LEVELS)
				{
					// Slots at indices 4 and 7 use the boss slot asset; the other regular slots
					// use the plain one.
					if (i == 4 || i == 7)
					{
						_slots[i] = (gui.Button)_mode.GetGUIManager().GetEntity( "models/gui/interface/levelselect/levelslotboss.btn" );
					}
					else
					{
						_slots[i] = (gui.Button)_mode.GetGUIManager().GetEntity( "models/gui/interface/levelselect/levelslot.btn" );
					}
					// Initial 1-based label; ShowLevelSlots relabels it per world.
					_slots[i].SetValue( (i+1).ToString() );
				}
				else
				{
					_slots[i] = (gui.Button)_mode.GetGUIManager().GetEntity( "models/gui/interface/levelselect/levelslotbonus.btn" );
					// The first bonus slot (i = NUM_LEVELS) starts as "B1", the next as "B2".
					_slots[i].SetValue( "B" + (i + 1 - WorldManager.NUM_LEVELS).ToString() );
				}
				
				// Passes the index within the slot's own group plus the bonus flag, so bonus slots
				// use their own arc positions.
				_slots[i].SetPos( GetAdjustedSlotPos( i < WorldManager.NUM_LEVELS ? i : i - WorldManager.NUM_LEVELS, i >= WorldManager.NUM_LEVELS ) );
				_slots[i].SetSize( SLOT_SIZE );
				_slots[i].TriggerSetDataComplete();
				// The slot's array index is the argument OnLevelSlotClick receives.
				_slots[i].SetOnAction( (int)gui.Button.ACTION.CLICK, new Action<int>( OnLevelSlotClick ), i );
				_slots[i].clickSFX = _mode.buttonUpNiceSFX;
				
				AddAnimsToGO( _slots[i].GetGameObject(), 1.0f, 1.0f );
				AddActionsToSlot( _slots[i], i );
			}
			
			for (int i = 0; i < _dots.Length; i++) 
			{
				_dots[i] = (gui.Switch)_mode.GetGUIManager().GetEntity( "models/gui/interface/levelselect/dotSwitch.switch" );
				// Dots sit 14 units apart at z = 30; e.g. i = 0 is at x = 139 and i = 2 at x =
				// 167.
				_dots[i].SetPos( new Vector3( 160 + ((i-2) * 14 + 7), 0, 30 ) );
				_dots[i].SetSize( new Vector3( 8, 1, 8 ) );
				_dots[i].TriggerSetDataComplete();
			}
			
			_navLeft = (gui.Button)_inter.GetChild( InterfaceLevelSelect.ENTITY_LEFT );
			_navRight = (gui.Button)_inter.GetChild( InterfaceLevelSelect.ENTITY_RIGHT );
			// Widens the arrows' touch area beyond their drawn size.
			_navLeft.SetHitBuffer( new Vector3( 15, 0, 35 ) );
			_navRight.SetHitBuffer( new Vector3( 15, 0, 35 ) );
			
			AddAnimsToButton( _inter, InterfaceLevelSelect.ENTITY_LEFT );
			AddAnimsToButton( _inter, InterfaceLevelSelect.ENTITY_RIGHT );
			
			AddActionsToButton( _navLeft );
			AddActionsToButton( _navRight );
			_navLeft.downSFX = _mode.buttonDownArrowSFX;
			_navLeft.clickSFX = _mode.buttonUpArrowSFX;
			_navRight.downSFX = _mode.buttonDownArrowSFX;
			_navRight.clickSFX = _mode.buttonUpArrowSFX;
			
			_soundSwitch = (gui.Switch)_inter.GetChild( InterfaceLevelSelect.ENTITY_SOUND );
			_musicSwitch = (gui.Switch)_inter.GetChild( InterfaceLevelSelect.ENTITY_MUSIC );
			
			// Pooled effect, returned to the pool in Dispose.
			_levelIndicator = _mode.poolMgr.GetFX( (int)PoolManager.FXCAT.LEVEL_INDICATOR, 0 );
			
			_planets = new gui.Draggable[WorldManager.NUM_WORLDS];
			
			for (int i = 0; i < _planets.Length; i++) 
			{
				
				_planets[i] = CreatePlanet( i );
				_planets[i].SetHitBuffer( new Vector3( 50, 0, 0 ) );
				// Kept hidden until ShowPlanet or AnimDoShow selects the planet.
				_planets[i].Hide();
			}
		}

		/// <summary>
		/// Enter, leave and cancel each re-apply the slot's saved star data through
		/// UpdateClickedSlotData, so the medal visuals are set again after the button's state
		/// changes.
		/// </summary>
		protected void AddActionsToSlot( gui.Button b, int index )
		{
			b.SetOnAction( (int)gui.Button.ACTION.ENTER, new Action<gui.Button, int>( OnSlotEnter ), b, index );
			b.SetOnAction( (int)gui.Button.ACTION.LEAVE, new Action<gui.Button, int>( OnSlotLeave ), b, index );
			b.SetOnAction( (int)gui.Button.ACTION.CANCEL, new Action<gui.Button, int>( OnSlotCancel ), b, index );
		}
		
		protected void OnSlotEnter( gui.Button b, int index )
		{
			UpdateClickedSlotData( index );
			OnButtonEnter( b );
		}
		
		protected void OnSlotLeave( gui.Button b, int index )
		{
			UpdateClickedSlotData( index );
			OnButtonLeave( b );
		}
		
		protected void OnSlotCancel( gui.Button b, int index )
		{
			UpdateClickedSlotData( index );
		}
		
		/// <summary>
		/// Maps a group index to one of the ten arc positions. Regular indices 0–4 keep their
		/// value. Regular indices from 5 up shift by one, so position 5 is skipped. Bonus index 0
		/// goes to position 5 and any other bonus index to 9. E.g. regular 5 maps to position 6,
		/// and bonus 1 to position 9.
		/// </summary>
		Vector3 GetAdjustedSlotPos( int index, bool bonus )
		{
			int newIndex = index;
			
			
			if (index >= NUM_COLS)
			{
				newIndex++;
			}
			if (bonus)
			{
				newIndex = newIndex == 0 ? 5 : 9;
			}
			return GetSlotPos( newIndex );
		}
		
		/// <summary>
		/// Places positions on a circle of radius 150 around SLOT_POS. Positions 0–4 get final
		/// angles 140, 115, 90, 65 and 40 degrees; positions 5–9 get 220, 245, 270, 295 and 320.
		/// E.g. position 0 gives SLOT_POS + (-115, 0, 96), which is about (45, 0, 336).
		/// </summary>
		Vector3 GetSlotPos( int index )
		{
			float angle = index * -25f - 40;
			if (index >= NUM_COLS)
			{
				angle = (index - NUM_COLS) * 25f + 40;
				return SLOT_POS + GetCircularPos( 180 + angle, 150);
			}
			return SLOT_POS + GetCircularPos( 180 + angle, 150 );
		}
		
		Vector3 GetCircularPos( float angle, float size )
		{
			// Converts degrees to radians; the result goes into x = cos and z = sin, with y left
			// at 0.
			float a = 0.017453292f * angle;
			return new Vector3( size * Mathf.Cos( a ), 0, size * Mathf.Sin( a ) );
		}
		
		/// <summary>
		/// Returns the indicator to the pool, removes the interface and disposes every slot, dot
		/// and planet. It then stops planet timed actions before the base class cleans up. The
		/// fields are nulled, so no other member of this screen can be used afterwards.
		/// </summary>
		public override void Dispose ()
		{
			_mode.poolMgr.PutFX( _levelIndicator );
			_levelIndicator.Hide();
			_levelIndicator = null;
			
			_mode.GetGUIManager().RemoveInterface( "models/gui/interface/levelselect" );
			_navLeft = null;
			_navRight = null;
			for (int i = 0; i < _slots.Length; i++) 
			{
				_slots[i].Dispose();
			}
			_slots = null;
			for (int i = 0; i < _dots.Length; i++) 
			{
				_dots[i].Dispose();
			}
			_dots = null;
			for (int i = 0; i < _planets.Length; i++) 
			{
				_planets[i].Dispose();
			}
			_planets = null;
			_planet = null;
			_mode.GetUpdateMgr().StopTimedActions( _planetAnimSequence );
			base.Dispose ();
		}

		/// <summary>
		/// Releases assets of the interface and of every slot, dot and planet through the given
		/// manager.
		/// </summary>
		public void UnloadAssets( gui.Manager mgr )
		{
			_inter.UnloadAssets( mgr );
			for (int i = 0; i < _slots.Length; i++) 
			{
				_slots[i].UnloadAssets( mgr );
			}
			for (int i = 0; i < _dots.Length; i++) 
			{
				_dots[i].UnloadAssets( mgr );
			}
			for (int i = 0; i < _planets.Length; i++) 
			{
				_planets[i].UnloadAssets( mgr );
			}
		}
		
		/// <summary>
		/// A level of -1 means no level was just played, so Show takes the plain fade-in path or
		/// the first-time intro.
		/// </summary>
		public void Show( int world )
		{
			Show( world, -1, false, false );
		}
		
		/// <summary>
		/// level is 1-based and bonus says whether it was a bonus level. doUnlock permits the
		/// next-level or bonus-slot unlock animation. Any level &gt;= 1 makes DoShow skip the slot
		/// pop-in, because this method schedules its own animations.
		/// </summary>
		public void Show( int world, int level, bool bonus, bool doUnlock )
		{
			DoShow( world, level >= 1 );
			UpdateNavDots();
			if (_mode.user.HasPlayedLevelOne())
			{
				//then we're coming back from a level, so do transition animations and sounds and crap
				if (level >= 1)
				{
					// The transition circle opens from the slot of the level just played, raised
					// to y = 700.
					Vector3 pos = GetAdjustedSlotPos( level - 1, bonus );
					pos.y = 700;
					_mode.DoLevelTransitionOut( _mode.levelTransCircle, pos );
					// Converts the 1-based level to a _slots index; bonus levels follow the
					// regular slots.
					int index = level - 1;
					if (bonus)
					{
						index += WorldManager.NUM_LEVELS;
					}
					_slots[index].SetState( "pressed" );
					UpdateClickedSlotData( index );
					string clip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_SLOT_COLLECT );
					_slots[index].PlayAnim( clip );
					float time = 1.0f;
					float starSparkleTime = 0;
					// time is the running schedule in seconds; the finished slot sparkles at 1.0.
					AddTA( new TimedAction( new Action<int>( SparkleFinishedLevel ), index ), time );
					
					if (!bonus)
					{
						if (doUnlock)
						{
							// An unlock happens only when the level just played is the newest
							// completed one. E.g. 3 completed and level 3 played unlocks slot
							// index 3 (level 4); replaying level 2 unlocks nothing.
							int numLevels = _mode.user.NumLevelsCompleted( _world, false );
							
							if (level == numLevels)
							{
								// Finishing the last regular level opens the first two bonus
								// slots, with relative positions 0 and 1, at 1.0s and 1.3s.
								if (level == WorldManager.NUM_LEVELS)
								{
									//special unlocking for boss level, unlock world then level
									_slots[index+1].SetState( "locked" );
									_slots[index+2].SetState( "locked" );
									AddTA( new TimedAction( new Action<int, int, bool>( UnlockLevel ), index+1 - WorldManager.NUM_LEVELS, index+1, true ), time );
									AddTA( new TimedAction( new Action<int, int, bool>( UnlockLevel ), index+2 - WorldManager.NUM_LEVELS, index+2, true ), time + 0.3f );
									time += 0.9f;
									
									// _world is still the world just finished here. The last world
									// plays the boss death; any other world runs the
									// move-to-next-world sequence.
									if (_world == WorldManager.NUM_WORLDS) //last planet
									{
										time += 1;
										AddTA( new TimedAction( BossDeathAnim ), time );
										time += 2f;
									}
									else
									{
										// Traced from time 1.9: boss leaves at 2.9 and the planet
										// slides right at 4.4. The boss flies in at 4.9, laughs at
										// 5.9, and the next world's lock explodes at 7.5. Slots
										// show at 8.75 and arrows at 9.05.
										HideNavButtons();
										time += 1;
										AddTA( new TimedAction( BossLeaveAnim ), time );
										time += 1.5f;
										AddTA( new TimedAction( PlanetAnimNavRight ), time );
										time += 0.3f;
										time += 0.2f;
										
										AddTA( new TimedAction( new Action<Vector3, int, int, int, string>( _mode.PlayAnimFX ), Vector3.zero, (int)PoolManager.FXCAT.LEVELSELECT_BOSS_FLY, 0, (int)GameMode.WorldOrder.MENUS, "boss_levelselect_fly_in" ), time);
										AddTA( new TimedAction( new Func<SFXEvent, float, Channel>( _mode.PlaySFX ), _mode.flyIntoPlanetSFX, 0.12f), time);
										time += 1.0f;
										AddTA( new TimedAction( new Func<SFXEvent, float, Channel>( _mode.PlaySFX ), _mode.evilLaughPlanetSFX, 0.12f), time);
										time += 1.6f;
										AddTA( new TimedAction( LockExplodePlanetPopAnims ), time);		
										time += 1.25f;
										AddTA( new TimedAction( ShowLevelSlots ), time);
										AddTA( new TimedAction( ShowNavButtons ), time + 0.3f);
										// Leaving world 1 also queues the rate dialog at 9.75 and
										// delays input unlock by 1.2s.
										if (_world == 1)
										{
											starSparkleTime = 1.2f;
											AddTA( new TimedAction( _mode.ShowRateMeDialog ), time + 1.0f);
										}
										// Pulls time back so that, after the 0.7 added below,
										// music and OnAnimFinished fall at the same 8.75 as
										// ShowLevelSlots.
										time -= 0.7f;
									}									
								}
								else
								{
									// The next slot is shown locked first, then unlocked with the
									// indicator at 1.6s; music and input then resume at 2.3s.
									_slots[index+1].SetState( "locked" );
									time += 0.6f;
									AddTA( new TimedAction( new Action<int, int, bool>( UnlockLevelShowIndicator ), index+1, index+1, false ), time );
								}
							}
						}
					}
					// Music restarts 0.7s after the last unlock step. Input is released at that
					// time plus starSparkleTime.
					time += 0.7f;
					AddTA( new TimedAction( _mode.StartMusic ), time );
					AddTA( new TimedAction( OnAnimFinished ), time + starSparkleTime );
					_animPlaying = true;
				}
				else
				{
					// No level given: plain fade-in and music with no input lock.
					_mode.DoLevelTransitionOut( _mode.levelTransSolid );
					_mode.StartMusic();
				}
			}
			else
			{
				//do the first time animation
				_mode.DoLevelTransitionOut( _mode.levelTransSolid );
				// First-time intro: the boss flies in at 0.5 and laughs at 1.5. Slots pop at 3.0,
				// and the planet pops with a sound at 3.1 and starts breathing at 3.6. Music and
				// input follow at 4.1. The arrows stay hidden because DoShow hid them.
				AddTA( new TimedAction( new Action<Vector3, int, int, int, string>( _mode.PlayAnimFX ), Vector3.zero, (int)PoolManager.FXCAT.LEVELSELECT_BOSS_FLY, 0, (int)GameMode.WorldOrder.MENUS, "boss_levelselect_fly_in" ), 0.5f);
				AddTA( new TimedAction( new Func<SFXEvent, float, Channel>( _mode.PlaySFX ), _mode.flyIntoPlanetSFX, 0.12f), 0.5f);
				AddTA( new TimedAction( new Func<SFXEvent, float, Channel>( _mode.PlaySFX ), _mode.evilLaughPlanetSFX, 0.12f), 1.5f);
				string clip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_WORLD_1_POP );
				AddTA( new TimedAction( new Func<string, float>( _planet.PlayAnim ), clip), 3.1f);
				AddTA( new TimedAction( DoPlanetAnims ), 3.6f);
				AddTA( new TimedAction( new Func<SFXEvent, float, Channel>( _mode.PlaySFX ), _mode.spawnerSpawnSFX, 0.12f), 3.1f);
				AddTA( new TimedAction( ShowLevelSlots ), 3.0f);
				AddTA( new TimedAction( _mode.StartMusic ), 4.1f);
				AddTA( new TimedAction( OnAnimFinished ), 4.1f);
				_animPlaying = true;
			}
		}
		
		void BossLeaveAnim()
		{
			// Effect position works out to (0, 200, 240); the "no" sound follows 0.2s after the
			// leave animation.
			Vector3 pos = new Vector3(160, 100, 240) + new Vector3(-160, 100, 0);
			_mode.PlayParticleFX( pos, (int)PoolManager.FXCAT.LEVEL_UNLOCK );
			_mode.PlaySFX( _mode.scoreHudStarHitSFX );
			_mode.GUIScreenShake( 0.3f, new Vector3(0.5f, 0, 0.5f) );
			_mode.PlayAnimFX(pos, (int)PoolManager.FXCAT.LEVEL_SELECT_BOSS_LEAVE, 0, (int)GameMode.WorldOrder.MENUS, "boss_holder_map_leave", new Vector3(0.75f,0.75f,0.75f) );
			AddTA( new TimedAction( new Func<SFXEvent, Channel>( _mode.PlaySFX ), _mode.bossNoSFX ), 0.2f );
		}

		void BossDeathAnim()
		{
			// Same position, particles and shake as BossLeaveAnim, but plays the death animation
			// and crash sound at once.
			Vector3 pos = new Vector3(160, 100, 240) + new Vector3(-160, 100, 0);
			_mode.PlayParticleFX( pos, (int)PoolManager.FXCAT.LEVEL_UNLOCK );
			_mode.PlaySFX( _mode.scoreHudStarHitSFX );
			_mode.GUIScreenShake( 0.3f, new Vector3(0.5f, 0, 0.5f) );
			_mode.PlayAnimFX(pos, (int)PoolManager.FXCAT.LEVEL_SELECT_BOSS_DEATH, 0, (int)GameMode.WorldOrder.MENUS, "boss_holder_map_death", new Vector3(0.75f,0.75f,0.75f) );	
			_mode.PlaySFX( _mode.bossCrashSFX );
		}
		
		/// <summary>
		/// Hides slots and arrows as a drag start would, then slides to the next world with its
		/// lock visual forced on. LockExplodePlanetPopAnims hides the lock later, in time with its
		/// effects.
		/// </summary>
		void PlanetAnimNavRight()
		{
			DoPlanetStartDrag();
			AnimDoShow( 1, 0.3f, true );
			_planet.GetGameObject().animation.Stop();
		}
		
		/// <summary>
		/// Pops the planet, plays the world-unlock effects, hides the lock and resumes the
		/// breathing animation.
		/// </summary>
		void LockExplodePlanetPopAnims()
		{
			string clip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_WORLD_N_POP );
			PlayPlanetAnim( clip );
			UnlockWorld();
			_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
			
			DoPlanetAnims();
		}
		
		void PlayPlanetAnim( string anim )
		{
			_planet.PlayAnim( anim );
		}
		
		/// <summary>
		/// The state is set to normal and star data re-applied before the sparkle. PlayAnim's
		/// returned length schedules the normal clip right after it.
		/// </summary>
		void SparkleFinishedLevel( int index )
		{
			string sparkleClip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_SLOT_SPARKLE );
			string normalClip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_NORMAL );
			
			//basically have to simulate a click before we do these anims
			_slots[index].SetState( "normal" );
			UpdateClickedSlotData( index );
			float time = _slots[index].PlayAnim( sparkleClip );
			AddTA( new TimedAction( new Func<string, float>( _slots[index].PlayAnim ), normalClip ), time );
			
			_mode.PlaySFX( _mode.buttonUpSFX );
		}
		
		void UnlockWorld()
		{
			// Effect position is SLOT_POS + (-160, 100, 0) = (0, 100, 240).
			_mode.PlayParticleFX( SLOT_POS + new Vector3(-160, 100, 0), (int)PoolManager.FXCAT.WORLD_UNLOCK );
			_mode.PlaySFX( _mode.scoreHudStarHitSFX );
			_mode.GUIScreenShake( 0.3f, new Vector3(0.5f, 0, 0.5f) );
			_mode.PlaySFX( _mode.scoreHudStarFlashSFX );
		}
		
		/// <summary>
		/// slotIndex is the position within the slot's group, passed to GetAdjustedSlotPos; index
		/// addresses _slots. The particle position is the slot position plus (-160, 100, 0).
		/// </summary>
		void UnlockLevel( int slotIndex, int index, bool bonus )
		{
			string sparkleClip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_SLOT_SPARKLE );
			string normalClip = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_NORMAL );
			
			//basically have to simulate a click before we do these anims
			_slots[index].SetState( "normal" );
			UpdateClickedSlotData( index );
			float time = _slots[index].PlayAnim( sparkleClip );
			AddTA( new TimedAction( new Func<string, float>( _slots[index].PlayAnim ), normalClip ), time );
			UpdateClickedSlotData( index );
			
			Vector3 pos = GetAdjustedSlotPos( slotIndex, bonus ) + new Vector3(-160, 100, 0);
			_mode.PlayParticleFX( pos, (int)PoolManager.FXCAT.LEVEL_UNLOCK );
			_mode.PlaySFX( _mode.scoreHudStarHitSFX );
			_mode.GUIScreenShake( 0.3f, new Vector3(0.5f, 0, 0.5f) );
		}
		
		/// <summary>
		/// Also shows the level indicator 90 units above the newly unlocked slot and starts its
		/// particle animation.
		/// </summary>
		void UnlockLevelShowIndicator( int slotIndex, int index, bool bonus )
		{
			UnlockLevel( slotIndex, index, bonus );
			Vector3 pos = GetAdjustedSlotPos( slotIndex, bonus ) + new Vector3(0, 90, 0);
			_levelIndicator.SetPos( pos );
			_levelIndicator.Show();
			_levelIndicator.AddAnim( VisualFX.ANIM.PARTICLES );
			_levelIndicator.NextAnim();
		}
		
		void OnAnimFinished()
		{
			_animPlaying = false;
		}
		
		void OnPlanetAnimFinished()
		{
			_planetAnimPlaying = false;
		}
		
		/// <summary>
		/// Selects only the dot for the current world, index _world - 1.
		/// </summary>
		void UpdateNavDots()
		{
			for (int i = 0; i < _dots.Length; i++) 
			{
				_dots[i].SetSelected( _world - 1 == i );
			}
		}
		
		/// <summary>
		/// Sets the world and resets the planet, slots and arrows to match save progress. Before
		/// the first level has been played, the planet is disabled and slots and arrows are hidden.
		/// Stopping _sequenceCategory first drops any pending shows from an earlier sequence.
		/// </summary>
		void DoShow( int world, bool skipAnim )
		{
			_levelIndicator.Hide(); //make sure we can click, worry about animating later
			
			_world = world;
			_inter.Show();
			_soundSwitch.SetSelected( _mode.user.IsSoundOn() );
			_musicSwitch.SetSelected( _mode.user.IsMusicOn() );
			_worldUnlocked = _world - 1 <= _mode.user.NumWorldsCompleted();
			
			_mode.GetUpdateMgr().StopTimedActions( _sequenceCategory );
			ShowPlanet( _mode.user.HasPlayedLevelOne() && _worldUnlocked );
			if (_worldUnlocked && _mode.user.HasPlayedLevelOne())
			{
				ShowLevelSlots( skipAnim );
			}
			else
			{
				HideLevelSlots();
			}
			
			if (_mode.user.HasPlayedLevelOne())
			{
				ShowNavButtons();
			}
			else
			{
				HideNavButtons();
			}
		}
		
		/// <summary>
		/// The lock visual is only ever hidden here; a locked world keeps whatever the planet's
		/// visual shows.
		/// </summary>
		void ShowPlanet( bool startAnim )
		{
			//yes, hide/show, need to do it because we're using trigger system
			if (_planet != null)
			{
				_planet.Hide();
				_planet = null;
			}
			_planet = _planets[_world - 1];
			_planet.Show();
			if (_worldUnlocked)
			{
				_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
			}
			if (startAnim)
			{
				DoPlanetAnims();
			}
			if (_mode.user.HasPlayedLevelOne())
			{
				_planet.ClearFlag( (int)gui.Entity.FLAG.DISABLED );
			}
			else
			{
				_planet.SetFlag( (int)gui.Entity.FLAG.DISABLED );
			}
		}
		
		gui.Draggable CreatePlanet( int worldIndex )
		{
			gui.Draggable planet = (gui.Draggable)_mode.GetGUIManager().GetEntity( "models/gui/interface/levelselect/planetButton.drag" );
			// Picks the planet asset by world; e.g. world index 0 uses "planet_001".
			planet.SetValue( "models/gui/interface/levelselect/planet_00" + (worldIndex + 1) );
			planet.TriggerSetDataComplete();
			planet.SetPos( new Vector3(160, -40, SLOT_POS.z) );
			// The planet moves freely in x but barely in z, so drags act as horizontal swipes.
			planet.SetElasticity( new Vector3(1, 0, 0.1f));
			planet.SetElasticBounds( new Vector3(-1, 0, -1) );
			planet.SetSize( new Vector3(256, 1, 256) );
			_mode.GetGUIManager().AddAnimToGO( planet.GetGameObject(), (int)gui.Manager.ANIM.JIGGLE_2D_BIG , 1.0f, 1.0f, 1 );
			_mode.GetGUIManager().AddAnimToGO( planet.GetGameObject(), (int)gui.Manager.ANIM.BREATHE_2D_BIG , 1.0f, 1.0f, 1 );
			_mode.GetGUIManager().AddAnimToGO( planet.GetGameObject(), (int)gui.Manager.ANIM.BREATHE_2D_PRESSED , 0.99f, 1.01f, 1 );
			AddAnimsToGO( planet.GetGameObject(), 1.0f, 1.0f );
			planet.SetState( "normal" );
			planet.SetOnAction( (int)gui.Draggable.DRAG_ACTION.ENTER, OnPlanetStartDrag );
			planet.SetOnAction( (int)gui.Draggable.DRAG_ACTION.FLICK, OnPlanetFlick );
			planet.SetOnAction( (int)gui.Draggable.DRAG_ACTION.MOVE_FINISH, OnPlanetMove );
			return planet;
		}
		
		/// <summary>
		/// Cross-fades the breathing clip on layer 2 over 0.3s.
		/// </summary>
		void DoPlanetAnims()
		{
			string clip = _mode.GetGUIManager().GetClipName( (int)gui.Manager.ANIM.BREATHE_2D );
			_planet.GetGameObject().animation[clip].layer = 2;
			_planet.GetGameObject().animation.CrossFade( clip, 0.3f );
		}

		/// <summary>
		/// Stops both timed-action categories, so scheduled slot or arrow shows cannot appear
		/// during a drag.
		/// </summary>
		void OnPlanetStartDrag()
		{
			_mode.GetUpdateMgr().StopTimedActions( _planetAnimSequence );
			_mode.GetUpdateMgr().StopTimedActions( _sequenceCategory );
			DoPlanetStartDrag();
		}
		
		/// <summary>
		/// Hides slots, arrows and the indicator while the planet is moving.
		/// </summary>
		void DoPlanetStartDrag()
		{
			if (_worldUnlocked)
			{
				_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
			}
			
			_levelIndicator.Hide();
			
			HideLevelSlots();
			HideNavButtons();
		}
		
		void OnPlanetFlick()
		{
			if (_worldUnlocked)
			{
				_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
			}
			// Faster flicks give shorter slides, clamped at 0.15s; e.g. a velocity of 300 gives
			// 0.3s and 600 or more gives 0.15s. A leftward drag (negative x) moves to the next
			// world.
			float animTime = Mathf.Max( 300 / _planet.lastFlickVelocity * 0.3f, 0.15f ); //experimented a bit with these numbers
			_mode.GetUpdateMgr().StopTimedActions( _planetAnimSequence );
			AnimDoShow( _planet.lastDragDelta.x < 0 ? 1 : -1, animTime );
			PlanetAnimShowVisuals();
		}
		
		/// <summary>
		/// Runs when a drag is released. Within 0.5s of the last swap, or with |offset.x| under 80,
		/// the planet snaps back and visuals return at once. Otherwise it swaps, e.g. offset.x =
		/// -100 moves to the next world.
		/// </summary>
		void OnPlanetMove()
		{
			if (_worldUnlocked)
			{
				_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
			}
			_mode.GetUpdateMgr().StopTimedActions( _planetAnimSequence );
			Vector3 offset = _planet.GetElasticOffset();
			
			if (lastPlanetChangeTime + 0.5f > Time.time || (offset.x > -80 && offset.x < 80))
			{
				_planet.OnCancel();
				PlanetAnimShowVisuals( true );
			}
			else
			{
				AnimDoShow( offset.x < 0 ? 1 : -1 );
				PlanetAnimShowVisuals( false );
			}
		}
		
		void AnimDoShow( int dir )
		{
			AnimDoShow( dir, 0.3f, false );
		}
		
		void AnimDoShow( int dir, float planetShootOffTime )
		{
			AnimDoShow( dir, planetShootOffTime, false );
		}
		
		/// <summary>
		/// dir is +1 for the next world and -1 for the previous one. Outside 1..NUM_WORLDS the
		/// planet only snaps back and _world stays unchanged. Otherwise the old planet shoots 330
		/// units opposite to dir and is hidden after 0.31s. The new planet starts 330 units along
		/// dir.
		/// </summary>
		void AnimDoShow( int dir, float planetShootOffTime, bool forceShowLock )
		{
			//animate the planet
			if (_world + dir < 1 || _world + dir > WorldManager.NUM_WORLDS)
			{
				//outside of the world bounds, don't bother with the slide
				_planet.OnCancel();
			}
			else
			{
				_planet.SetElasticTarget( new Vector3(dir*(-330), 0, 0), planetShootOffTime, (int)TweenType.SMOOTHER_STEP );
				_mode.GetUpdateMgr().AddTimedAction( new TimedAction( _planet.Hide ), 0.31f, _planetAnimSequence );
						
				AddTA( new TimedAction( UpdateNavDots ), 0.05f );
	
				// _world and _worldUnlocked change at once, before the slide ends, so later calls
				// already see the new world.
				_world += dir;
				_worldUnlocked = _world - 1 <= _mode.user.NumWorldsCompleted();
				_planet = _planets[_world - 1];
				_planet.Show();
				if (!forceShowLock && _worldUnlocked)
				{
					_planet.GetVisual( InterfaceLevelSelect.VIS_LOCK ).Hide();
				}
				_planet.SetElasticOffset( new Vector3(dir*330, 0, 0) );
				_planet.OnCancel();
				if (_worldUnlocked)
				{
					DoPlanetAnims();
				}
				_planetAnimPlaying = true;
				AddTA( new TimedAction( OnPlanetAnimFinished ), 0.1f );
				AddTA( new TimedAction( UpdateNavDots ), 0.1f );
				_mode.PlaySFX( _mode.scoreHudSwoosh1SFX );
				lastPlanetChangeTime = Time.time;
			}
		}
		
		/// <summary>
		/// Plays the big breathe; only an unlocked world gets the jiggle 0.5s later.
		/// </summary>
		void JigglePlanet()
		{
			string clip = _mode.GetGUIManager().GetClipName( (int)gui.Manager.ANIM.BREATHE_2D_BIG );
			string landClip = _mode.GetGUIManager().GetClipName( (int)gui.Manager.ANIM.JIGGLE_2D_BIG );
			_planet.PlayAnim( clip );
			if (_worldUnlocked)
			{
				_mode.GetUpdateMgr().AddTimedAction( new TimedAction( new Func<string, float>( _planet.PlayAnim ), landClip ), 0.5f, _planetAnimSequence );
			}
		}
		
		void PlanetAnimShowVisuals()
		{
			PlanetAnimShowVisuals( false );
		}
		/// <summary>
		/// Arrow flags are set at once. Unlocked worlds show slots at 0.15s and arrows at 0.6s;
		/// locked worlds only show arrows at 0.3s. instantJiggle is set for snap-backs, where the
		/// jiggle and sound play at once rather than after 0.3s.
		/// </summary>
		void PlanetAnimShowVisuals( bool instantJiggle )
		{
			EnableNavButtons();
			if (_worldUnlocked)
			{
				AddTA( new TimedAction( ShowLevelSlots ), 0.15f );
				AddTA( new TimedAction( ShowNavButtons ), 0.6f );
			}
			else
			{
				AddTA( new TimedAction( ShowNavButtons ), 0.3f );
			}
			if (instantJiggle)
			{
				JigglePlanet();
				_mode.PlaySFX( _mode.buttonUpSFX );
			}
			else
			{
				_mode.GetUpdateMgr().AddTimedAction( new TimedAction( JigglePlanet ), 0.3f, _planetAnimSequence ); //use different sequence cat for this so hiding buttons still works
				
				_mode.GetUpdateMgr().AddTimedAction( new TimedAction( new Func<SFXEvent, Channel>( _mode.PlaySFX ), _mode.buttonUpSFX ), 0.3f, _planetAnimSequence );
			}
		}
		
		void HideLevelSlots()
		{
			for (int i = 0; i < _slots.Length; i++) 
			{
				DisableHideEntity( _slots[i] );
			}
		}
		
		void ShowLevelSlots()
		{
			ShowLevelSlots( false );
		}
		
		/// <summary>
		/// Slots beyond this world's level and bonus count are hidden. When animating, each slot is
		/// scaled to 0 and then pops at 0.2 + 0.075 × i, e.g. slot 3 at 0.425s. Its breathe clip
		/// starts 0.7s later.
		/// </summary>
		void ShowLevelSlots( bool skipAnim )
		{
			string slotAnim = _mode.GetGUIManager().GetClipName( InterfaceLevelSelect.CLIP_SLOT_POP );
			string normalClipName = _mode.GetGUIManager().GetClipName( (int)gui.Manager.ANIM.BREATHE_2D );
			
			int numLevels = _mode.worldMgr.NumLevels( _world, false );
			int numBonus = _mode.worldMgr.NumLevels( _world, true );
			int numUnlocked = _mode.user.NumLevelsCompleted( _world, false );
			
			float delay = 0.2f;
			for (int i = 0; i < _slots.Length; i++) 
			{
				if (i >= (numLevels + numBonus))
				{
					DisableHideEntity( _slots[i] );
				}
				else
				{
					//good to go to show!
					if (!skipAnim)
					{
						_slots[i].GetGameObject().animation.Stop();
						SetTransformScale( _slots[i].GetGameObject().transform, 0 );
						
						
						AddTA( new TimedAction( new Func<string, float>( _slots[i].PlayAnim ), slotAnim ), delay + 0.075f * i );
						AddTA( new TimedAction( new Func<SFXEvent, Channel>( _mode.PlaySFX ), _mode.buttonAppearSFX), delay + 0.075f * i );
					}
					if (i >= numLevels)
					{
						// Bonus labels run across worlds, two per world; e.g. in world 2 the first
						// bonus slot reads "B3".
						_slots[i].SetValue( "B" + (i + 1 - WorldManager.NUM_LEVELS + (_world - 1) * 2).ToString() );
						// Bonus slots stay locked until every regular level of the world is
						// completed.
						if (numUnlocked < numLevels)
						{
							_slots[i].SetFlag( (int)gui.Entity.FLAG.DISABLED );
							_slots[i].SetState( "locked" ); 
						}
						else
						{
							_slots[i].ClearFlag( (int)gui.Entity.FLAG.DISABLED );
							_slots[i].SetState( "normal" );
							
							if (skipAnim)
							{
								_slots[i].PlayAnim( normalClipName );
							}
							else
							{
								AddTA( new TimedAction( new Func<string, float>( _slots[i].PlayAnim ), normalClipName ), delay + 0.075f * i + 0.7f );
							}
							SetSlotData( _slots[i], _mode.user.GetLevelData( _world, true, i - numLevels ) );
						}
					}
					else
					{
						// Regular labels run across worlds. Slot i stays open while i <= completed
						// count; e.g. with 3 completed, slots 0–3 are open and the rest locked.
						_slots[i].SetValue( (i + 1 + (_world - 1) * WorldManager.NUM_LEVELS).ToString() );
						if (i > numUnlocked)
						{
							_slots[i].SetFlag( (int)gui.Entity.FLAG.DISABLED );
							_slots[i].SetState( "locked" ); 
						}
						else
						{
							_slots[i].ClearFlag( (int)gui.Entity.FLAG.DISABLED );
							_slots[i].SetState( "normal" );
							if (skipAnim)
							{
								_slots[i].PlayAnim( normalClipName );
							}
							else
							{
								AddTA( new TimedAction( new Func<string, float>( _slots[i].PlayAnim ), normalClipName ), delay + 0.075f * i + 0.7f );
							}
							SetSlotData( _slots[i], _mode.user.GetLevelData( _world, false, i ) );
						}
					}
				}
			}
		}
		
		void HideNavButtons()
		{
			DisableHideEntity( _navLeft );
			DisableHideEntity( _navRight );
		}
		
		/// <summary>
		/// Changes only the disabled flags: left is disabled at world 1 and right at the last
		/// world. Visibility is unchanged.
		/// </summary>
		void EnableNavButtons()
		{
			if (_world == 1)
			{
				_navLeft.SetFlag( (int)gui.Entity.FLAG.DISABLED );
			}
			else
			{
				_navLeft.ClearFlag( (int)gui.Entity.FLAG.DISABLED );
			}
			if (_world == WorldManager.NUM_WORLDS)
			{
				_navRight.SetFlag( (int)gui.Entity.FLAG.DISABLED );
			}
			else
			{
				_navRight.ClearFlag( (int)gui.Entity.FLAG.DISABLED );
			}
		}
		
		/// <summary>
		/// Plays breathe on both arrows at 0.1s and 0.4s, then shows or hides each by the world
		/// bounds.
		/// </summary>
		void ShowNavButtons()
		{
			//post level unlock, make sure pressed state gets cleared
			string normalClipName = _mode.GetGUIManager().GetClipName( (int)gui.Manager.ANIM.BREATHE_2D );
			AddTA( new TimedAction( new Func<string, float>( ((gui.Button)_inter.GetChild( InterfaceLevelSelect.ENTITY_LEFT )).PlayAnim ), normalClipName ), 0.1f );
			AddTA( new TimedAction( new Func<string, float>( ((gui.Button)_inter.GetChild( InterfaceLevelSelect.ENTITY_RIGHT )).PlayAnim ), normalClipName ), 0.4f );
		
			if (_world == 1)
			{
				DisableHideEntity( _navLeft );
			}
			else
			{
				EnableShowEntity( _navLeft );
			}
			if (_world == WorldManager.NUM_WORLDS)
			{
				DisableHideEntity( _navRight );
			}
			else
			{
				EnableShowEntity( _navRight );
			}
		}
		
		public override void Hide ()
		{
			base.Hide ();
			for (int i = 0; i < _slots.Length; i++)
			{
				_slots[i].Hide();
			}
			for (int i = 0; i < _dots.Length; i++)
			{
				_dots[i].Hide();
			}
			_planet.Hide();
			_levelIndicator.Hide();
		}
		
		/// <summary>
		/// Only hides visuals. An uncompleted level hides all three medals. Three or more stars
		/// hide star visuals 1–3, two stars hide bronze and stars 1–2, and fewer hide silver,
		/// bronze and star 1.
		/// </summary>
		void SetSlotData( gui.Button slot, UserLevelData data )
		{
			if (!data.completed) //not beaten yet? reset
			{
				slot.GetVisual( InterfaceLevelSelect.VIS_GOLD ).Hide();
				slot.GetVisual( InterfaceLevelSelect.VIS_SILVER ).Hide();
				slot.GetVisual( InterfaceLevelSelect.VIS_BRONZE ).Hide();
			}
			else
			{
				if (data.bestStars >= STAR_3)
				{
					slot.GetVisual( VIS_STAR_1 ).Hide();
					slot.GetVisual( VIS_STAR_2 ).Hide();
					slot.GetVisual( VIS_STAR_3 ).Hide();
				}
				else if (data.bestStars >= STAR_2)
				{
					slot.GetVisual( InterfaceLevelSelect.VIS_BRONZE ).Hide();
					slot.GetVisual( VIS_STAR_1 ).Hide();
					slot.GetVisual( VIS_STAR_2 ).Hide();
				}
				else
				{
					slot.GetVisual( InterfaceLevelSelect.VIS_SILVER ).Hide();
					slot.GetVisual( InterfaceLevelSelect.VIS_BRONZE ).Hide();
					slot.GetVisual( VIS_STAR_1 ).Hide();
				}
			}
		}
		
		/// <summary>
		/// Indices at or past the world's regular level count read bonus data; e.g. index numLevels
		/// reads bonus level 0.
		/// </summary>
		void UpdateClickedSlotData( int index )
		{
			int numLevels = _mode.worldMgr.NumLevels( _world, false );
			if (index >= numLevels)
			{
				SetSlotData( _slots[index], _mode.user.GetLevelData( _world, true, index - numLevels ) );
			}
			else
			{
				SetSlotData( _slots[index], _mode.user.GetLevelData( _world, false, index ) );
			}
		}
		
		void DisableHideEntity( gui.Entity e )
		{
			e.SetFlag( (int)gui.Entity.FLAG.DISABLED );
			e.Hide();
		}
		
		void EnableShowEntity( gui.Entity e )
		{
			e.ClearFlag( (int)gui.Entity.FLAG.DISABLED );
			e.Show();
		}

		/// <summary>
		/// The interface is tested first, then the slots, and the first slot hit gets a click; the
		/// planet is not tested.
		/// </summary>
		public bool Click( Vector3 hitPoint )
		{
			if (_inter.Click( hitPoint ))
			{
				return true;
			}
			
			for (int i = 0; i < _slots.Length; i++) 
			{
				if (_slots[i].HitTest( hitPoint ))
				{
					_slots[i].OnAction( (int)gui.Button.ACTION.CLICK );
					return true;
				}
			}

			return false;
		}

		public override gui.Entity DoTouch( TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity )
		{
			// Returns before hitEntity is reset, so the caller's value is left as passed in.
			if (_animPlaying || _planetAnimPlaying)
			{
				return null;
			}
			hitEntity = false;
			if (multiTouchBegan)
			{
				return null;
			}
			// Touches go first to the interface, then to the slots, then to the planet.
			gui.Entity hit = _inter.DoTouch( phase, fId, hitPoint, ref hitEntity );
			
			if (hit != null)
			{
				return hit;
			}

			for (int i = 0; i < _slots.Length; i++) 
			{
				if (_slots[i].HitTest( hitPoint ))
				{
					hitEntity = true;
					if (_slots[i].DoTouch( phase, fId, hitPoint ))
					{
						return _slots[i];
					}
					// A slot was hit without completing a click, so the touch is kept from the
					// planet and cannot start a drag.
					return null; //click down, but not click up, so don't try to drag planet
				}
			}
			
			if (_planet.HitTest( hitPoint ) && _planet.DoTouch( phase, fId, hitPoint  ))
			{
				return _planet;
			}
			
			return null;
		}
		
		/// <summary>
		/// Treated as a drag start followed by a one-step slide.
		/// </summary>
		public void OnNavLeftClick()
		{
			OnPlanetStartDrag();
			AnimDoShow( -1 );
			PlanetAnimShowVisuals();
		}
		
		public void OnNavRightClick()
		{
			OnPlanetStartDrag();
			AnimDoShow( 1 );
			PlanetAnimShowVisuals();
		}
		
		/// <summary>
		/// Splits the slot index into a bonus flag and an index within its group. The transition
		/// circle starts at the slot raised to y = 700, and DoOnPlay runs as the transition's
		/// action.
		/// </summary>
		public void OnLevelSlotClick( int index )
		{
			int numLevels = _mode.worldMgr.NumLevels( _world, false );
			bool bonus = false;
			int fixedIndex = index;
			if (index >= numLevels)
			{
				bonus = true;
				fixedIndex -= numLevels;
			}
			
			UpdateClickedSlotData( index );
			Vector3 pos = _slots[index].GetPos();
			pos.y = 700;
			_mode.DoLevelTransitionIn( _mode.levelTransCircle, pos, new TimedAction( new Action<UserLevelData, int, bool, int>( DoOnPlay ), _mode.user.GetLevelData( _world, bonus, fixedIndex ), _world, bonus, fixedIndex ) );
			_mode.PauseMusic();
		}
		
		void DoOnPlay( UserLevelData data, int world, bool bonus, int index )
		{
			_mode.PlayLevel( data, world, bonus, index );
			_mode.HideLevelSelect();
		}

		public GameMode GetMode()
		{
			return _mode;
		}
		
		/// <summary>
		/// Passes the switch's current selected state to the mode.
		/// </summary>
		public void OnSoundClicked()
		{
			_mode.SetSoundOn( _soundSwitch.GetSelected() );
		}
		
		public void OnMusicClicked()
		{
			_mode.SetMusicOn( _musicSwitch.GetSelected() );
		}
		
		/// <summary>
		/// Five-parameter delegate used for the PlayAnimFX timed actions in Show.
		/// </summary>
		public delegate void Action<T1, T2, T3, T4, T5>( T1 p1, T2 p2, T3 p3, T4 p4, T5 p5 );
	}
}
