using UnityEngine;

using System.Collections.Generic;
using sfx.playback;
using sfx.lookup;

namespace sfx 
{
	//
	// the system to load and play all sounds in the game
	// 
	public class SFXManager
	{
		// the maximum number of sounds that can be played simultaneously
		private const int MAX_SOUNDS = 64;
			
		// the name is a bit of a misnomer now, because this is actually a pointer
		// to the first pooled channel which is available. At the time that a
		// play function is called, this channel is removed from this pool chain and 
		// is inserted into the play queue.
		private Channel _firstAvailable;
			
		// this is the first sound of the queue of all sounds that are currently playing. 
		// New sounds get inserted into the queue where its playback time will be greater
		// or equal to all of the ones already in it.  When a sound is done playing it gets
		// removed from this queue and inserted back into the _firstAvailable queue.
		private Channel _firstPlaying;
		
		// lookup manager is the system to retrieve sound events from banks (a set of
		// events kept in a Dictionary)
		private LookupManager _lookupManager;
		
		// stores all sounds that are currently loaded (either channels that are currently
		// playing or have been cached using CacheSound() )
		private Dictionary<string,AudioClip> _sounds = new Dictionary<string,AudioClip>();
		
	    // this is the array of pre-instantiated channels, where at any given time the
		// channel is either in use or in the pool of available channels
		private Channel[] _channels = new Channel[MAX_SOUNDS];
		
	    /// <summary>
	    /// Both flags are checked only when a play starts. Channels already playing keep playing
	    /// when a flag is turned off.
	    /// </summary>
	    public bool soundOn = true;
		public bool musicOn = true;
		
		/// <summary>
		/// PlayEvent compares against this exact instance, so only it is treated as silent. Another
		/// event with no asset is not.
		/// </summary>
		public SFXEvent noSound = new SFXEvent(null,0.0f,0.0f);
		
		/// <summary>
		/// All MAX_SOUNDS channels start chained into the pool in array order, and the play queue
		/// starts empty. A 65th sound playing at once is refused by PlayEvent.
		/// </summary>
		public SFXManager()
	    {	
			for (int i = 0; i < MAX_SOUNDS; i++)
			{	
				_channels[i] = new Channel();
				
				if( i > 0 )
				{ 	_channels[i-1].nextAvailable = _channels[i];
				}
			}
			
	        _firstAvailable = _channels[0];
			
			_lookupManager = new LookupManager();
			
			// Must run after _lookupManager is created, because every bank is added to it.
			CreateSFXData();
	    }
		
		//
		// updates the audio system to see if sounds are finished playing, if so then cleans them up
		//
	    public void Update()
	    {
	        // Only the head is checked, which works because the queue is sorted by timeFinished.
	        // At most one channel is released per call, so several sounds ending in one frame
	        // drain over several frames.
	        if( _firstPlaying == null ) 
	            return;
	
			if( _firstPlaying.timeFinished < Time.time )
			{
				_firstPlaying.nextAvailable = _firstAvailable;
				_firstAvailable = _firstPlaying;
				// _firstPlaying must advance before the next line clears the link, or the rest of
				// the queue would be lost.
				_firstPlaying = _firstPlaying.nextPlaying;
				// Every channel in the pool keeps nextPlaying null. PlayEvent relies on this when
				// it places a channel at the head or tail without setting its link.
				_firstAvailable.nextPlaying = null;
			}
	    }
	    
		//
		// removes a specific sound from the cache
		//
		public void RemoveSound( string path )
		{
			// no error checking, simply remove it if able
			_sounds.Remove( path );
		}
		
		//
		// returns an asset (sound) from the sound cache. if it is not available yet it will load it)
		//
		public AudioClip GetSound(string path)
		{
			AudioClip ac;
			// A failed load (Resources.Load returning null, or an asset that is not an AudioClip)
			// is cached as null, so later calls return null without trying again.
			if( ! _sounds.TryGetValue(path,out ac) )
			{
				ac = Resources.Load(path) as AudioClip;
				_sounds.Add(path,ac);
			}
			// end if not loaded
			return ac;
		}
		
		public void UnloadSound( SFXEvent e )
		{
			// in case it was playing, stop it while you're at it
			Stop(e);
			// Every variant path is unloaded, including ones never loaded; those only log a
			// warning.
			for(int i = 0; i < e.asset.Length; i++)
				UnloadAsset(e.asset[i]);
		}
		
		private void UnloadAsset(string path)
		{
			AudioClip ac;
			if( _sounds.TryGetValue(path,out ac) )
			{
				// remove the asset from memory
				Resources.UnloadAsset(ac);
				
				// remove the asset pointer from cache
				_sounds.Remove(path);
			} 
			else
			{
				Debug.Log( "Warning! sfx.SFXManager->UnloadAsset() - path (" + path + ") has already been unloaded" );
			}
		}
		
		
		// this function caches a sound that would otherwise load up on the first
		// call to play().  This should generally only be used for background music
		// to remove that loadup time on the first time it's played.  This will be
		// removed when the stream sound implementation is completed in Unity
		public void CacheSound( SFXEvent e )
		{
			// Loads every variant, since a play may pick any of them.
			for(int i = 0; i < e.asset.Length; i++)
				GetSound(e.asset[i]);
		}
		
		//
		// unloads the sounds of an SFXEvent in a given bank (with a unique identifier)
		//
		public void UnloadBank( string name, Dictionary<string,string> data )
		{
			// Unloads only the one event matching data, not every event in the bank.
			SFXEvent e = _lookupManager.FindEvent(name,data);
			if( e == null )
			{
				Debug.Log( "Error! Could not find matching event in bank (" + name + "). sfx.SFXManager->UnloadBank()" );
				return;
			}
			UnloadSound(e);
		}
		
		//
		// returns a pointer to an SFXEvent in a given bank (with a unique identifier)
		//
		public SFXEvent FindEvent( string name, Dictionary<string,string> data )
		{
			SFXEvent e = _lookupManager.FindEvent(name,data);
			if( e == null )
				Debug.Log( "Error! Could not find matching event in bank (" + name + "). sfx.SFXManager->FindEvent()" );
			return e;
		}

		//
		// plays a sound in a bank by providing a lookup key
		//
		public Channel PlayBank( string name, Dictionary<string,string> data )
		{
			SFXEvent e = _lookupManager.FindEvent(name,data);
			if( e == null )
			{
				Debug.Log( "Error! Could not find matching event in bank (" + name + "). sfx.SFXManager->PlayBank()" );
				return null;
			}
			// Plays at the main camera's position, so Camera.main must exist when this is called.
			return PlayEvent(e,Camera.main.transform.position);
		}

		//
		// standard play function, takes an SFXEvent that has already been obtained. This creates an SFX
		// instance at a given position to simulate a 3D localized sound
		//
		public Channel PlayEvent(SFXEvent e,Vector3 p)
		{
			return PlayEvent(e,p,0.0f);
		}
		
		//
		// a play function identical to PlayEvent but takes an extra argument to modify the pitch
		//
		public Channel PlayEvent(SFXEvent e,Vector3 p,float addedPitch)
		{				
			// if it's a no sound event, then exit
			if( e == noSound || (!soundOn && !e.music) || (!musicOn && e.music) ) return null;
			
			// The clip is loaded and cached before the time-block check, so a blocked call still
			// leaves it in the cache.
			AudioClip ac = GetSound(e.GetAsset());
			
			// if no sound, might be that the blocktime is on this sound, so exit quietly
			if( e.timeBlock > Time.time )
			   return null;
			
			// get a channel from the pool
			Channel c = _firstAvailable;

			// if we've maxed out the number of sound streams, exit
			if( c == null )
			{
				Debug.Log( "Error! No channels left in pool, cannot play new sound. sfx.SFXManager->Play()" );
				return null;
			}
			// c.nextAvailable keeps its old value here; it is overwritten when the channel goes
			// back to the pool.
			_firstAvailable = c.nextAvailable;

			// trigger the time block and then play the sound
			e.TriggerTimeBlock();
			// Play runs before the insertion below, which orders the queue by the timeFinished
			// left on c.
			c.Play(ac, Camera.main.transform.position, e, addedPitch);

			// now determine where to insert c in play queue so that it's time sorted
			if( _firstPlaying == null )
			{	// special case - _firstPlaying is null
				_firstPlaying = c;
				return c;
			}
			
			// Strict comparison, here and in the loop, puts a sound after any already queued with
			// the same finish time. Ties are released in play order, e.g. two sounds ending at 5.0
			// leave the queue oldest first.
			if( c.timeFinished < _firstPlaying.timeFinished )
			{	// special case - insert c at head of queue
				c.nextPlaying = _firstPlaying;
				_firstPlaying = c;
				return c;
			}
			
			Channel prev = _firstPlaying;
			for(; prev.nextPlaying != null; prev = prev.nextPlaying)
			{
				if( c.timeFinished < prev.nextPlaying.timeFinished )
				{
					c.nextPlaying = prev.nextPlaying;
					prev.nextPlaying = c;
					return c;
				}
			}
			
			// didn't insert oh well, add to end of queue
			prev.nextPlaying = c;
			return c;
		}
		
		//
		// stops ALL currently playing channels of a given SFXEvent
		//
		public void Stop(SFXEvent e)
		{
			Channel c1;
			
			// remove all preceding play channels that have a matching SFXEvent
			while( _firstPlaying != null && _firstPlaying.GetEvent() == e )
			{
				c1 = _firstPlaying;
				c1.Stop();
				// Same order as in Update: advance the queue head before clearing the removed
				// channel's link.
				_firstPlaying = c1.nextPlaying;
				c1.nextPlaying = null;
				c1.nextAvailable = _firstAvailable;
				_firstAvailable = c1;
			}
			
			// then remove all the others
			Channel c2 = _firstPlaying;
			if( _firstPlaying != null )
			{
				// c2 advances only when its successor is kept, so consecutive matching channels
				// are all removed.
				while( c2.nextPlaying != null )
				{	if( c2.nextPlaying.GetEvent() == e )
					{	// found a matching event, remove it from play queue and put back into available queue
						c1 = c2.nextPlaying;
						c1.Stop();
						c2.nextPlaying = c1.nextPlaying;
						c1.nextPlaying = null;
						c1.nextAvailable = _firstAvailable;
						_firstAvailable = c1;
					}
					else
						c2 = c2.nextPlaying;
				}
			}
		}
		
		//
		// stops a particular Channel (usually used internally) without stopping all of them
		//
		public void Stop(Channel c)
		{
			if( c == null )  
				return;
			
			// The channel is stopped even if it is not found in the play queue below.
			c.Stop();
			
			if( _firstPlaying == c )
			{
				// The link is read before it is cleared, so the queue keeps its tail.
				_firstPlaying = c.nextPlaying;
				c.nextPlaying = null;
				c.nextAvailable = _firstAvailable;
				_firstAvailable = c;
				return;
			}
			
			// otherwise, search until the channel is found
			if( _firstPlaying != null )
			{
				for(Channel c2 = _firstPlaying; c2.nextPlaying != null; c2 = c2.nextPlaying)
				{
					if( c2.nextPlaying == c )
					{
						c2.nextPlaying = c.nextPlaying;
						c.nextPlaying = null;
						c.nextAvailable = _firstAvailable;
						_firstAvailable = c;
						return;
					}
				}
			}
			
			// Reached when c is not in the play queue. c.Stop() has already run and the pool is
			// unchanged.
			Debug.Log( "Error! sfx.SFXManager->Stop(Channel) - the channel that was stopped was not playing!");
		}
		
		//
		// initializes the audio system with hardcoded values that were determined
		// from sfx design data
		//
		private void CreateSFXData()
	    {
			SFXEvent e;
				
			// **************************************
			// *** BankE - EnemySpawn
			// **************************************
			Bank bankE = new Bank();
			bankE.name = "EnemySpawn";
			// 4 colors x 4 slots = 16 lookups sharing one clip. Only the slot changes the second
			// argument, in steps of 0.12 around 1.0: slots 0 to 3 give 0.82, 0.94, 1.06, 1.18.
			for(int c = 0; c < 4; c++)
			{
				for(int sp = 0; sp < 4; sp++)
				{
					// Values are joined with a comma and no spaces, e.g. color 2, slot 3 gives the
					// value "2,3" for the key "color,slotPos".
					bankE.AddLookup( new Lookup("color,slotPos",
						"" + c + "," + sp, 
						new SFXEvent(new string[] { "sfx/enemy_spawn" },1.0f + (sp - 1.5f) * 0.12f,0.1f)));
				}
			}
			_lookupManager.AddBank(bankE);
			
			
			
			// **************************************
			// *** BankE - EnemyMatch
			// **************************************
			bankE = new Bank();
			bankE.name = "EnemyMatch";
			// Six variants with SELECT_NO_REPEAT. UnloadSound and CacheSound act on all six paths.
			e = new SFXEvent(new string[] { "sfx/enemy_match1", "sfx/enemy_match2", "sfx/enemy_match3", "sfx/enemy_match4", "sfx/enemy_match5", "sfx/enemy_match6" }, 1.0f, 0.02f, SFXEvent.SELECT_NO_REPEAT);			
			e.volume = 1.0f;
			// Every bank after EnemySpawn holds a single lookup under "default" with an empty
			// value.
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			
			
			// **************************************
			// *** BankE - EnemyIncorrect
			// **************************************
			bankE = new Bank();
			bankE.name = "EnemyIncorrect";
			e = new SFXEvent(new string[] { "sfx/Alien_Small_Death1", "sfx/Alien_Small_Death2", "sfx/Alien_Small_Death3", "sfx/Alien_Small_Death4" }, 1.0f, 0.02f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			
			// *** BankE - CandyShatter
			// **************************************
			bankE = new Bank();
			bankE.name = "CandyShatter";
			e = new SFXEvent(new string[] { "sfx/object_squash_1", "sfx/object_squash_2", "sfx/object_squash_3" }, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - FireHit
			// **************************************
			bankE = new Bank();
			bankE.name = "FireHit";
			e = new SFXEvent(new string[] { "sfx/fireball_hit"},1.0f,0.01f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BombHit
			// **************************************
			bankE = new Bank();
			bankE.name = "BombHit";
			e = new SFXEvent(new string[] { "sfx/bomb_hit"},1.0f,0.01f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - MoveFace
			// **************************************
			bankE = new Bank();
			bankE.name = "MoveFace";
			e = new SFXEvent(new string[] { "sfx/move_face"},1.0f,0.02f);
			e.volume = 0.15f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - LevelLose
			// **************************************
			bankE = new Bank();
			bankE.name = "LevelLose";
			e = new SFXEvent(new string[] { "sfx/sting_lose"},1.0f,0.0f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - LevelWin
			// **************************************
			bankE = new Bank();
			bankE.name = "LevelWin";
			e = new SFXEvent(new string[] { "sfx/sting_win"},1.0f,0.0f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - LevelMusic
			// **************************************
			bankE = new Bank();
			bankE.name = "LevelMusic";
			e = new SFXEvent(new string[] { "music/level_gameplay"}, 1.0f, 0.0f);
			e.loop = true;
			e.volume = 0.3f;
			// music = true puts this event under musicOn instead of soundOn in PlayEvent.
			e.music = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - PowerUpSuccess
			// **************************************
			bankE = new Bank();
			bankE.name = "PowerUpSuccess";
			e = new SFXEvent(new string[] { "sfx/powerup_success" },1.0f,0.02f);
			e.volume = 0.75f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
				
			// *** BankE - FeverLoop
			// **************************************
			bankE = new Bank();
			bankE.name = "FeverLoop";
			e = new SFXEvent(new string[] { "sfx/fever_loop"}, 1.0f, 0.0f);
			e.volume = 0.01f;
			e.loop = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - FeverEnd
			// **************************************
			bankE = new Bank();
			bankE.name = "FeverEnd";
			e = new SFXEvent(new string[] {"sfx/punch01"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - BubbleShoot
			// **************************************
			bankE = new Bank();
			bankE.name = "BubbleShoot";
			e = new SFXEvent(new string[] {"sfx/bubble_shoot"}, 1.0f, 0.01f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BubblePop
			// **************************************
			bankE = new Bank();
			bankE.name = "BubblePop";
			e = new SFXEvent(new string[] {"sfx/bubble_pop"}, 1.0f, 0.03f);
			e.volume = 0.15f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BubbleCombine
			// **************************************
			bankE = new Bank();
			bankE.name = "BubbleCombine";
			e = new SFXEvent(new string[] {"sfx/bubble_combine"}, 1.0f, 0.01f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - FireDie
			// **************************************
			bankE = new Bank();
			bankE.name = "FireDie";
			e = new SFXEvent(new string[] {"sfx/fire_die"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - BombExplode
			// **************************************
			bankE = new Bank();
			bankE.name = "BombExplode";
			e = new SFXEvent(new string[] {"sfx/bomb_explode"}, 1.0f, 0.02f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BombTick
			// **************************************
			bankE = new Bank();
			bankE.name = "BombTick";
			e = new SFXEvent(new string[] {"sfx/bomb_tick"}, 1.0f, 0.005f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BombCountDown
			// **************************************
			bankE = new Bank();
			bankE.name = "BombCountDown";
			e = new SFXEvent(new string[] {"sfx/bomb_countdown"}, 1.0f, 0.005f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BombFly
			// **************************************
			bankE = new Bank();
			bankE.name = "BombFly";
			e = new SFXEvent(new string[] {"sfx/Rocket_Missile_Loop24"}, 1.0f, 0.01f);
			e.volume = 0.1f;
			e.loop = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - RobotFall
			// **************************************
			bankE = new Bank();
			bankE.name = "RobotFall";
			e = new SFXEvent(new string[] {"sfx/robot_fall"}, 1.0f, 0.01f);
			e.volume = 0.5f;
			e.loop = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SpawnerHit
			// **************************************
			bankE = new Bank();
			bankE.name = "SpawnerHit";
			e = new SFXEvent(new string[] {"sfx/enemy_spawner_hit"}, 1.0f, 0.005f);
			e.volume = 0.1f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SpawnerSpawn
			// **************************************
			bankE = new Bank();
			bankE.name = "SpawnerSpawn";
			e = new SFXEvent(new string[] {"sfx/enemy_spawner_spawn"}, 1.0f, 0.01f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - StarCollect
			// **************************************
			bankE = new Bank();
			bankE.name = "StarCollect";
			e = new SFXEvent(new string[] {"sfx/star_collect"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - DarknessIn
			// **************************************
			bankE = new Bank();
			bankE.name = "DarknessIn";
			e = new SFXEvent(new string[] {"sfx/darkness_in"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - DarknessOut
			// **************************************
			bankE = new Bank();
			bankE.name = "DarknessOut";
			e = new SFXEvent(new string[] {"sfx/darkness_out"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - Sleeping
			// **************************************
			bankE = new Bank();
			bankE.name = "Sleeping";
			e = new SFXEvent(new string[] {"sfx/sleeping"}, 1.0f, 0.01f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SinisterSneak
			// **************************************
			bankE = new Bank();
			bankE.name = "SinisterSneak";
			e = new SFXEvent(new string[] {"sfx/sinister_sneaking_short_var2"}, 1.0f, 0.01f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - TractorBeam
			// **************************************
			bankE = new Bank();
			bankE.name = "TractorBeam";
			e = new SFXEvent(new string[] {"sfx/tractor_beam"}, 1.0f, 0.01f);
			e.volume = 0.8f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - TractorBeamButton
			// **************************************
			bankE = new Bank();
			bankE.name = "TractorBeamButton";
			e = new SFXEvent(new string[] {"sfx/tractor_beam_button_var2"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - EvilLaugh
			// **************************************
			bankE = new Bank();
			bankE.name = "EvilLaugh";
			e = new SFXEvent(new string[] {"sfx/squib_laugh_var3"}, 1.0f, 0.01f);
			e.volume = 0.8f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - FlyAway
			// **************************************
			bankE = new Bank();
			bankE.name = "FlyAway";
			e = new SFXEvent(new string[] {"sfx/squib_flyaway"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - FlyIntoPlanet
			// **************************************
			bankE = new Bank();
			bankE.name = "FlyIntoPlanet";
			e = new SFXEvent(new string[] {"sfx/squib_flyaway_var3"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - EvilLaughPlanet
			// **************************************
			bankE = new Bank();
			bankE.name = "EvilLaughPlanet";
			e = new SFXEvent(new string[] {"sfx/squib_laugh_planet"}, 1.0f, 0.01f);
			e.volume = 1.0f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - EvilLaughLevel
			// **************************************
			bankE = new Bank();
			bankE.name = "EvilLaughLevel";
			// Same path as EvilLaughPlanet, so both events share one cached AudioClip. Unloading
			// either event unloads the clip for the other too.
			e = new SFXEvent(new string[] {"sfx/squib_laugh_planet"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			
			// *** BankE - BossLand
			// **************************************
			bankE = new Bank();
			bankE.name = "BossLand";
			e = new SFXEvent(new string[] {"sfx/boss_land"}, 1.0f, 0.01f);
			e.volume = 0.1f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossTakeOff
			// **************************************
			bankE = new Bank();
			bankE.name = "BossTakeOff";
			e = new SFXEvent(new string[] {"sfx/boss_take_off"}, 1.0f, 0.01f);
			e.volume = 0.1f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossHit
			// **************************************
			bankE = new Bank();
			bankE.name = "BossHit";
			e = new SFXEvent(new string[] {"sfx/boss_hit"}, 1.0f, 0.01f);
			e.volume = 0.08f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossGrunt
			// **************************************
			bankE = new Bank();
			bankE.name = "BossGrunt";
			e = new SFXEvent(new string[] {"sfx/boss_grunt1","sfx/boss_grunt2","sfx/boss_grunt3","sfx/boss_grunt4"}, 1.0f, 0.01f);
			e.volume = 0.3f;
			// Only this event sets blockTime. PlayEvent returns null while the event's timeBlock
			// is still later than Time.time.
			e.blockTime = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossNo
			// **************************************
			bankE = new Bank();
			bankE.name = "BossNo";
			e = new SFXEvent(new string[] {"sfx/boss_no"}, 1.0f, 0.01f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossExplodeSmall
			// **************************************
			bankE = new Bank();
			bankE.name = "BossExplodeSmall";
			e = new SFXEvent(new string[] {"sfx/boss_explo_short"}, 1.0f, 0.24f);
			e.volume = 0.08f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossCrash
			// **************************************
			bankE = new Bank();
			bankE.name = "BossCrash";
			e = new SFXEvent(new string[] {"sfx/boss_crash"}, 1.0f, 0.0f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - BossHelpMe
			// **************************************
			bankE = new Bank();
			bankE.name = "BossHelpMe";
			e = new SFXEvent(new string[] {"sfx/CartoonAlienGroan1"}, 1.0f, 0.0f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - EndOfGameWand
			// **************************************
			bankE = new Bank();
			bankE.name = "EndOfGameWand";
			e = new SFXEvent(new string[] {"sfx/end_of_game"}, 1.0f, 0.0f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - LevelSelectMusicLoop
			// **************************************
			bankE = new Bank();
			bankE.name = "LevelSelectMusicLoop";
			e = new SFXEvent(new string[] {"music/level_select"}, 1.0f, 0.0f);
			e.volume = 0.5f;
			e.loop = true;
			e.music = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - InterMusicLoop
			// **************************************
			bankE = new Bank();
			bankE.name = "InterMusicLoop";
			e = new SFXEvent(new string[] {"music/level_intermission"}, 1.0f, 0.0f);
			e.volume = 0.5f;
			e.loop = true;
			e.music = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - LoseMusicLoop
			// **************************************
			bankE = new Bank();
			bankE.name = "LoseMusicLoop";
			e = new SFXEvent(new string[] {"music/level_lose"}, 1.0f, 0.0f);
			e.volume = 0.5f;
			e.loop = true;
			e.music = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - MainMenuMusicLoop
			// **************************************
			bankE = new Bank();
			bankE.name = "MainMenuMusicLoop";
			e = new SFXEvent(new string[] {"music/main_menu"}, 1.0f, 0.0f);
			e.volume = 0.4f;
			e.loop = true;
			e.music = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - ButtonDown
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonDown";
			e = new SFXEvent(new string[] {"sfx/button_down"}, 1.0f, 0.01f);
			e.volume = 0.25f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ButtonUp
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonUp";
			e = new SFXEvent(new string[] {"sfx/button_up"}, 1.0f, 0.01f);
			e.volume = 0.125f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - ButtonClick
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonClick";
			e = new SFXEvent(new string[] {"sfx/ui_tap"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ButtonUpNice
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonUpNice";
			e = new SFXEvent(new string[] {"sfx/ui_button_up"}, 1.0f, 0.0f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ButtonPlay
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonPlay";
			e = new SFXEvent(new string[] {"sfx/ui_play"}, 1.0f, 0.0f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - ButtonDownArrow
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonDownArrow";
			e = new SFXEvent(new string[] {"sfx/ui_arrow_button_down"}, 1.0f, 0.0f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ButtonUpArrow
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonUpArrow";
			e = new SFXEvent(new string[] {"sfx/ui_arrow_button_up"}, 1.0f, 0.0f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ButtonAppear
			// **************************************
			bankE = new Bank();
			bankE.name = "ButtonAppear";
			e = new SFXEvent(new string[] {"sfx/ui_button_appear"}, 1.0f, 0.01f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - UseSaveMe
			// **************************************
			bankE = new Bank();
			bankE.name = "UseSaveMe";
			e = new SFXEvent(new string[] {"sfx/ui_save_me"}, 1.0f, 0.0f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - Woosh
			// **************************************
			bankE = new Bank();
			bankE.name = "Woosh";
			e = new SFXEvent(new string[] {"sfx/woosh"}, 1.0f, 0.01f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - ScoreCount
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreCount";
			e = new SFXEvent(new string[] {"sfx/score_count"}, 1.0f, 0.01f);
			e.volume = 0.15f;
			e.loop = true;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudLevel
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudLevel";
			e = new SFXEvent(new string[] {"sfx/score_hud_level"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudLevelComplete
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudLevelComplete";
			e = new SFXEvent(new string[] {"sfx/score_hud_level_complete"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudHeartSwoosh
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudHeartSwoosh";
			e = new SFXEvent(new string[] {"sfx/score_hud_heart_swoosh"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudStarHit
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudStarHit";
			e = new SFXEvent(new string[] {"sfx/score_hud_star_hit"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudStarFlash
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudStarFlash";
			e = new SFXEvent(new string[] {"sfx/score_hud_star_flash"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudSwoosh1
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudSwoosh1";
			e = new SFXEvent(new string[] {"sfx/score_hud_swoosh1"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudSwoosh2
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudSwoosh2";
			e = new SFXEvent(new string[] {"sfx/score_hud_swoosh2"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudButtonSwoosh1
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudButtonSwoosh1";
			e = new SFXEvent(new string[] {"sfx/score_hud_button_swoosh1"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - ScoreHudButtonSwoosh2
			// **************************************
			bankE = new Bank();
			bankE.name = "ScoreHudButtonSwoosh2";
			e = new SFXEvent(new string[] {"sfx/score_hud_button_swoosh2"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SpawnerOpen
			// **************************************
			bankE = new Bank();
			bankE.name = "SpawnerOpen";
			e = new SFXEvent(new string[] {"sfx/skull_open"}, 1.0f, 0.01f);
			e.volume = 0.5f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SpawnerClose
			// **************************************
			bankE = new Bank();
			bankE.name = "SpawnerClose";
			e = new SFXEvent(new string[] {"sfx/skull_close"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - SpawnerShoot
			// **************************************
			bankE = new Bank();
			bankE.name = "SpawnerShoot";
			e = new SFXEvent(new string[] {"sfx/skull_shoot"}, 1.0f, 0.01f);
			e.volume = 0.4f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);

			// *** BankE - MunchyLogo
			// **************************************
			bankE = new Bank();
			bankE.name = "MunchyLogo";
			e = new SFXEvent(new string[] {"sfx/munchy_logo"}, 1.0f, 0.01f);
			e.volume = 0.6f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - PigExplode
			// **************************************
			bankE = new Bank();
			bankE.name = "PigExplode";
			e = new SFXEvent(new string[] {"sfx/pig_explode"}, 1.0f, 0.01f);
			e.volume = 0.2f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
			
			// *** BankE - DonutHeart
			// **************************************
			bankE = new Bank();
			bankE.name = "DonutHeart";
			e = new SFXEvent(new string[] {"sfx/donut_heart"}, 1.0f, 0.01f);
			e.volume = 0.3f;
			bankE.AddLookup( new Lookup("default","",e));
			_lookupManager.AddBank(bankE);
	    }
	}
}
