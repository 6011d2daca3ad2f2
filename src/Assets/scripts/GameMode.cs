/*
 * Runs the game's top level: it builds the shared managers, the user profile and the GUI screens,
 * sends each touch to the topmost dialog or else to the top bar and current screen, and steps an
 * active level once per frame. PlayLevel sets a level up. Update advances it through spawning,
 * enemy movement, bubble hits and a win or lose check. EndLevelSuccess, EndLevelFail or
 * OnLevelModeLeave take it down. Screens and spawn scripts call back into the public methods for
 * sounds, effects, transitions and dialogs. The _playing and _paused flags gate every per-frame
 * level step, and enemies, bubbles and effects are taken from and returned to the PoolManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using anim;
using game;
using game.entities;
using game.entities.enemy;
using game.level;
using game.screens;
using gui;
using gui.fx;
using gui.update;
using input;
using sfx;
using sfx.lookup;
using sfx.playback;
using update;

public class GameMode
{
	/// <summary>
	/// Draw layers. ShowFX multiplies the value by ORDER_DEPTH and adds the result to y, so each
	/// layer sits 10 units above the one below it; FX_TOP (3) lifts an effect by 30.
	/// </summary>
	public enum WorldOrder
	{
		BACKGROUND = 0,
		FACES = 1,
		FX = 2,
		FX_TOP = 3,
		MENUS = 4
	}
	
	/// <summary>
	/// Starting and refilled health. Health is kept as a float so losePoints can remove fractions,
	/// while the HUD shows its ceiling.
	/// </summary>
	private const int HEARTS = 3;
	/// <summary>
	/// Number of faces and also of lanes. Lanes run 0..3, and MoveFaces wraps around with modulo on
	/// this value.
	/// </summary>
	private const int NUM_FACES = 4;
	private const int SAVE_ME_COST = 1;
	private const int DEFAULT_SPEED = 150;
	/// <summary>
	/// Enemy points are multiplied by this and then truncated to int, so 0.25 points gives 250
	/// score.
	/// </summary>
	private const float SCORE_PER_POINT = 1000f;
	/// <summary>
	/// Largest z gap at which two enemies in the same lane count as touching in UpdateEnemies.
	/// </summary>
	private const float ENEMY_HIT_DIST = 30f;
	/// <summary>
	/// A bubble hits when the enemy's z minus the bubble's z is at most this. An enemy already
	/// behind the bubble gives a negative gap, which also passes.
	/// </summary>
	private const float BUBBLE_HIT_DIST = 20f;
	private const float ORDER_DEPTH = 10f;
	/// <summary>
	/// Release delay that PutFXAfter uses when an effect reports a length of zero or less.
	/// </summary>
	private const float DEFAULT_FX_TIME = 1f;
	private const float LEVEL_TEXT_TIME = 2f;
	/// <summary>
	/// Default position of the outgoing level transition.
	/// </summary>
	private static readonly Vector3 SCREEN_CENTRE = new Vector3(160, 700, 240);
	/// <summary>
	/// One colour suffix per face, indexed by face number, used to build each face's asset names.
	/// Its length must be at least NUM_FACES.
	/// </summary>
	private static readonly string[] COLOR_NAMES = { "r", "g", "b", "y" };
	
	public User user;
	public WorldManager worldMgr;
	public PoolManager poolMgr;
	public SFXManager sfxMgr;
	
	public Visual levelTransCircle;
	public Visual levelTransSolid;
	
	public SFXEvent bombDieSFX;
	public SFXEvent bossCrashSFX;
	public SFXEvent bossExplodeSmallSFX;
	public SFXEvent bossGruntSFX;
	public SFXEvent bossHelpMeSFX;
	public SFXEvent bossHitSFX;
	public SFXEvent bossLandSFX;
	public SFXEvent bossNoSFX;
	public SFXEvent bossTakeOffSFX;
	public SFXEvent buttonAppearSFX;
	public SFXEvent buttonDownArrowSFX;
	public SFXEvent buttonPlaySFX;
	public SFXEvent buttonUpArrowSFX;
	public SFXEvent buttonUpNiceSFX;
	public SFXEvent buttonUpSFX;
	public SFXEvent evilLaughLevelSFX;
	public SFXEvent evilLaughPlanetSFX;
	public SFXEvent flyIntoPlanetSFX;
	public SFXEvent introComicEvilLaughSFX;
	public SFXEvent introComicFlyAwaySFX;
	public SFXEvent introComicSinisterSneakSFX;
	public SFXEvent introComicSleepingSFX;
	public SFXEvent introComicTractorBeamButtonSFX;
	public SFXEvent introComicTractorBeamSFX;
	public SFXEvent munchyLogoSFX;
	public SFXEvent pigExplodeSFX;
	public SFXEvent scoreCountSFX;
	public SFXEvent scoreHudButtonSwoosh1SFX;
	public SFXEvent scoreHudHeartSwooshSFX;
	public SFXEvent scoreHudLevelCompleteSFX;
	public SFXEvent scoreHudLevelSFX;
	public SFXEvent scoreHudStarFlashSFX;
	public SFXEvent scoreHudStarHitSFX;
	public SFXEvent scoreHudSwoosh1SFX;
	public SFXEvent scoreHudSwoosh2SFX;
	public SFXEvent spawnerCloseSFX;
	public SFXEvent spawnerOpenSFX;
	public SFXEvent spawnerShootSFX;
	public SFXEvent spawnerSpawnSFX;
	public SFXEvent useSaveMeSFX;
	
	private main _main;
	private UpdateManager _updateMgr;
	private CameraShakeController _worldShaker;
	private CameraShakeController _guiShaker;
	/// <summary>
	/// Separate update category for transition actions, so DoLevelTransitionOutInstant can cancel
	/// them without touching other timed actions.
	/// </summary>
	private int _transitionCat = UpdateManager.GetUniqueCat();
	
	//screens, the one that takes touches and the dialogs above it
	private TopBar _topBar;
	private MainMenu _mainMenu;
	private IntroComic _introComic;
	private LevelSelect _levelSelect;
	private LevelHUD _hud;
	private LevelEnd _levelEnd;
	/// <summary>
	/// Receives touches after the top bar. It is null after ClearScreen removes the screen that was
	/// current.
	/// </summary>
	private IInputInterface _screen;
	/// <summary>
	/// Used as a stack: only the last entry receives touches, and while any dialog is open nothing
	/// below it does.
	/// </summary>
	private List<GameScreen> _dialogs = new List<GameScreen>();
	/// <summary>
	/// Set by MarkTopGUIDirty. Update refreshes the top bar only while no level is playing.
	/// </summary>
	private bool _topGUIDirty;
	/// <summary>
	/// World the level select opens on. SetCurrentWorld caps it at NUM_WORLDS, and PlayLevel
	/// overwrites it.
	/// </summary>
	private int _currentWorld = 1;
	
	//music of the current screen
	private SFXEvent _music;
	/// <summary>
	/// Null means no music channel is held, which is the only case in which ResumeMusic starts one.
	/// </summary>
	private Channel _musicPlaying;
	
	//sounds only GameMode plays
	private SFXEvent _mainMenuMusic;
	private SFXEvent _levelSelectMusic;
	private SFXEvent _levelMusic;
	private SFXEvent _winMusic;
	private SFXEvent _loseMusic;
	private SFXEvent _levelWinSFX;
	private SFXEvent _levelLoseSFX;
	private SFXEvent _enemyMatchSFX;
	private SFXEvent _enemyIncorrectSFX;
	private SFXEvent _candyShatterSFX;
	private SFXEvent _fireHitSFX;
	private SFXEvent _bombHitSFX;
	private SFXEvent _moveFaceSFX;
	private SFXEvent _bubbleShootSFX;
	private SFXEvent _bubblePopSFX;
	private SFXEvent _bubbleCombineSFX;
	private SFXEvent _fireDieSFX;
	private SFXEvent _bombTickSFX;
	private SFXEvent _bombCountDownSFX;
	private SFXEvent _bombFlySFX;
	private SFXEvent _robotFallSFX;
	private SFXEvent _spawnerHitSFX;
	private SFXEvent _starCollectSFX;
	private SFXEvent _darknessInSFX;
	private SFXEvent _darknessOutSFX;
	private SFXEvent _bubbledSFX;
	
	//the level being played
	private Level _level;
	private UserLevelData _levelData;
	private int _world;
	private bool _bonus;
	private int _levelIndex;
	/// <summary>
	/// One background per world, indexed by world - 1 and created on first use.
	/// </summary>
	private Visual[] _levelBG = new Visual[WorldManager.NUM_WORLDS];
	private GobbleFace[] _faces = new GobbleFace[NUM_FACES];
	private List<Enemy> _enemies = new List<Enemy>();
	private List<Bubble> _bubbles = new List<Bubble>();
	private int _score;
	private float _health;
	private bool _playing;
	private bool _paused;
	/// <summary>
	/// Set when Level.Update reports its script finished. SpawnWave clears it so an inserted wave
	/// must play out before the level can end.
	/// </summary>
	private bool _spawnsDone;
	/// <summary>
	/// Once set by EndOfLevelReached, Level.Update is no longer stepped.
	/// </summary>
	private bool _bossActive;
	private bool _bossDefeated;
	private bool _saveMeUsed;
	/// <summary>
	/// While positive, touches, face moves and level scripting wait, but enemies and bubbles keep
	/// moving.
	/// </summary>
	private float _animPlayingTime;
	private float _levelTextTime;
	private float _timeScale = 1f;
	/// <summary>
	/// Counts down in real seconds. When it reaches zero, _timeScale returns to 1.
	/// </summary>
	private float _timeDilationLeft;
	
	//level actions
	private bool _moveBlocked;
	/// <summary>
	/// Nonzero freezes the level's scaled time until MoveFaces is called with this direction.
	/// </summary>
	private int _tuteWaitDir;
	private VisualFX _darkness;
	private VisualFX _portalBlue;
	private VisualFX _portalOrange;
	/// <summary>
	/// -1 means no teleporter pair is active. Lanes are stored 0-based.
	/// </summary>
	private int _tpBlueLane = -1;
	private int _tpOrangeLane;
	private float _tpBluePos;
	private float _tpOrangePos;
	
	/// <summary>
	/// Order matters here: the static update and pool managers are published before anything that
	/// may use them, the sound flags come from the loaded profile before events are looked up, and
	/// the main menu becomes the first screen with its music chosen. StartMusic is not called here.
	/// </summary>
	public GameMode(main m)
	{
		_main = m;
		
		_updateMgr = new UpdateManager();
		// Published statically so other classes can reach the same instance.
		UpdateManager.mgr = _updateMgr;
		
		user = new User();
		user.NewUser();
		user.Load();
		
		worldMgr = new WorldManager();
		worldMgr.Load("data/worlds");
		
		sfxMgr = new SFXManager();
		// The saved sound and music settings are applied to the manager before any event is
		// played.
		sfxMgr.soundOn = user.IsSoundOn();
		sfxMgr.musicOn = user.IsMusicOn();
		InitSFX();
		
		poolMgr = new PoolManager(m, this);
		PoolManager.mgr = poolMgr;
		
		// One shaker per camera, so shaking the world leaves the GUI still and the other way
		// round.
		_worldShaker = new CameraShakeController(GetGUIManager().mainCamera);
		_guiShaker = new CameraShakeController(GetGUIManager().guiCamera);
		
		levelTransCircle = CreateTransition("models/gui/interface/transition/level_trans_circle.tga", Manager.ANIM.LVL_TRANS_ZOOM_IN, Manager.ANIM.LVL_TRANS_ZOOM_OUT);
		levelTransSolid = CreateTransition("models/gui/interface/transition/level_trans_solid.tga", Manager.ANIM.LVL_TRANS_FADE_IN, Manager.ANIM.LVL_TRANS_FADE_OUT);
		
		for (int i = 0; i < NUM_FACES; i++)
		{
			// Face i uses colour suffix i, so face 0 builds "monster_r_p" and
			// "mouth_indicator_r_p".
			_faces[i] = new GobbleFace(this, i, "monster_" + COLOR_NAMES[i] + "_p", "mouth_indicator_" + COLOR_NAMES[i] + "_p");
		}
		
		_topBar = new TopBar(this);
		
		_mainMenu = new MainMenu(this);
		_mainMenu.Show();
		_screen = _mainMenu;
		_music = _mainMenuMusic;
		_topBar.SetState((int)TopBar.MODE.MENU);
	}
	
	/// <summary>
	/// Looks up every event once by name. The public fields are read by other screens and spawns,
	/// and the private ones are played only from this class.
	/// </summary>
	private void InitSFX()
	{
		bombDieSFX = GetSFX("BombExplode");
		bossCrashSFX = GetSFX("BossCrash");
		bossExplodeSmallSFX = GetSFX("BossExplodeSmall");
		bossGruntSFX = GetSFX("BossGrunt");
		bossHelpMeSFX = GetSFX("BossHelpMe");
		bossHitSFX = GetSFX("BossHit");
		bossLandSFX = GetSFX("BossLand");
		bossNoSFX = GetSFX("BossNo");
		bossTakeOffSFX = GetSFX("BossTakeOff");
		buttonAppearSFX = GetSFX("ButtonAppear");
		buttonDownArrowSFX = GetSFX("ButtonDownArrow");
		buttonPlaySFX = GetSFX("ButtonPlay");
		buttonUpArrowSFX = GetSFX("ButtonUpArrow");
		buttonUpNiceSFX = GetSFX("ButtonUpNice");
		buttonUpSFX = GetSFX("ButtonUp");
		evilLaughLevelSFX = GetSFX("EvilLaughLevel");
		evilLaughPlanetSFX = GetSFX("EvilLaughPlanet");
		flyIntoPlanetSFX = GetSFX("FlyIntoPlanet");
		introComicEvilLaughSFX = GetSFX("EvilLaugh");
		introComicFlyAwaySFX = GetSFX("FlyAway");
		introComicSinisterSneakSFX = GetSFX("SinisterSneak");
		introComicSleepingSFX = GetSFX("Sleeping");
		introComicTractorBeamButtonSFX = GetSFX("TractorBeamButton");
		introComicTractorBeamSFX = GetSFX("TractorBeam");
		munchyLogoSFX = GetSFX("MunchyLogo");
		pigExplodeSFX = GetSFX("PigExplode");
		scoreCountSFX = GetSFX("ScoreCount");
		scoreHudButtonSwoosh1SFX = GetSFX("ScoreHudButtonSwoosh1");
		scoreHudHeartSwooshSFX = GetSFX("ScoreHudHeartSwoosh");
		scoreHudLevelCompleteSFX = GetSFX("ScoreHudLevelComplete");
		scoreHudLevelSFX = GetSFX("ScoreHudLevel");
		scoreHudStarFlashSFX = GetSFX("ScoreHudStarFlash");
		scoreHudStarHitSFX = GetSFX("ScoreHudStarHit");
		scoreHudSwoosh1SFX = GetSFX("ScoreHudSwoosh1");
		scoreHudSwoosh2SFX = GetSFX("ScoreHudSwoosh2");
		spawnerCloseSFX = GetSFX("SpawnerClose");
		spawnerOpenSFX = GetSFX("SpawnerOpen");
		spawnerShootSFX = GetSFX("SpawnerShoot");
		spawnerSpawnSFX = GetSFX("SpawnerSpawn");
		useSaveMeSFX = GetSFX("UseSaveMe");
		
		_mainMenuMusic = GetSFX("MainMenuMusicLoop");
		_levelSelectMusic = GetSFX("LevelSelectMusicLoop");
		_levelMusic = GetSFX("LevelMusic");
		_winMusic = GetSFX("InterMusicLoop");
		_loseMusic = GetSFX("LoseMusicLoop");
		_levelWinSFX = GetSFX("LevelWin");
		_levelLoseSFX = GetSFX("LevelLose");
		_enemyMatchSFX = GetSFX("EnemyMatch");
		_enemyIncorrectSFX = GetSFX("EnemyIncorrect");
		_candyShatterSFX = GetSFX("CandyShatter");
		_fireHitSFX = GetSFX("FireHit");
		_bombHitSFX = GetSFX("BombHit");
		_moveFaceSFX = GetSFX("MoveFace");
		_bubbleShootSFX = GetSFX("BubbleShoot");
		_bubblePopSFX = GetSFX("BubblePop");
		_bubbleCombineSFX = GetSFX("BubbleCombine");
		_fireDieSFX = GetSFX("FireDie");
		_bombTickSFX = GetSFX("BombTick");
		_bombCountDownSFX = GetSFX("BombCountDown");
		_bombFlySFX = GetSFX("BombFly");
		_robotFallSFX = GetSFX("RobotFall");
		_spawnerHitSFX = GetSFX("SpawnerHit");
		_starCollectSFX = GetSFX("StarCollect");
		_darknessInSFX = GetSFX("DarknessIn");
		_darknessOutSFX = GetSFX("DarknessOut");
		_bubbledSFX = GetSFX("Woosh");
	}
	
	private SFXEvent GetSFX(string bank)
	{
		return sfxMgr.FindEvent(bank, null);
	}
	
	/// <summary>
	/// Builds one full-screen overlay at 960 by 960 carrying both its in and out clips. The same
	/// visual is reused by every later transition through PlayTransition.
	/// </summary>
	private Visual CreateTransition(string path, Manager.ANIM animIn, Manager.ANIM animOut)
	{
		Visual v = (Visual)GetGUIManager().GetEntity(path);
		v.SetSize(new Vector3(960, 1, 960));
		GetGUIManager().AddAnimToGO(v.GetGameObject(), (int)animIn, 960, 960);
		GetGUIManager().AddAnimToGO(v.GetGameObject(), (int)animOut, 960, 960);
		// Stops any clip that would start by itself, so the overlay stays idle and hidden until
		// PlayTransition shows it.
		v.GetGameObject().animation.Stop();
		v.Hide();
		return v;
	}
	
	public Manager GetGUIManager()
	{
		return _main.guiManager;
	}
	
	public UpdateManager GetUpdateMgr()
	{
		return _updateMgr;
	}
	
	#region input and update
	
	/// <summary>
	/// hitEntity is passed by ref and set by whichever handler claims the touch. A touch goes to
	/// the top bar first, then to the current screen if the bar missed, and finally to the face
	/// lanes as a bubble shot if nothing claimed it.
	/// </summary>
	public Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan)
	{
		bool hitEntity = false;
		if (_dialogs.Count > 0)
		{
			// Only the topmost dialog sees the touch; dialogs below it, the top bar and the screen
			// get nothing.
			return _dialogs[_dialogs.Count - 1].DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
		}
		// Checked after dialogs, so dialogs stay usable while a level animation blocks the rest of
		// the input.
		if (_animPlayingTime > 0)
		{
			return null;
		}
		
		Entity e = _topBar.DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
		if (!hitEntity && _screen != null)
		{
			e = _screen.DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
		}
		// Only the Began phase fires a bubble, so dragging or lifting a finger does not shoot
		// again.
		if (!hitEntity && phase == TouchPhase.Began && IsLevelRunning())
		{
			TouchFaces(hitPoint);
		}
		return e;
	}
	
	public void Update()
	{
		// The top bar is refreshed lazily and never during play, so marking it dirty mid-level
		// takes effect once the level stops.
		if (_topGUIDirty && !_playing)
		{
			_topGUIDirty = false;
			_topBar.RefreshUserData();
		}
		
		if (!IsLevelRunning())
		{
			return;
		}
		
		// The dilation timer uses unscaled time, so a dilation of 2 seconds lasts 2 real seconds
		// whatever the scale.
		if (_timeDilationLeft > 0)
		{
			_timeDilationLeft -= Time.deltaTime;
			if (_timeDilationLeft <= 0)
			{
				_timeScale = 1f;
			}
		}
		// A pending tutorial move freezes level time completely. Otherwise a scale of 0.5 at 60
		// fps gives about 0.0083 s per frame.
		float deltaTime = _tuteWaitDir != 0 ? 0 : Time.deltaTime * _timeScale;
		
		// The HUD and faces update every running frame, even during a tutorial freeze.
		_hud.Update();
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].Update();
		}
		
		// The level banner counts down only while positive, so a timer set to 0 keeps the text up
		// until HideLevelText is called.
		if (_levelTextTime > 0)
		{
			_levelTextTime -= Time.deltaTime;
			if (_levelTextTime <= 0)
			{
				_hud.HideLevelText();
			}
		}
		
		// While an animation is playing, the level script is not advanced, but enemies and bubbles
		// below still move with deltaTime.
		if (_animPlayingTime > 0)
		{
			_animPlayingTime -= Time.deltaTime;
		}
		else if (!_spawnsDone && !_bossActive && _level.Update(this, deltaTime))
		{
			_spawnsDone = true;
		}
		
		// Enemies move and get eaten first, bubbles then hit them, and anything that died this
		// frame is pooled before the health check.
		UpdateEnemies(deltaTime);
		UpdateBubbles(deltaTime);
		ClearDeadEnemies();
		
		// Health is checked before the success test, so losing the last heart on the frame the
		// level empties still counts as a loss.
		if (_health <= 0)
		{
			OnHealthGone();
		}
		else if ((_spawnsDone || _bossDefeated) && _enemies.Count == 0 && _animPlayingTime <= 0)
		{
			EndLevelSuccess();
		}
	}
	
	private bool IsLevelRunning()
	{
		return _playing && !_paused;
	}
	
	#endregion
	
	#region screens
	
	public void ShowIntroComic()
	{
		_introComic = new IntroComic(this);
		_introComic.Show();
		_screen = _introComic;
	}
	
	/// <summary>
	/// ClearScreen drops the comic from input only if it is still the current screen.
	/// </summary>
	public void HideIntroComic()
	{
		ClearScreen(_introComic);
		_introComic.Dispose();
		_introComic = null;
	}
	
	public void UnloadIntroComicAssets()
	{
		_introComic.UnloadAssets(GetGUIManager());
	}
	
	/// <summary>
	/// Frees the comic's six sound events once the comic is finished with.
	/// </summary>
	public void UnloadIntroComicSounds()
	{
		sfxMgr.UnloadSound(introComicSleepingSFX);
		sfxMgr.UnloadSound(introComicSinisterSneakSFX);
		sfxMgr.UnloadSound(introComicTractorBeamButtonSFX);
		sfxMgr.UnloadSound(introComicTractorBeamSFX);
		sfxMgr.UnloadSound(introComicEvilLaughSFX);
		sfxMgr.UnloadSound(introComicFlyAwaySFX);
	}
	
	public void UnloadMainMenuAssets()
	{
		_mainMenu.UnloadAssets(GetGUIManager());
	}
	
	public void HideMain()
	{
		ClearScreen(_mainMenu);
		_mainMenu.Dispose();
		_mainMenu = null;
	}
	
	public void SetCurrentWorld(int world)
	{
		// Only an upper bound is applied; the lower bound is not checked.
		_currentWorld = Mathf.Min(world, WorldManager.NUM_WORLDS);
	}
	
	public void ShowLevelSelect()
	{
		EnterLevelSelect();
		_levelSelect.Show(_currentWorld);
	}
	
	public void ShowLevelSelect(int level, bool bonus, bool doUnlock)
	{
		EnterLevelSelect();
		_levelSelect.Show(_currentWorld, level, bonus, doUnlock);
	}
	
	/// <summary>
	/// The level select is created once and reused. Its music is chosen here but not started.
	/// </summary>
	private void EnterLevelSelect()
	{
		if (_levelSelect == null)
		{
			_levelSelect = new LevelSelect(this);
		}
		_screen = _levelSelect;
		_music = _levelSelectMusic;
		_topBar.SetState((int)TopBar.MODE.LEVEL_SELECT);
		_topBar.RefreshUserData();
	}
	
	public void HideLevelSelect()
	{
		ClearScreen(_levelSelect);
		// Hidden rather than disposed, so EnterLevelSelect can show the same instance again.
		_levelSelect.Hide();
	}
	
	public void HideLevelEnd()
	{
		ClearScreen(_levelEnd);
		_levelEnd.Hide();
	}
	
	/// <summary>
	/// Clears input only when the given screen is still current, so hiding an already replaced
	/// screen does not disconnect its replacement.
	/// </summary>
	private void ClearScreen(IInputInterface screen)
	{
		if (_screen == screen)
		{
			_screen = null;
		}
	}
	
	/// <summary>
	/// Each dialog method pushes a new dialog onto the stack, where it takes all touches until
	/// CloseDialog removes it.
	/// </summary>
	public void ShowStoreDialog()
	{
		Store s = new Store(this);
		s.Show();
		_dialogs.Add(s);
	}
	
	public void ShowGetCoinsDialog()
	{
		CoinStore s = new CoinStore(this);
		s.Show();
		_dialogs.Add(s);
	}
	
	public void ShowBuyStarcakeDialog()
	{
		BuyStarcake s = new BuyStarcake(this);
		s.Show();
		_dialogs.Add(s);
	}
	
	public void ShowHelpDialog(string image)
	{
		HelpDialog h = new HelpDialog(this);
		h.Show(image);
		_dialogs.Add(h);
	}
	
	public void ShowRateMeDialog()
	{
		RateMe r = new RateMe(this);
		r.Show();
		_dialogs.Add(r);
	}
	
	/// <summary>
	/// Setting _paused stops Update from stepping the level. Music is stopped rather than held, so
	/// ResumeMusic later starts it from the beginning.
	/// </summary>
	public void ShowLevelPause()
	{
		_paused = true;
		PauseMusic();
		LevelPause p = new LevelPause(this);
		p.Show(_levelData, _world, _bonus, _levelIndex, false);
		_dialogs.Add(p);
	}
	
	/// <summary>
	/// Only clears the flag; restarting music is left to the caller.
	/// </summary>
	public void OnPauseDialogClose()
	{
		_paused = false;
	}
	
	/// <summary>
	/// Removes the given dialog wherever it is in the stack, not only the top one.
	/// </summary>
	public void CloseDialog(GameScreen dialog)
	{
		_dialogs.Remove(dialog);
		dialog.Dispose();
	}
	
	public void MarkTopGUIDirty()
	{
		_topGUIDirty = true;
	}
	
	/// <summary>
	/// The circle overlay zooms and any other overlay fades. The follow-up action runs after the
	/// clip's length in the transition category, so an instant transition-out cancels it as well.
	/// </summary>
	public void DoLevelTransitionIn(Visual trans, Vector3 pos, TimedAction then)
	{
		float t = PlayTransition(trans, pos, trans == levelTransCircle ? Manager.ANIM.LVL_TRANS_ZOOM_IN : Manager.ANIM.LVL_TRANS_FADE_IN);
		_updateMgr.AddTimedAction(then, t, _transitionCat);
	}
	
	public void DoLevelTransitionOut(Visual trans)
	{
		DoLevelTransitionOut(trans, SCREEN_CENTRE);
	}
	
	/// <summary>
	/// Queues a hide for the end of the out clip, again in the transition category.
	/// </summary>
	public void DoLevelTransitionOut(Visual trans, Vector3 pos)
	{
		float t = PlayTransition(trans, pos, trans == levelTransCircle ? Manager.ANIM.LVL_TRANS_ZOOM_OUT : Manager.ANIM.LVL_TRANS_FADE_OUT);
		_updateMgr.AddTimedAction(new TimedAction(trans.Hide), t, _transitionCat);
	}
	
	public void DoLevelTransitionOutInstant()
	{
		_updateMgr.StopTimedActions(_transitionCat);
		levelTransCircle.Hide();
		levelTransSolid.Hide();
	}
	
	/// <summary>
	/// Cancels any running transition first, so only one overlay is ever animating. It returns the
	/// clip length that PlayAnim reports.
	/// </summary>
	private float PlayTransition(Visual trans, Vector3 pos, Manager.ANIM clip)
	{
		DoLevelTransitionOutInstant();
		trans.SetPos(pos);
		trans.Show();
		return trans.PlayAnim(GetGUIManager().GetClipName((int)clip));
	}
	
	#endregion
	
	#region sound and music
	
	/// <summary>
	/// Every sound here plays at the origin.
	/// </summary>
	public Channel PlaySFX(SFXEvent e)
	{
		return sfxMgr.PlayEvent(e, Vector3.zero);
	}
	
	public Channel PlaySFX(SFXEvent e, float addedPitch)
	{
		return sfxMgr.PlayEvent(e, Vector3.zero, addedPitch);
	}
	
	public void StopSFX(Channel c)
	{
		sfxMgr.Stop(c);
	}
	
	/// <summary>
	/// Stops any held channel first, so music never doubles up and always restarts from the start
	/// of _music.
	/// </summary>
	public void StartMusic()
	{
		StopMusic();
		_musicPlaying = PlaySFX(_music);
	}
	
	/// <summary>
	/// Same as stopping; no playback position is kept.
	/// </summary>
	public void PauseMusic()
	{
		StopMusic();
	}
	
	public void ResumeMusic()
	{
		if (_musicPlaying == null)
		{
			_musicPlaying = PlaySFX(_music);
		}
	}
	
	public void StopMusic()
	{
		if (_musicPlaying != null)
		{
			sfxMgr.Stop(_musicPlaying);
			_musicPlaying = null;
		}
	}
	
	public void SetSoundOn(bool on)
	{
		user.SetSoundOn(on);
		sfxMgr.soundOn = on;
	}
	
	/// <summary>
	/// The setting is saved to the profile. Turning music on immediately starts whatever _music is
	/// currently chosen.
	/// </summary>
	public void SetMusicOn(bool on)
	{
		user.SetMusicOn(on);
		sfxMgr.musicOn = on;
		if (on)
		{
			StartMusic();
		}
		else
		{
			StopMusic();
		}
	}
	
	public SFXEvent GetBubblePopSFX()
	{
		return _bubblePopSFX;
	}
	
	/// <summary>
	/// Accepts values from both Spawn.TYPE and EnemyType. Any other value returns null, so callers
	/// can receive no sound.
	/// </summary>
	public SFXEvent GetDieSFX(int type)
	{
		switch (type)
		{
			case (int)Spawn.TYPE.N:
			case (int)Spawn.TYPE.LARGE:
			case (int)Spawn.TYPE.FOODFIRE:
			case (int)Spawn.TYPE.LARGEFOODFIRE:
			case (int)Spawn.TYPE.DONUT:
			case (int)Spawn.TYPE.CUPCAKE:
				return _candyShatterSFX;
			case (int)EnemyType.FIRE:
				return _fireDieSFX;
			case (int)EnemyType.BOMB:
			case (int)EnemyType.ELEC:
			case (int)Spawn.TYPE.POISON:
				return bombDieSFX;
		}
		return null;
	}
	
	public SFXEvent GetFallingSFX(int type)
	{
		switch (type)
		{
			case (int)EnemyType.BOMB:
				return _bombFlySFX;
			case (int)EnemyType.ELEC:
				return _robotFallSFX;
		}
		return null;
	}
	
	/// <summary>
	/// Bombs and electric robots share one hit sound, and every other type gets the fire hit sound.
	/// </summary>
	public SFXEvent GetHitSFX(int type)
	{
		switch (type)
		{
			case (int)EnemyType.BOMB:
			case (int)EnemyType.ELEC:
				return _bombHitSFX;
		}
		return _fireHitSFX;
	}
	
	public void PlayBubbleCombineSFX()
	{
		PlaySFX(_bubbleCombineSFX);
	}
	
	public void PlayBombTickSFX(Vector3 pos, float addedPitch)
	{
		PlaySFX(_bombTickSFX, addedPitch);
	}
	
	public void PlayBombCountDownSFX(Vector3 pos)
	{
		PlaySFX(_bombCountDownSFX);
	}
	
	public void PlayBubbledSFX(Vector3 pos)
	{
		PlaySFX(_bubbledSFX);
	}
	
	public void PlayFireDieSFX()
	{
		PlaySFX(_fireDieSFX);
	}
	
	public void PlaySpawnerHitSFX(Vector3 pos)
	{
		PlaySFX(_spawnerHitSFX);
	}
	
	public void PlaySpawnerSpawnSFX(Vector3 pos)
	{
		PlaySFX(spawnerSpawnSFX);
	}
	
	public void PlayStarCollectSFX(Vector3 pos)
	{
		PlaySFX(_starCollectSFX);
	}
	
	#endregion
	
	#region fx
	
	/// <summary>
	/// Takes a pooled effect and lifts it by its layer. FX (2) raises y by 20. The caller's vector
	/// is a struct copy, so it is not changed.
	/// </summary>
	private VisualFX ShowFX(Vector3 pos, int cat, int subcat, int order)
	{
		VisualFX fx = poolMgr.GetFX(cat, subcat);
		pos.y += order * ORDER_DEPTH;
		fx.SetPos(pos);
		fx.Show();
		return fx;
	}
	
	private void PutFXAfter(VisualFX fx, float time)
	{
		// The release is queued in the default category, so cancelling transitions does not cancel
		// it. A length of zero or less falls back to 1 second.
		_updateMgr.AddTimedAction(new TimedAction(new Action<VisualFX>(PutFX), fx), time > 0 ? time : DEFAULT_FX_TIME);
	}
	
	private void PutFX(VisualFX fx)
	{
		fx.Hide();
		// The scale is reset before pooling, so the next user of this effect starts at unit scale.
		fx.SetScale(Vector3.one);
		poolMgr.PutFX(fx);
	}
	
	public void PlayFX(Vector3 pos, int cat, int subcat, int order)
	{
		PlayAnimFX(pos, cat, subcat, order, null);
	}
	
	/// <summary>
	/// The effect is returned to the pool after whatever length its clip reports.
	/// </summary>
	public void PlayAnimFX(Vector3 pos, int cat, int subcat, int order, string clip)
	{
		VisualFX fx = ShowFX(pos, cat, subcat, order);
		PutFXAfter(fx, fx.PlayAnim(clip));
	}
	
	public void PlayAnimFX(Vector3 pos, int cat, int subcat, int order, string clip, Vector3 scale)
	{
		VisualFX fx = ShowFX(pos, cat, subcat, order);
		fx.SetScale(scale);
		PutFXAfter(fx, fx.PlayAnim(clip));
	}
	
	/// <summary>
	/// Uses the given time for the release instead of the clip length.
	/// </summary>
	public void PlayAnimFXForceTime(Vector3 pos, int cat, int subcat, int order, string clip, float time)
	{
		VisualFX fx = ShowFX(pos, cat, subcat, order);
		fx.PlayAnim(clip);
		PutFXAfter(fx, time);
	}
	
	/// <summary>
	/// The target gets the same layer lift as the start, so the effect stays in its layer while
	/// moving. The pooled PosUpdate is returned after the move time, and the effect after the
	/// longer of move and clip: a 0.5 s move with a 1.2 s clip releases at 1.2 s.
	/// </summary>
	public void PlayAnimFXMove(Vector3 pos, int cat, int subcat, int order, string clip, Vector3 target, float time)
	{
		VisualFX fx = ShowFX(pos, cat, subcat, order);
		float length = fx.PlayAnim(clip);
		target.y += order * ORDER_DEPTH;
		PosUpdate move = (PosUpdate)poolMgr.GetUpdatable((int)PoolManager.UPDATABLE.POS);
		move.Init(fx.GetVisual().GetGameObject().transform, target, time);
		_updateMgr.AddUpdatable(move);
		_updateMgr.AddTimedAction(new TimedAction(new Action<IUpdate, int>(poolMgr.PutUpdatable), move, (int)PoolManager.UPDATABLE.POS), time);
		PutFXAfter(fx, Mathf.Max(time, length));
	}
	
	/// <summary>
	/// The arguments are captured now and the effect is created only when the delay runs out.
	/// </summary>
	public void PlayDelayedFX(Vector3 pos, int cat, int subcat, int order, float delay)
	{
		_updateMgr.AddTimedAction(new TimedAction(new Action<Vector3, int, int, int>(PlayFX), pos, cat, subcat, order), delay);
	}
	
	public void PlayDelayedFXShow(Vector3 pos, int cat, int subcat, int order, string clip, float delay)
	{
		_updateMgr.AddTimedAction(new TimedAction(new Action<Vector3, int, int, int, string>(PlayAnimFX), pos, cat, subcat, order, clip), delay);
	}
	
	public void PlayParticleFX(Vector3 pos, int cat)
	{
		PlayFX(pos, cat, 0, (int)WorldOrder.FX);
	}
	
	/// <summary>
	/// The animation is stopped after time and the effect stays shown for a further stopTime before
	/// release, so with 1 and 0.5 it is pooled after 1.5 s.
	/// </summary>
	public void PlayParticleStopFXForceTime(Vector3 pos, int cat, int subcat, int order, float time, float stopTime)
	{
		VisualFX fx = ShowFX(pos, cat, subcat, order);
		fx.PlayAnim(null);
		_updateMgr.AddTimedAction(new TimedAction(fx.GetVisual().GetGameObject().animation.Stop), time);
		PutFXAfter(fx, time + stopTime);
	}
	
	public void PlaySmokeFX(Vector3 pos)
	{
		PlayFX(pos, (int)PoolManager.FXCAT.SMOKE, 0, (int)WorldOrder.FX);
	}
	
	/// <summary>
	/// Packs an effect as x = category, y = subcategory and z = order. An x of -1 means the type
	/// has no death effect, and unlisted types get the bad-combine effect.
	/// </summary>
	public Vector3 GetDieFX(int type)
	{
		switch (type)
		{
			case (int)EnemyType.FIRE:
				return new Vector3((int)PoolManager.FXCAT.SMOKE, 0, (int)WorldOrder.FX);
			case (int)EnemyType.BOMB:
			case (int)EnemyType.ELEC:
			case (int)Spawn.TYPE.POISON:
				return new Vector3((int)PoolManager.FXCAT.EXPLODE, 0, (int)WorldOrder.FX);
			case (int)EnemyType.GHOST:
			case (int)EnemyType.CUPCAKE:
			case (int)EnemyType.PIG:
			case (int)EnemyType.BOSS:
				return new Vector3(-1, 0, 0);
		}
		return new Vector3((int)PoolManager.FXCAT.COMBINEBAD, 0, (int)WorldOrder.FX);
	}
	
	/// <summary>
	/// Uses the same packing as GetDieFX. Types not listed get the pig hit effect.
	/// </summary>
	public Vector3 GetHitFX(int type)
	{
		switch (type)
		{
			case (int)EnemyType.BOMB:
				return new Vector3((int)PoolManager.FXCAT.HIT_FX, (int)PoolManager.HITFX.BOMB, (int)WorldOrder.FX);
			case (int)EnemyType.ELEC:
				return new Vector3((int)PoolManager.FXCAT.HIT_FX, (int)PoolManager.HITFX.MEGABOMB, (int)WorldOrder.FX);
			case (int)EnemyType.BOSS:
				return new Vector3((int)PoolManager.FXCAT.HIT_FX, (int)PoolManager.HITFX.BOSS_HEAD, (int)WorldOrder.FX);
		}
		return new Vector3((int)PoolManager.FXCAT.HIT_FX, (int)PoolManager.HITFX.PIG, (int)WorldOrder.FX);
	}
	
	public void ScreenShake(float time, Vector3 dist)
	{
		_worldShaker.Shake(time, dist, _updateMgr);
	}
	
	public void GUIScreenShake(float time, Vector3 dist)
	{
		_guiShaker.Shake(time, dist, _updateMgr);
	}
	
	#endregion
	
	#region level
	
	public void PlayLevel(UserLevelData data, int world, bool bonus, int index)
	{
		PlayLevel(data, world, bonus, index, false);
	}
	
	/// <summary>
	/// Clears the previous level's spawns and disposes its Level before loading the new one. The
	/// HUD is created once and reused, and every per-level flag and timer is reset before spawns
	/// start.
	/// </summary>
	public void PlayLevel(UserLevelData data, int world, bool bonus, int index, bool retry)
	{
		DisposeLevelSpawns();
		if (_level != null)
		{
			_level.Dispose();
		}
		_levelData = data;
		_world = world;
		_bonus = bonus;
		_levelIndex = index;
		_currentWorld = world;
		
		_level = new Level();
		_level.Load(worldMgr.GetLevelPath(world, bonus, index));
		
		ShowLevelBG(world);
		if (_hud == null)
		{
			_hud = new LevelHUD(this, _level);
		}
		_hud.Show();
		_hud.SetHearts(HEARTS);
		_hud.EnableMoveUI();
		// Numbers count across worlds: normal world 1 index 4 reads "LEVEL 5", and bonus world 2
		// index 1 gives (1*2)+1+1 = "BONUS 4".
		_hud.SetLevelText(bonus ? "BONUS " + ((world - 1) * 2 + index + 1) : "LEVEL " + ((world - 1) * WorldManager.NUM_LEVELS + index + 1));
		_levelTextTime = LEVEL_TEXT_TIME;
		_screen = _hud;
		
		// Each face returns to the lane matching its index.
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].slotPos = i;
			_faces[i].SetPos(GetFacePos(i));
			_faces[i].Init();
		}
		
		_score = 0;
		_health = HEARTS;
		_spawnsDone = false;
		_bossActive = false;
		_bossDefeated = false;
		_saveMeUsed = false;
		_animPlayingTime = 0;
		_timeScale = 1f;
		_timeDilationLeft = 0;
		_moveBlocked = false;
		_tuteWaitDir = 0;
		_topBar.SetState((int)TopBar.MODE.LEVEL);
		_topBar.SetScore(0);
		
		user.TriggerPlayedLevelOne();
		_level.StartSpawns(0);
		_playing = true;
		// A fresh start stays paused behind the entry card and leaves music off. A retry runs
		// straight away and starts music.
		_paused = !retry;
		_music = _levelMusic;
		// The new level is revealed by zooming the circle overlay out from the screen centre.
		DoLevelTransitionOut(levelTransCircle);
		
		if (retry)
		{
			StartMusic();
		}
		else
		{
			//the level waits behind its card until play is clicked
			LevelEnter enter = new LevelEnter(_levelSelect);
			enter.Show(data, world, bonus, index);
			_dialogs.Add(enter);
		}
	}
	
	/// <summary>
	/// World is 1-based, and world 3 loads "models/bg/level_bg_003.jpg". Backgrounds are loaded
	/// once and only shown or hidden afterwards.
	/// </summary>
	private void ShowLevelBG(int world)
	{
		if (_levelBG[world - 1] == null)
		{
			_levelBG[world - 1] = (Visual)GetGUIManager().GetEntity("models/bg/level_bg_00" + world + ".jpg");
			_levelBG[world - 1].SetPos(new Vector3(160, -100, 240));
		}
		_levelBG[world - 1].Show();
	}
	
	public void HideLevelBG(int world)
	{
		_levelBG[world - 1].Hide();
	}
	
	/// <summary>
	/// Lane x is lane times MOUTH_SPACING_X minus MOUTH_POS_X. TouchFaces inverts this same
	/// formula.
	/// </summary>
	private Vector3 GetFacePos(int lane)
	{
		return new Vector3(lane * GobbleFace.MOUTH_SPACING_X - GobbleFace.MOUTH_POS_X, 0, GobbleFace.MOUTH_MODEL_Z);
	}
	
	/// <summary>
	/// Linear search by current lane. Returns null if no face sits in that lane.
	/// </summary>
	private GobbleFace GetFaceInLane(int lane)
	{
		for (int i = 0; i < NUM_FACES; i++)
		{
			if (_faces[i].slotPos == lane)
			{
				return _faces[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Every face shifts by dir and wraps around. With dir 1, the face in lane 3 goes to 4, is
	/// flagged as passing under and lands in lane 0; with dir -1, lane 0 becomes (-1 + 4) % 4 = 3.
	/// Adding NUM_FACES keeps the result non-negative for moves of up to NUM_FACES lanes.
	/// </summary>
	public void MoveFaces(int dir)
	{
		if (!IsLevelRunning() || _moveBlocked || _animPlayingTime > 0)
		{
			return;
		}
		
		for (int i = 0; i < NUM_FACES; i++)
		{
			int lane = _faces[i].slotPos + dir;
			bool under = lane < 0 || lane >= NUM_FACES;
			lane = (lane + NUM_FACES) % NUM_FACES;
			_faces[i].slotPos = lane;
			_faces[i].SetWayPoint(GetFacePos(lane), under);
		}
		PlaySFX(_moveFaceSFX);
		
		// A blocking tutorial step ends only when the move goes in the awaited direction; any
		// other move still shifts the faces.
		if (_tuteWaitDir == dir)
		{
			_tuteWaitDir = 0;
			_hud.HideLevelText();
		}
	}
	
	/// <summary>
	/// Converts the touch to the nearest lane with the inverse of GetFacePos, then rejects it if it
	/// falls outside that mouth's hit box in x or z. A hit exactly on the lane 2 mouth centre
	/// rounds to 2.
	/// </summary>
	private void TouchFaces(Vector3 hitPoint)
	{
		float x = hitPoint.x - 160;
		int lane = Mathf.RoundToInt((x + GobbleFace.MOUTH_POS_X) / GobbleFace.MOUTH_SPACING_X);
		if (lane < 0 || lane >= NUM_FACES
			|| Mathf.Abs(x - (lane * GobbleFace.MOUTH_SPACING_X - GobbleFace.MOUTH_POS_X)) > GobbleFace.MOUTH_HIT_WIDTH * 0.5f
			|| Mathf.Abs(hitPoint.z - GobbleFace.MOUTH_Z) > GobbleFace.MOUTH_HIT_HEIGHT * 0.5f)
		{
			return;
		}
		
		// Taps beyond the bubble cap are ignored, without sound or animation.
		if (_bubbles.Count >= Bubble.BUBBLE_MAX_NUM)
		{
			return;
		}
		
		GobbleFace face = GetFaceInLane(lane);
		Bubble b = poolMgr.GetBubble();
		// The bubble takes the colour of the face that is in the lane at the moment of the tap.
		b.Init(lane, face.color);
		_bubbles.Add(b);
		face.OnAnimTrigger((int)GobbleFace.ANIM.BUBBLE);
		PlaySFX(_bubbleShootSFX);
	}
	
	public void SpawnEnemy(int color, int slotPos, float lagTime, Spawn s)
	{
		GetEnemy(color, s.type).Init(slotPos, GetLevelSpeed(), lagTime, s);
	}
	
	/// <summary>
	/// Same as SpawnEnemy but with no lag, starting partway along its path at the given fraction.
	/// </summary>
	public void SpawnEnemyPercent(int color, int slotPos, float percent, Spawn s)
	{
		Enemy e = GetEnemy(color, s.type);
		e.Init(slotPos, GetLevelSpeed(), 0, s);
		e.SetElapsedPercent(percent);
	}
	
	private Enemy GetEnemy(int color, int type)
	{
		//coloured types asked without a colour get a random one
		if (color < 0 && type <= (int)Spawn.TYPE.CAKE && type != (int)Spawn.TYPE.GHOST)
		{
			color = UnityEngine.Random.Range(0, NUM_FACES);
		}
		// The enemy is added to the list before Init runs, so it is updated and can be hit from
		// the next frame on.
		Enemy e = poolMgr.GetEnemy(color, type);
		_enemies.Add(e);
		return e;
	}
	
	private int GetLevelSpeed()
	{
		// A level speed of zero or less falls back to 150.
		return _level.speed > 0 ? _level.speed : DEFAULT_SPEED;
	}
	
	public float GetSpeedMultiplier(int type)
	{
		switch (type)
		{
			case (int)EnemyType.FIRE:
				return 1.2f;
			case (int)EnemyType.BOMB:
			case (int)EnemyType.ELEC:
				return 0.8f;
		}
		return 1f;
	}
	
	public Wave GetWave(string wave)
	{
		return _level.GetWave(wave);
	}
	
	/// <summary>
	/// Reopening _spawnsDone lets Update step the level again so the inserted wave gets played.
	/// </summary>
	public void SpawnWave(Wave wave)
	{
		_level.InsertWave(wave);
		_spawnsDone = false;
	}
	
	public void OnDynamicWavesFinished()
	{
		PlayFX(new Vector3(0, 0, 300), (int)PoolManager.FXCAT.TEXT, (int)PoolManager.FXTXT.GO, (int)WorldOrder.FX_TOP);
	}
	
	/// <summary>
	/// The first pass moves each live enemy, teleports it at most once, and has it eaten on
	/// arrival. Enemies killed here stay in the list until ClearDeadEnemies runs later in Update.
	/// </summary>
	private void UpdateEnemies(float deltaTime)
	{
		for (int i = 0; i < _enemies.Count; i++)
		{
			Enemy e = _enemies[i];
			if (e.dead)
			{
				continue;
			}
			e.Update(deltaTime);
			// Teleport fires when a not-yet-teleported enemy in the blue lane reaches the blue
			// portal's fraction. With _tpBlueLane at -1 the lane never matches.
			if (!e.teleported && e.slotPos == _tpBlueLane && e.elapsedPercent >= _tpBluePos)
			{
				Teleport(e);
			}
			// An enemy whose moveTime has reached zero has arrived at the faces and is eaten.
			if (e.moveTime == 0)
			{
				Eat(e);
			}
		}
		
		//enemies in one lane that meet: one slowed down (bubbled, hit) or hovering is caught by the one above it
		for (int i = 0; i < _enemies.Count; i++)
		{
			Enemy lower = _enemies[i];
			// Lower enemies falling at full rate are skipped unless their type is CUPCAKE or
			// later.
			if (lower.dead || (lower.GetFallRate() >= 1f && lower.type < (int)EnemyType.CUPCAKE))
			{
				continue;
			}
			for (int j = 0; j < _enemies.Count; j++)
			{
				Enemy upper = _enemies[j];
				float dist = upper.GetPos().z - lower.GetPos().z;
				// The pair is only tested when both enemies are alive, in the same lane, and the
				// upper one is 0 to 30 units higher in z.
				if (upper == lower || upper.dead || lower.dead || upper.slotPos != lower.slotPos || dist < 0 || dist > ENEMY_HIT_DIST)
				{
					continue;
				}
				// For types from CUPCAKE on, the lower enemy handles the hit; otherwise the upper
				// one does.
				if (lower.type >= (int)EnemyType.CUPCAKE)
				{
					lower.EnemyHit(upper);
				}
				else
				{
					upper.EnemyHit(lower);
				}
			}
		}
	}
	
	/// <summary>
	/// A wrong eat is one that is on fire, has negative points or does not match the face colour.
	/// It costs losePoints of health, and the hearts show the ceiling clamped at zero, so 1.5 shows
	/// 2 and -0.5 shows 0. A right eat adds points times 1000. Either way the enemy dies.
	/// </summary>
	private void Eat(Enemy e)
	{
		GobbleFace face = GetFaceInLane(e.slotPos);
		Vector3 pos = e.GetPos();
		if (e.onFire || e.points < 0 || e.color != face.color)
		{
			face.EatWrong();
			PlayFX(pos, e.onFire ? (int)PoolManager.FXCAT.EAT_WRONG_FIRE : (int)PoolManager.FXCAT.EAT_WRONG, 0, (int)WorldOrder.FX);
			PlaySFX(_enemyIncorrectSFX);
			ScreenShake(0.3f, new Vector3(0.5f, 0, 0.5f));
			_health -= e.losePoints;
			_hud.SetHearts(Mathf.CeilToInt(Mathf.Max(_health, 0)));
		}
		else
		{
			face.EatCorrect();
			PlayFX(pos, (int)PoolManager.FXCAT.EAT_CORRECT, face.color, (int)WorldOrder.FX);
			PlaySFX(_enemyMatchSFX);
			_score += (int)(e.points * SCORE_PER_POINT);
			_topBar.SetScore(_score);
		}
		e.OnEat();
		e.Die(false, false);
	}
	
	/// <summary>
	/// Effects play at both the entry and exit points, and the flag stops the same enemy from
	/// teleporting again.
	/// </summary>
	private void Teleport(Enemy e)
	{
		PlayFX(e.GetPos(), (int)PoolManager.FXCAT.TP_IN, (int)TeleportersSpawn.TP_COLOR.BLUE, (int)WorldOrder.FX);
		e.SetSlotPos(_tpOrangeLane, _tpOrangePos);
		e.teleported = true;
		PlayFX(e.GetPos(), (int)PoolManager.FXCAT.TP_OUT, (int)TeleportersSpawn.TP_COLOR.ORANGE, (int)WorldOrder.FX);
	}
	
	/// <summary>
	/// The loop runs backwards because PopBubble removes entries from the list. A bubble whose
	/// Update returns true has expired, and a bubble that already has a target skips the hit test.
	/// </summary>
	private void UpdateBubbles(float deltaTime)
	{
		for (int i = _bubbles.Count - 1; i >= 0; i--)
		{
			Bubble b = _bubbles[i];
			if (b.Update(deltaTime))
			{
				PopBubble(b);
				continue;
			}
			if (b.target != null)
			{
				continue;
			}
			
			// Picks the live enemy in the bubble's lane with the smallest z within reach.
			// BubbleHit then decides whether that enemy takes the bubble.
			Enemy hit = null;
			for (int j = 0; j < _enemies.Count; j++)
			{
				Enemy e = _enemies[j];
				if (!e.dead && e.slotPos == b.slotPos && e.GetPos().z - b.GetPos().z <= BUBBLE_HIT_DIST
					&& (hit == null || e.GetPos().z < hit.GetPos().z))
				{
					hit = e;
				}
			}
			if (hit != null && hit.BubbleHit(b))
			{
				b.Die();
				PopBubble(b);
			}
		}
	}
	
	/// <summary>
	/// The tongue effect shows only when animOnDeath is set. The bubble is then cleared, removed
	/// from the list and pooled.
	/// </summary>
	private void PopBubble(Bubble b)
	{
		if (b.animOnDeath)
		{
			PlayFX(b.GetPos(), (int)PoolManager.FXCAT.TONGUE, 0, (int)WorldOrder.FX);
		}
		b.Clear();
		_bubbles.Remove(b);
		poolMgr.PutBubble(b);
	}
	
	/// <summary>
	/// Pops only bubbles without a target; bubbles already attached to an enemy are left alone.
	/// </summary>
	public void KillBubbles()
	{
		for (int i = _bubbles.Count - 1; i >= 0; i--)
		{
			if (_bubbles[i].target == null)
			{
				PopBubble(_bubbles[i]);
			}
		}
	}
	
	private void ClearDeadEnemies()
	{
		for (int i = _enemies.Count - 1; i >= 0; i--)
		{
			if (_enemies[i].dead)
			{
				ClearEnemy(_enemies[i]);
			}
		}
	}
	
	private void ClearEnemy(Enemy e)
	{
		e.Clear();
		_enemies.Remove(e);
		poolMgr.PutEnemy(e);
	}
	
	/// <summary>
	/// Kills live enemies of types before CUPCAKE, scoring only those with positive points: 0.5
	/// points at multiplier 2 gives 1000. The bodies are pooled by ClearDeadEnemies on the next
	/// running Update.
	/// </summary>
	public void KillActiveEnemiesGiveScore(float multiplier)
	{
		for (int i = 0; i < _enemies.Count; i++)
		{
			Enemy e = _enemies[i];
			if (!e.dead && e.type < (int)EnemyType.CUPCAKE)
			{
				if (e.points > 0)
				{
					_score += (int)(e.points * SCORE_PER_POINT * multiplier);
				}
				e.Die();
			}
		}
		_topBar.SetScore(_score);
	}
	
	/// <summary>
	/// Removes everything without scoring. Bubbles are popped with their tongue effect suppressed,
	/// and any darkness and teleporters are ended.
	/// </summary>
	public void DisposeLevelSpawns()
	{
		for (int i = _enemies.Count - 1; i >= 0; i--)
		{
			ClearEnemy(_enemies[i]);
		}
		for (int i = _bubbles.Count - 1; i >= 0; i--)
		{
			_bubbles[i].animOnDeath = false;
			PopBubble(_bubbles[i]);
		}
		DoDarknessAction((int)DarknessSpawn.DKS_TYPE.END);
		DoTeleportersAction((int)TeleportersSpawn.TP_TYPE.END, 0, 0, 0, 0);
	}
	
	/// <summary>
	/// Expects a level to have been started, since it hides the HUD and disposes _level.
	/// </summary>
	public void OnLevelModeLeave()
	{
		_playing = false;
		_paused = false;
		DisposeLevelSpawns();
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].Clear();
		}
		ClearScreen(_hud);
		_hud.Hide();
		_level.Dispose();
		_level = null;
	}
	
	/// <summary>
	/// A scale of 0.5 for 2 runs the level at half speed for 2 real seconds.
	/// </summary>
	public void DoTimeDilation(float scale, float time)
	{
		_timeScale = scale;
		_timeDilationLeft = time;
	}
	
	public void SetAnimPlaying(float time)
	{
		// Keeps the longer block, so a call of 0.5 while 1.0 remains leaves 1.0.
		_animPlayingTime = Mathf.Max(_animPlayingTime, time);
	}
	
	/// <summary>
	/// The move type and the banner text are handled independently. Each tutorial text sets its
	/// timer to 0, so the banner stays up until a matching move or UNBLOCK hides it.
	/// </summary>
	public void DoTuteFinger(int type, int text, int value, bool block)
	{
		switch (type)
		{
			case (int)TuteFingerSpawn.TUTE_TYPE.MOVE:
				_moveBlocked = false;
				_hud.EnableMoveUI();
				_hud.FlashMoveUI(value);
				if (block)
				{
					//hold the level until the player makes the move
					_tuteWaitDir = value > 1 ? 1 : -1;
				}
				break;
			case (int)TuteFingerSpawn.TUTE_TYPE.BLOCK:
				_moveBlocked = true;
				_hud.DisableMoveUI();
				break;
			case (int)TuteFingerSpawn.TUTE_TYPE.UNBLOCK:
				_moveBlocked = false;
				_hud.EnableMoveUI();
				_hud.HideLevelText();
				break;
		}
		
		switch (text)
		{
			case (int)TuteFingerSpawn.TUTE_TEXT.MATCH_COLOR:
				_hud.SetLevelText("MATCH THE COLORS!");
				_levelTextTime = 0;
				break;
			case (int)TuteFingerSpawn.TUTE_TEXT.BUBBLE_FIRE:
				_hud.SetLevelText("TAP TO BUBBLE THE FIRE!");
				_levelTextTime = 0;
				break;
			case (int)TuteFingerSpawn.TUTE_TEXT.SMASH_PIG:
				_hud.SetLevelText("BUBBLE THE PIGGY!");
				_levelTextTime = 0;
				break;
		}
	}
	
	/// <summary>
	/// END removes the darkness only if it exists. Any other type starts it only if none is
	/// showing, so repeated starts create a single overlay.
	/// </summary>
	public void DoDarknessAction(int type)
	{
		if (type == (int)DarknessSpawn.DKS_TYPE.END)
		{
			if (_darkness != null)
			{
				PutFX(_darkness);
				_darkness = null;
				PlaySFX(_darknessOutSFX);
			}
		}
		else if (_darkness == null)
		{
			_darkness = ShowFX(new Vector3(0, 100, 300), (int)PoolManager.FXCAT.DARKNESS, (int)PoolManager.FXDKNS.EASY, (int)WorldOrder.FX_TOP);
			_darkness.PlayAnim(null);
			PlaySFX(_darknessInSFX);
		}
	}
	
	/// <summary>
	/// Any existing portal pair is removed first, so at most one pair exists. Incoming lanes are
	/// 1-based: blueLane 2 becomes lane 1.
	/// </summary>
	public void DoTeleportersAction(int type, int blueLane, float bluePos, int orangeLane, float orangePos)
	{
		if (_portalBlue != null)
		{
			PutFX(_portalBlue);
			PutFX(_portalOrange);
			_portalBlue = null;
			_portalOrange = null;
		}
		_tpBlueLane = -1;
		if (type == (int)TeleportersSpawn.TP_TYPE.END)
		{
			return;
		}
		
		_tpBlueLane = blueLane - 1;
		_tpBluePos = bluePos;
		_tpOrangeLane = orangeLane - 1;
		_tpOrangePos = orangePos;
		_portalBlue = ShowFX(GetLanePos(_tpBlueLane, bluePos), (int)PoolManager.FXCAT.TELEPORTERS, (int)TeleportersSpawn.TP_COLOR.BLUE, (int)WorldOrder.FX);
		_portalOrange = ShowFX(GetLanePos(_tpOrangeLane, orangePos), (int)PoolManager.FXCAT.TELEPORTERS, (int)TeleportersSpawn.TP_COLOR.ORANGE, (int)WorldOrder.FX);
	}
	
	/// <summary>
	/// The fraction is squared before interpolating, so 0.5 places the point a quarter of the way
	/// from SPAWN_Z to TARGET_Z.
	/// </summary>
	private Vector3 GetLanePos(int lane, float percent)
	{
		return new Vector3(GetFacePos(lane).x, 50, Mathf.Lerp(Enemy.SPAWN_Z, Enemy.TARGET_Z, percent * percent));
	}
	
	public void TimeOutPortal(Vector3 pos)
	{
		PlayAnimFX(pos + new Vector3(-160, -50, 0), (int)PoolManager.FXCAT.SPAWN_HOLE, 0, (int)WorldOrder.FX_TOP, "spawn_hole_open");
	}
	
	public void OnSpawnerTimedOut()
	{
		PlaySFX(spawnerCloseSFX);
	}
	
	/// <summary>
	/// The coin button is updated with the new total from the profile.
	/// </summary>
	public void AddCoins(int coins)
	{
		user.AddCoins(coins);
		_topBar.GetCoinButton().SetValue(user.GetCoins().ToString());
		_topBar.QuickAnimInCoins();
	}
	
	/// <summary>
	/// Only ever raises health, never lowers it.
	/// </summary>
	public void SetStarState(int hearts)
	{
		if (_health < hearts)
		{
			_health = hearts;
			_hud.SetHearts(hearts);
		}
	}
	
	public void EndOfLevelReached()
	{
		_bossActive = true;
	}
	
	public void BossDefeatedAtEndOfLevel()
	{
		_bossDefeated = true;
	}
	
	/// <summary>
	/// True only for the last normal level of the last world.
	/// </summary>
	public bool OnLastBossLevel()
	{
		return _world == WorldManager.NUM_WORLDS && !_bonus && _levelIndex == WorldManager.NUM_LEVELS - 1;
	}
	
	/// <summary>
	/// Clamped to 0..1, so 30 of 120 gives 0.25. A level with no length counts as complete.
	/// </summary>
	private float GetProgress()
	{
		return _level.totalLength > 0 ? Mathf.Clamp01(_level.currentProgress / _level.totalLength) : 1f;
	}
	
	/// <summary>
	/// Pausing stops Update, so this runs once per loss of all health. The first time it offers a
	/// save-me dialog; the second time the level ends in failure.
	/// </summary>
	private void OnHealthGone()
	{
		_paused = true;
		KillBubbles();
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].OnAnimTrigger((int)GobbleFace.ANIM.FAIL);
		}
		
		if (_saveMeUsed)
		{
			EndLevelFail(false);
			return;
		}
		_saveMeUsed = true;
		SaveMeDialog d = new SaveMeDialog(this);
		d.Show(SAVE_ME_COST, GetProgress(), _levelIndex + 1, _world, _bonus, _score);
		_dialogs.Add(d);
	}
	
	/// <summary>
	/// Refills health and unpauses the level, so Update resumes stepping it.
	/// </summary>
	public void StarcakeContinue()
	{
		_health = HEARTS;
		_hud.SetHearts(HEARTS);
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].OnAnimTrigger((int)GobbleFace.ANIM.SAVEME);
		}
		_paused = false;
	}
	
	public void StarcakeEndLevel()
	{
		EndLevelFail(true);
	}
	
	/// <summary>
	/// Stars are the health ceiling with a floor of 1: 2.3 health gives 3 and 0.5 gives 1.
	/// firstTime is read before completed is set, so it reflects the state before this win.
	/// </summary>
	private void EndLevelSuccess()
	{
		_playing = false;
		KillBubbles();
		StopMusic();
		PlaySFX(_levelWinSFX);
		_music = _winMusic;
		for (int i = 0; i < NUM_FACES; i++)
		{
			_faces[i].OnAnimTrigger((int)GobbleFace.ANIM.WIN);
		}
		
		int stars = Mathf.Max(1, Mathf.CeilToInt(_health));
		bool firstTime = !_levelData.completed;
		_levelData.completed = true;
		_levelData.NewScore(stars);
		user.UpdateWorldCompleted(_world);
		user.SaveLevelData();
		
		_topBar.SetState(OnLastBossLevel() ? (int)TopBar.MODE.GAME_WIN : (int)TopBar.MODE.LEVEL_END);
		ShowLevelEnd(true, stars, firstTime);
		_levelEnd.DoSuccessAnimSequence();
	}
	
	/// <summary>
	/// Clears all spawns and reports progress through the level in place of stars.
	/// </summary>
	private void EndLevelFail(bool afterSaveMe)
	{
		_playing = false;
		DisposeLevelSpawns();
		StopMusic();
		PlaySFX(_levelLoseSFX);
		_music = _loseMusic;
		
		_topBar.SetState((int)TopBar.MODE.LEVEL_END);
		ShowLevelEnd(false, GetProgress(), false);
		if (afterSaveMe)
		{
			_levelEnd.DoSaveMeToEndFailSequence();
		}
		else
		{
			_levelEnd.DoLevelToEndFailSequence();
		}
	}
	
	/// <summary>
	/// Created once and reused. The level index is passed 1-based as the displayed level number.
	/// </summary>
	private void ShowLevelEnd(bool success, float percentDone, bool firstTime)
	{
		if (_levelEnd == null)
		{
			_levelEnd = new LevelEnd(this);
		}
		ClearScreen(_hud);
		_screen = _levelEnd;
		_levelEnd.Show(success, percentDone, _score, _levelData, _world, _bonus, _levelIndex + 1, _hud, _topBar, firstTime);
	}
	
	#endregion
}
