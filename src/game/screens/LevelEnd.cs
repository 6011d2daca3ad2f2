/*
 * Runs the end-of-level screen for a win or a loss. Show reads ten positional arguments, picks the
 * pass or fail interface, sets its labels, works out the coins earned from the score and adds them
 * to the user at once. The caller then runs one of three sequence methods; each hides widgets by
 * scaling them to zero and queues timed actions through AddTA that bring them back with sounds,
 * particles and counters. While a sequence runs, _animPlaying makes DoTouch ignore input until
 * OnAnimFinished saves the user data. Show must come before any sequence method, since the
 * sequences read _coinsWon, _score, _lHUD and _tBar, which only Show sets.
 */
using System;
using gui;
using gui.update;
using sfx.lookup;
using sfx.playback;
using update;
using UnityEngine;

namespace game.screens
{
	public class LevelEnd : GameScreen
	{
		#region Private Classes

		/// <summary>
		/// Five-argument delegate used to wrap _mode.PlayAnimFX in a TimedAction. Inside this
		/// class, Action with five type arguments resolves to this nested type.
		/// </summary>
		public delegate void Action<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

		#endregion
		#region Private Member Variables

		/// <summary>
		/// Scale each star is set to when it lands. Every sequence first scales the stars to 0, so
		/// without this step a star would stay invisible.
		/// </summary>
		private const float STAR_SCALE = 0.54f;

		/// <summary>
		/// Both interfaces stay loaded for the screen's lifetime. Show displays one of them and
		/// hides the other.
		/// </summary>
		private Interface _interPass;
		private Interface _interFail;

		/// <summary>
		/// Set by Show. DoTouch uses it to route touches to the shown interface, and
		/// OnLevelSelectClick uses it to pick which button the transition starts from.
		/// </summary>
		public bool success;

		/// <summary>
		/// Kept from Show so that retry and level select can restart or leave the same level.
		/// </summary>
		private UserLevelData _levelData;
		private int _world;
		private int _level;
		private bool _bonus;

		// Pass gui's.
		private TextVisual _winCoinsText;
		private TextVisual _winWorldText;
		private Visual _winCoinsPanel;
		private Visual _winStarPanel;
		private Visual _winStar1;
		private Visual _winStar2;
		private Visual _winStar3;
		private Visual _winBlackGradient;
		private Button _winNextBtn;
		private Button _winRetryBtn;

		// Fail gui's.
		private TextVisual _failCoinsText;
		private TextVisual _failTipText;
		private TextVisual _failWorldText;
		private Visual _failBlackGradient;
		private Visual _failCoinsPanel;
		private Visual _failProgressPanel;
		private Bar _failProgressBar;
		private Button _failMenuBtn;
		private Button _failRetryBtn;

		/// <summary>
		/// True from the start of a sequence until OnAnimFinished runs. DoTouch returns null the
		/// whole time, so the buttons cannot be pressed halfway through the animation.
		/// </summary>
		private bool _animPlaying;

		/// <summary>
		/// These three updaters are built once and re-armed with Init by each sequence. The
		/// sequences then schedule them onto the update manager.
		/// </summary>
		private TextUpdate _scoreTextUpdate;
		private TextCountUpdate _coinTextUpdate;
		private TextUpdate _bottomCoinTextUpdate;

		// Passed in from HUD.
		private LevelHUD _lHUD;
		private TopBar _tBar;
		private float _percentDone;
		private int _score;
		private int _coinsWon;
		private bool _justCompleted;

		/// <summary>
		/// Holds the channel returned when the count sound starts, so StopCoinCountSFX can stop
		/// that same playback when the count ends.
		/// </summary>
		private Channel _coinCountPlaying;

		#endregion
		#region Constructor

		public LevelEnd(GameMode mode) : base(mode)
		{
			// The callback index order differs between the two interfaces: on the pass screen
			// index 0 goes to level select, and on the fail screen index 0 goes to retry.
			_interPass = _mode.GetGUIManager().GetInterface("models/gui/interface/endoflevel");
			_interPass.AddCallBack(0, OnLevelSelectClick);
			_interPass.AddCallBack(1, OnTryAgainClick);

			_interFail = _mode.GetGUIManager().GetInterface("models/gui/interface/levelfail");
			_interFail.AddCallBack(0, OnTryAgainClick);
			_interFail.AddCallBack(1, OnLevelSelectClick);

			// Win ends
			_winWorldText = (TextVisual) _interPass.GetChild(18);
			_winCoinsText = (TextVisual) _interPass.GetChild(3);
			_winCoinsPanel = (Visual) _interPass.GetChild(2);
			_winStarPanel = (Visual) _interPass.GetChild(17);
			_winStar1 = (Visual) _interPass.GetChild(7);
			_winStar2 = (Visual) _interPass.GetChild(8);
			_winStar3 = (Visual) _interPass.GetChild(9);
			_winBlackGradient = (Visual) _interPass.GetChild(19);
			_winNextBtn = (Button) _interPass.GetChild(0);
			_winRetryBtn = (Button) _interPass.GetChild(1);

			// Fail Ends
			_failCoinsText = (TextVisual) _interFail.GetChild(5);
			_failTipText = (TextVisual) _interFail.GetChild(9);
			_failWorldText = (TextVisual) _interFail.GetChild(10);
			_failBlackGradient = (Visual) _interFail.GetChild(11);
			_failCoinsPanel = (Visual) _interFail.GetChild(4);
			_failProgressPanel = (Visual) _interFail.GetChild(6);
			_failProgressBar = (Bar) _interFail.GetChild(7);
			_failRetryBtn = (Button) _interFail.GetChild(0);
			_failMenuBtn = (Button) _interFail.GetChild(1);

			AddAnimsToButton(_interPass, 0);
			AddAnimsToButton(_interPass, 1);
			AddAnimsToButton(_interFail, 0);
			AddAnimsToButton(_interFail, 1);

			// Add button anims.
			AddActionsToButton((Button) _interPass.GetChild(0));
			AddActionsToButton((Button) _interPass.GetChild(1));
			AddActionsToButton((Button) _interFail.GetChild(0));
			AddActionsToButton((Button) _interFail.GetChild(1));

			// Pass hide animations.
			AddAnimToGO(_winBlackGradient.GetGameObject(), (int)gui.Manager.ANIM.LVL_TRANS_FADE_IN, 960f, 960f, true);
			AddAnimToVisual(_winStarPanel							, (int)gui.Manager.ANIM.POP_IN_2D, true);
			AddAnimToGO(_winWorldText.GetGameObject()				, (int)gui.Manager.ANIM.POP_IN_2D, _winWorldText.GetSizeX(), _winWorldText.GetSizeZ(), true);
			AddAnimToGO(_winCoinsPanel.GetGameObject()				, (int)gui.Manager.ANIM.POP_IN_2D, _winCoinsPanel.GetSize().x, _winCoinsPanel.GetSize().z, true);

			// Fail hide animations.
			AddAnimToGO(_failBlackGradient.GetGameObject()			, (int)gui.Manager.ANIM.LVL_TRANS_FADE_IN, 960f, 960f, true);
			AddAnimToVisual(_failProgressPanel						, (int)gui.Manager.ANIM.POP_IN_2D, true);
			AddAnimToVisual(_failCoinsPanel							, (int)gui.Manager.ANIM.POP_IN_2D, true);
			AddAnimToGO(_failProgressBar.GetGameObject()			, (int)gui.Manager.ANIM.POP_IN_2D, 1f, 1f, true);
			AddAnimToGO(_failWorldText.GetGameObject()				, (int)gui.Manager.ANIM.POP_IN_2D, _failWorldText.GetSizeX(), _failWorldText.GetSizeZ(), true);
			AddAnimToGO(_failTipText.GetGameObject()				, (int)gui.Manager.ANIM.POP_IN_2D, _failTipText.GetSizeX(), _failTipText.GetSizeZ(), true);

			// Updatables.
			_scoreTextUpdate = new TextUpdate();
			_coinTextUpdate = new TextCountUpdate();
			_bottomCoinTextUpdate = new TextUpdate();

			// Only these two buttons get the buttonUpNiceSFX click sound; the retry buttons keep
			// whatever the interface gives them.
			_failMenuBtn.clickSFX = _mode.buttonUpNiceSFX;
			_winNextBtn.clickSFX = _mode.buttonUpNiceSFX;
		}

		#endregion
		#region Override Methods

		public override void Dispose()
		{
			// Removes both interfaces by the same paths the constructor loaded them with. _inter
			// is also cleared, because after Show it points at one of these two objects.
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/endoflevel");
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/levelfail");

			_interPass.Dispose();
			_interPass = null;

			_interFail.Dispose();
			_interFail = null;

			_levelData = null;
			_inter = null;

			base.Dispose();
		}

		/// <summary>
		/// Must be called before Dispose, which nulls both interface fields; after Dispose this
		/// would throw a NullReferenceException.
		/// </summary>
		public void UnloadAssets(gui.Manager mgr)
		{
			_interPass.UnloadAssets(mgr);
			_interFail.UnloadAssets(mgr);
		}

		/// <summary>
		/// Set up the level end transition. This is used to setup the win/lose
		/// screen and give the coins won.
		/// </summary>
		public override void Show(params object[] args)
		{
			// The arguments are positional and cast directly, so a missing slot or a wrong type
			// throws. On a loss, index 1 drives the progress bar and tip text; in
			// DoSuccessAnimSequence the same value picks the star count.
			success = (bool) args[0];
			_percentDone = (float) args[1];
			_score = (int) args[2];
			UserLevelData levelData = (UserLevelData) args[3];
			int world = (int) args[4];
			bool bonus = (bool) args[5];
			int level = (int) args[6];
			_lHUD = (LevelHUD) args[7];
			_tBar = (TopBar) args[8];
			_justCompleted = (bool) args[9];

			// Give coins.
			_coinsWon = GetCoinsWon(_score);

			_levelData = levelData;
			_world = world;
			_level = level;
			_bonus = bonus;

			if(success)
			{
				_inter = _interPass;
				_interPass.Show();
				_interFail.Hide();

				// Setting the text values.
				_winCoinsText.SetValue("0");
				// Bonus is checked first, so the final-level label applies only to normal levels.
				// Bonus numbering counts two per world: world 3, level 2 gives BONUS 6. Normal
				// numbering: world 2, level 4 gives NUM_LEVELS + 4.
				if(bonus) {_winWorldText.SetValue("BONUS " + ((_world - 1) * 2 + _level));}
				else if(_world == WorldManager.NUM_WORLDS && _level == WorldManager.NUM_LEVELS) {_winWorldText.SetValue("YOU WIN!");}
				else {_winWorldText.SetValue("LEVEL " + ((_world - 1) * WorldManager.NUM_LEVELS + _level));}
			}
			else
			{
				_inter = _interFail;
				_interFail.Show();
				_interPass.Hide();

				// Set the text values.
				_failCoinsText.SetValue("0");
				if(bonus) {_failWorldText.SetValue("BONUS " + ((_world - 1) * 2 + _level));}
				else if(_world == WorldManager.NUM_WORLDS && _level == WorldManager.NUM_LEVELS) {_failWorldText.SetValue("FINAL LEVEL");}
				else {_failWorldText.SetValue("LEVEL " + ((_world - 1) * WorldManager.NUM_LEVELS + _level));}

				_failProgressBar.SetPercent(_percentDone);
				// Tip thresholds: 0.3 shows TRY AGAIN!, 0.6 shows KEEP AT IT!, and 0.8 or more
				// shows ALMOST THERE!!.
				if(_percentDone < 0.5f) {_failTipText.SetValue("TRY AGAIN!");}
				else if(_percentDone < 0.8f) {_failTipText.SetValue("KEEP AT IT!");}
				else {_failTipText.SetValue("ALMOST THERE!!");}
			}

			// Coins are credited here, before any animation. That is why the sequences start the
			// top-bar count at GetCoins() - _coinsWon: it shows the old total rising to the new
			// one. The data is saved later, in OnAnimFinished.
			_mode.user.AddCoins(_coinsWon);
		}

		/// <summary>
		/// How much in game coins we get from an end score.
		/// </summary>
		private int GetCoinsWon(int score)
		{
			// Integer division truncates toward zero, plus one coin for any positive score. 0
			// gives 0, 1499 gives 1, 1500 gives 2, and -3000 gives -2 with no bonus coin.
			return (score / 1500) + ((score > 0) ? 1 : 0);
		}

		/// <summary>
		/// Do the success animation sequence. There is a lot to animate, so we have
		/// to use a start->end time list.
		/// </summary>
		public void DoSuccessAnimSequence()
		{
			// Any value below 2, including negatives, gives one star; 2 up to below 3 gives two; 3
			// or more gives three.
			int numStars = 1;
			if(_percentDone >= 3) {numStars = 3;}
			else if(_percentDone >= 2) {numStars = 2;}

			// Here we hide all relevant stuff.
			SetTransformScale(_winStar1.GetGameObject().transform, 0f);
			SetTransformScale(_winStar2.GetGameObject().transform, 0f);
			SetTransformScale(_winStar3.GetGameObject().transform, 0f);
			SetTransformScale(_winWorldText.GetGameObject().transform, 0f);
				_winCoinsText.Hide();
			SetTransformScale(_winCoinsPanel.GetGameObject().transform, 0f);
			SetTransformScale(_winStarPanel.GetGameObject().transform, 0f);
			SetTransformScale(_winNextBtn.GetGameObject().transform, 0f);
			SetTransformScale(_winRetryBtn.GetGameObject().transform, 0f);
			_tBar.HideCoins();
			_tBar.HideCakes();

			_animPlaying = true;

			string anim_in = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
			string anim_gui_btn_idle = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

			// The fade plays right away rather than through AddTA, so it starts under the first
			// timed pop-ins.
			_winBlackGradient.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.LVL_TRANS_FADE_IN));

			// Every AddTA delay in this method is measured from this call, so equal delays fire
			// together. nextTimeOffset is a running cursor on that same timeline.
			AddTA(new TimedAction(new Func<string, float>(_winWorldText.PlayAnimBase), anim_in), 1f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudLevelSFX), 1f);
			AddTA(new TimedAction(new Func<string, float>(_winStarPanel.PlayAnim), anim_in), 1.5f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudLevelCompleteSFX), 1.5f);

			float nextTimeOffset = 0f;
			// Offset added to each star's position to place its explosion and glitter particles.
			Vector3 winStarPos = new Vector3(-160, 20f, 0f);
			AddTA(new TimedAction(_lHUD.HideHeartPanel), 2.5f);
			// Per star, a heart flies from the HUD, its slot is hidden and a swoosh plays. About a
			// second later the star plays its heart-to-star clip and is rescaled, particles and a
			// shake follow 0.46 s after, and the idle clip starts 1.34 s after. Hearts launch 0.2
			// s apart and stars land 0.45 s apart.
			switch(numStars)
			{
				// The first heart to fly is heart numStars, always landing on star 1. The case
				// ends the cursor at the last star's idle time: 4.84, 5.29 or 5.74.
				case 1: // 4.84
					// Heart 3 to star.
					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(1), (int)PoolManager.FXCAT.HEART_FLY, 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_1to1"), 2.5f);
					AddTA(new TimedAction(new Action<float>(HeartFlyScreenShake), 1.34f), 2.5f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 1), 2.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_heart_to_star"), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 3.5f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar1.GetGameObject().transform, STAR_SCALE), 3.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_star_idle"), 4.84f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 3.5f + .46f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 3.5f + .46f);
					AddTA(new TimedAction(StarScreenShake), 3.5f + .46f);
					nextTimeOffset += 4.84f;
					break;
				case 2:
					// Heart 3 to star.
					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(2), (int)PoolManager.FXCAT.HEART_FLY , 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_2to1"), 2.5f);
					AddTA(new TimedAction(new Action<float>(HeartFlyScreenShake), 1.59f), 2.5f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 2), 2.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_heart_to_star"), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 3.5f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar1.GetGameObject().transform, STAR_SCALE), 3.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_star_idle"), 4.84f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 3.5f + .46f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 3.5f + .46f);
					AddTA(new TimedAction(StarScreenShake), 3.5f + .46f);

					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(1), (int)PoolManager.FXCAT.HEART_FLY, 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_1to2"), 2.7f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 1), 2.7f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.7f);
					AddTA(new TimedAction(new Func<string, float>(_winStar2.PlayAnim), "anim_heart_to_star"), 3.95f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 3.95f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 3.95f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar2.GetGameObject().transform, STAR_SCALE), 3.95f);
					AddTA(new TimedAction(new Func<string, float>(_winStar2.PlayAnim), "anim_star_idle"), 5.29f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 3.95f + .46f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 3.95f + .46f);
					AddTA(new TimedAction(StarScreenShake), 3.95f + .46f);
					nextTimeOffset += 5.29f;
					break;
				case 3:
					// Heart 3 to star.
					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(3), (int)PoolManager.FXCAT.HEART_FLY, 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_3to1"), 2.5f);
					AddTA(new TimedAction(new Action<float>(HeartFlyScreenShake), 1.84f), 2.5f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 3), 2.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_heart_to_star"), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 3.5f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 3.5f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar1.GetGameObject().transform, STAR_SCALE), 3.5f);
					AddTA(new TimedAction(new Func<string, float>(_winStar1.PlayAnim), "anim_star_idle"), 4.84f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 3.5f + .46f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 3.5f + .46f);
					AddTA(new TimedAction(StarScreenShake), 3.5f + .46f);

					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(2), (int)PoolManager.FXCAT.HEART_FLY, 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_2to2"), 2.7f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 2), 2.7f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.7f);
					AddTA(new TimedAction(new Func<string, float>(_winStar2.PlayAnim), "anim_heart_to_star"), 3.95f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 3.95f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 3.95f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar2.GetGameObject().transform, STAR_SCALE), 3.95f);
					AddTA(new TimedAction(new Func<string, float>(_winStar2.PlayAnim), "anim_star_idle"), 5.29f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 3.95f + .46f); 
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 3.95f + .46f); 
					AddTA(new TimedAction(StarScreenShake), 3.95f + .46f);

					AddTA(new TimedAction(new Action<Vector3, int, int, int, string>(_mode.PlayAnimFX), _lHUD.GetHeartPosMin160f(1), (int)PoolManager.FXCAT.HEART_FLY, 0, (int)GameMode.WorldOrder.FX_TOP, "anim_heart_container_1to3"), 2.9f);
					AddTA(new TimedAction(new Action<int>(_lHUD.HideHeart), 1), 2.9f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudHeartSwooshSFX), 2.9f);
					AddTA(new TimedAction(new Func<string, float>(_winStar3.PlayAnim), "anim_heart_to_star"), 4.4f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarHitSFX), 4.4f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), 4.4f);
					AddTA(new TimedAction(new Action<Transform, float>(SetTransformScale), _winStar3.GetGameObject().transform, STAR_SCALE), 4.4f);
					AddTA(new TimedAction(new Func<string, float>(_winStar3.PlayAnim), "anim_star_idle"), 5.74f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar3.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), 4.4f + .46f); 
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar3.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), 4.4f + .46f);
					AddTA(new TimedAction(StarScreenShake), 4.4f + .46f);
					nextTimeOffset += 5.74f;
					break;
			}

			// Coin panel pops in right after the last star settles. The top-bar coins, cakes and
			// coin text follow 0.5 s later, then a 1 s pause before counting.
			AddTA(new TimedAction(new Func<string, float>(_winCoinsPanel.PlayAnim), anim_in), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh1SFX), nextTimeOffset);
			nextTimeOffset += 0.5f;
			AddTA(new TimedAction(_tBar.AnimInCoins), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), nextTimeOffset);
			AddTA(new TimedAction(_tBar.AnimInCakes), nextTimeOffset);
			AddTA(new TimedAction(_winCoinsText.Show), nextTimeOffset);
			nextTimeOffset += 1f;

			if(_coinsWon > 0)
			{
				// Count duration grows with coins and is capped: 25 coins gives 1 + 0.5 = 1.5 s,
				// and 100 coins gives 3 s. Anything above 100 is also held at 3 s, so there is no
				// jump at the cap.
				float scaleTime = 1f + ((_coinsWon > 100) ? 2f : _coinsWon / 50f);
				// The score counts down to 0 while the coin total counts up over the same
				// duration. The 100 passed to the coin counter matches the 100 coins
				// TurnCoinsIntoSaveMe takes.
				_scoreTextUpdate.Init(_tBar.GetScoreText(), _score, 0, scaleTime);
				_coinTextUpdate.Init(_tBar.GetCoinButton(), _mode.user.GetCoins() - _coinsWon, _mode.user.GetCoins(), 100, scaleTime);
				_coinTextUpdate.SetOnCap(TurnCoinsIntoSaveMe);
				_bottomCoinTextUpdate.Init(_winCoinsText, 0, _coinsWon, scaleTime);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _scoreTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _coinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _bottomCoinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(_tBar.ShowCoinBling), nextTimeOffset);
				// The count sound and the coin bling start with the counters and stop exactly
				// scaleTime later. A further 0.5 s gap follows before the buttons.
				AddTA(new TimedAction(StartCoinCountSFX), nextTimeOffset);
				AddTA(new TimedAction(_tBar.HideCoinBling), nextTimeOffset + scaleTime);
				AddTA(new TimedAction(StopCoinCountSFX), nextTimeOffset + scaleTime);
				nextTimeOffset += scaleTime + 0.5f;
			}

			// Retry pops in first and next 0.25 s later; each switches to the breathe idle clip
			// 0.70 s after its own pop-in. OnAnimFinished at +1 s re-enables touch, so the final
			// star flourish below plays while the buttons already respond.
			AddTA(new TimedAction(new Func<string, float>(_winRetryBtn.PlayAnim), anim_in), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset);
			AddTA(new TimedAction(new Func<string, float>(_winNextBtn.PlayAnim), anim_in), nextTimeOffset+.25f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset + 0.25f);
			AddTA(new TimedAction(new Func<string, float>(_winRetryBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset+.70f);
			AddTA(new TimedAction(new Func<string, float>(_winNextBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset + 0.25f + 0.70f);
			AddTA(new TimedAction(OnAnimFinished), nextTimeOffset + 1f);

			nextTimeOffset += 1f; // Wait for in animation.

			// Final flourish: stars re-flash one after another, 0.3 s apart. The cursor moves on
			// by 0.5, 0.75 or 1 s for one, two or three stars.
			switch(numStars)
			{
				case 1:
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset);
					nextTimeOffset += 0.5f;
					break;
				case 2:
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset + 0.3f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset + 0.3f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset + 0.3f);
					nextTimeOffset += 0.75f;
					break;
				case 3:
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset + 0.3f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar3.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_GLITTER_VFX), nextTimeOffset + 0.6f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar1.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar2.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset + 0.3f);
					AddTA(new TimedAction(new Action<Vector3, int>(_mode.PlayParticleFX), _winStar3.GetPos() + winStarPos, (int)PoolManager.FXCAT.STAR_EXPLODE_VFX), nextTimeOffset + 0.6f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset + 0.3f);
					AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudStarFlashSFX), nextTimeOffset + 0.6f);
					nextTimeOffset += 1f;
					break;
			}

			// Worked example, one star and 3 coins: 4.84, then 5.34, then 6.34, plus 1.06 + 0.5
			// gives buttons at 7.9. Touch is enabled and the flourish plays at 8.9, and music
			// starts at 9.4 + 1 = 10.4 s.
			AddTA(new TimedAction(_mode.StartMusic), nextTimeOffset + 1f);
		}
		// 960 max anim time.

		private void HeartFlyScreenShake(float t)
		{
			// Long, gentle shake for the flight of the hearts; each caller passes its own
			// duration.
			_mode.GUIScreenShake(t, new Vector3(0.1f, 0f, 0.1f));
		}

		private void StarScreenShake()
		{
			// Short, stronger shake timed with each star's explosion particles.
			_mode.GUIScreenShake(0.3f, new Vector3(0.5f, 0f, 0.5f));
		}

		private void StartCoinCountSFX()
		{
			_coinCountPlaying = _mode.PlaySFX(_mode.scoreCountSFX);
		}

		private void StopCoinCountSFX()
		{
			_mode.StopSFX(_coinCountPlaying);
		}

		/// <summary>
		/// Same layout as the success sequence on a fixed timeline. The world text shows at 1.0 s,
		/// the progress panel and bar at 1.2, and the tip and hidden heart panel at 1.4. The coin
		/// panel follows at 1.6, the top bar at 1.9, and counting starts at 2.9.
		/// </summary>
		public void DoLevelToEndFailSequence()
		{
			SetTransformScale(_failWorldText.GetGameObject().transform, 0f);
			SetTransformScale(_failTipText.GetGameObject().transform, 0f);
			SetTransformScale(_failProgressBar.GetGameObject().transform, 0f);
				_failCoinsText.Hide();
			SetTransformScale(_failCoinsPanel.GetGameObject().transform, 0f);
			SetTransformScale(_failProgressPanel.GetGameObject().transform, 0f);
			SetTransformScale(_failMenuBtn.GetGameObject().transform, 0f);
			SetTransformScale(_failRetryBtn.GetGameObject().transform, 0f);
			_tBar.HideCoins();
			_tBar.HideCakes();

			_animPlaying = true;

			string anim_in = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
			string anim_gui_btn_idle = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

			_failBlackGradient.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.LVL_TRANS_FADE_IN));

			AddTA(new TimedAction(new Func<string, float>(_failWorldText.PlayAnimBase), anim_in), 1f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh1SFX), 1f);

			AddTA(new TimedAction(new Func<string, float>(_failProgressPanel.PlayAnim), anim_in), 1.2f);
			AddTA(new TimedAction(new Func<string, float>(_failProgressBar.PlayAnim), anim_in), 1.2f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), 1.2f);

			AddTA(new TimedAction(new Func<string, float>(_failTipText.PlayAnimBase), anim_in), 1.4f);
			AddTA(new TimedAction(_lHUD.HideHeartPanel), 1.4f);

			float nextTimeOffset = 1.4f;
			AddTA(new TimedAction(new Func<string, float>(_failCoinsPanel.PlayAnim), anim_in), nextTimeOffset + .20f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh1SFX), nextTimeOffset + 0.2f);
			nextTimeOffset += 0.5f;
			AddTA(new TimedAction(_tBar.AnimInCoins), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), nextTimeOffset);
			AddTA(new TimedAction(_tBar.AnimInCakes), nextTimeOffset);
			AddTA(new TimedAction(_failCoinsText.Show), nextTimeOffset);
			nextTimeOffset += 1f;

			if(_coinsWon > 0)
			{
				float scaleTime = 1f + ((_coinsWon > 100) ? 2f : _coinsWon / 50f);
				_scoreTextUpdate.Init(_tBar.GetScoreText(), _score, 0, scaleTime);
				_coinTextUpdate.Init(_tBar.GetCoinButton(), _mode.user.GetCoins() - _coinsWon, _mode.user.GetCoins(), 100, scaleTime);
				_coinTextUpdate.SetOnCap(TurnCoinsIntoSaveMe);
				_bottomCoinTextUpdate.Init(_failCoinsText, 0, _coinsWon, scaleTime);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _scoreTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _coinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _bottomCoinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(_tBar.ShowCoinBling), nextTimeOffset);
				AddTA(new TimedAction(StartCoinCountSFX), nextTimeOffset);
				AddTA(new TimedAction(_tBar.HideCoinBling), nextTimeOffset + scaleTime);
				AddTA(new TimedAction(StopCoinCountSFX), nextTimeOffset + scaleTime);
				// Unlike the success sequence, there is no 0.5 s gap after counting; the buttons
				// pop in as soon as the count ends.
				nextTimeOffset += scaleTime;
			}

			AddTA(new TimedAction(new Func<string, float>(_failMenuBtn.PlayAnim), anim_in), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset);
			AddTA(new TimedAction(new Func<string, float>(_failRetryBtn.PlayAnim), anim_in), nextTimeOffset + 0.25f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset + 0.25f);
			AddTA(new TimedAction(new Func<string, float>(_failMenuBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset + 0.70f);
			AddTA(new TimedAction(new Func<string, float>(_failRetryBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset + 0.25f + 0.70f);
			// Touch is enabled and music starts together, one second after the menu button pops
			// in.
			AddTA(new TimedAction(OnAnimFinished), nextTimeOffset + 1f);
			AddTA(new TimedAction(_mode.StartMusic), nextTimeOffset + 1f);
		}

		/// <summary>
		/// This is called directly after a "Save me" action, which is
		/// a star cake. It transitions to this screen immediately.
		/// </summary>
		public void DoSaveMeToEndFailSequence()
		{
			// Shorter path that leaves the world text, progress panel, bar and gradient untouched
			// and hides the heart panel at once. Only the tip, coin panel and buttons are rescaled
			// and animated in, starting at 0.2 s.
			_lHUD.HideHeartPanel();
			SetTransformScale(_failTipText.GetGameObject().transform, 0f);
				_failCoinsText.Hide();
			SetTransformScale(_failCoinsPanel.GetGameObject().transform, 0f);
			SetTransformScale(_failMenuBtn.GetGameObject().transform, 0f);
			SetTransformScale(_failRetryBtn.GetGameObject().transform, 0f);
			_tBar.HideCoins();
			_tBar.HideCakes();

			_animPlaying = true;

			string anim_in = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
			string anim_gui_btn_idle = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

			AddTA(new TimedAction(new Func<string, float>(_failTipText.PlayAnimBase), anim_in), .2f);

			float nextTimeOffset = 0.2f;
			AddTA(new TimedAction(new Func<string, float>(_failCoinsPanel.PlayAnim), anim_in), nextTimeOffset + .20f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh1SFX), nextTimeOffset + 0.2f);
			nextTimeOffset += 0.5f;
			AddTA(new TimedAction(_tBar.AnimInCoins), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), nextTimeOffset);
			AddTA(new TimedAction(_tBar.AnimInCakes), nextTimeOffset);
			AddTA(new TimedAction(_failCoinsText.Show), nextTimeOffset);
			nextTimeOffset += 1f;

			// Same coin-count block as the other sequences, so the same duration rule and
			// conversion callback apply here.
			if(_coinsWon > 0)
			{
				float scaleTime = 1f + ((_coinsWon > 100) ? 2f : _coinsWon / 50f);
				_scoreTextUpdate.Init(_tBar.GetScoreText(), _score, 0, scaleTime);
				_coinTextUpdate.Init(_tBar.GetCoinButton(), _mode.user.GetCoins() - _coinsWon, _mode.user.GetCoins(), 100, scaleTime);
				_coinTextUpdate.SetOnCap(TurnCoinsIntoSaveMe);
				_bottomCoinTextUpdate.Init(_failCoinsText, 0, _coinsWon, scaleTime);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _scoreTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _coinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(new Action<IUpdate>(_mode.GetUpdateMgr().AddUpdatable), _bottomCoinTextUpdate), nextTimeOffset);
				AddTA(new TimedAction(_tBar.ShowCoinBling), nextTimeOffset);
				AddTA(new TimedAction(StartCoinCountSFX), nextTimeOffset);
				AddTA(new TimedAction(_tBar.HideCoinBling), nextTimeOffset + scaleTime);
				AddTA(new TimedAction(StopCoinCountSFX), nextTimeOffset + scaleTime);
				nextTimeOffset += scaleTime;
			}

			AddTA(new TimedAction(new Func<string, float>(_failMenuBtn.PlayAnim), anim_in), nextTimeOffset);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset);
			AddTA(new TimedAction(new Func<string, float>(_failRetryBtn.PlayAnim), anim_in), nextTimeOffset + 0.25f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), nextTimeOffset + 0.25f);
			AddTA(new TimedAction(new Func<string, float>(_failMenuBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset + 0.70f);
			AddTA(new TimedAction(new Func<string, float>(_failRetryBtn.PlayAnim), anim_gui_btn_idle), nextTimeOffset + 0.25f + 0.70f);
			AddTA(new TimedAction(OnAnimFinished), nextTimeOffset + 1f);
			AddTA(new TimedAction(_mode.StartMusic), nextTimeOffset + 1f);
		}

		private void OnAnimFinished()
		{
			// Runs after the coin count has ended, so the save includes the coins credited in Show
			// and any star cakes converted during the count.
			_mode.user.SaveUserData();
			_animPlaying = false;
		}

		public override void Hide()
		{
			// Hides both interfaces regardless of success, so Hide is correct whichever one Show
			// displayed.
			_interPass.Hide();
			_interFail.Hide();
		}

		public override Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity)
		{
			// A null return here means no entity was hit. hitEntity is left as the caller passed
			// it.
			if(_animPlaying) {return null;}

			if(multiTouchBegan) {return null;}

			// Touches go only to the interface chosen by Show; the hidden one never receives
			// input.
			return success ? _interPass.DoTouch(phase, fId, hitPoint, ref hitEntity) : _interFail.DoTouch(phase, fId, hitPoint, ref hitEntity);
		}

		#endregion
		#region Private Methods

		private void OnTryAgainClick()
		{
			// Cancels this screen's pending timed actions first, so a sequence still running
			// cannot keep firing onto a screen that is being left. PlayLevel receives _level - 1,
			// while the labels in Show use _level directly.
			_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
			_mode.StopMusic();
			_mode.PlayLevel(_levelData, _world, _bonus, _level - 1, true);
			_mode.HideLevelEnd();
		}

		private void OnLevelSelectClick()
		{
			_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
			_mode.StopMusic();

			// The circle transition starts from the x and z of the button that leads to level
			// select, with y forced to 700.
			Vector3 touchToPoint;
			if(success) {touchToPoint = _winNextBtn.GetPos();}
			else {touchToPoint = _failMenuBtn.GetPos();}
			touchToPoint.y = 700f;
			// DoLevelSelectClick runs as the transition's completion action, not immediately.
			_mode.DoLevelTransitionIn(_mode.levelTransCircle, touchToPoint, new TimedAction(DoLevelSelectClick));
		}

		private void DoLevelSelectClick()
		{
			// Leaves level mode and its world background before showing level select.
			// _justCompleted is passed through unchanged from Show.
			_mode.OnLevelModeLeave();
			_mode.HideLevelBG(_world);
			_mode.ShowLevelSelect(_level, _bonus, _justCompleted);
			_mode.HideLevelEnd();

		}

		/// <summary>
		/// This is called after the coin update is complete. We turn the 100 In game coins
		/// into a star cake.
		/// </summary>
		private void TurnCoinsIntoSaveMe()
		{
			// Registered with SetOnCap on the coin counter. Each call moves 100 coins into one
			// star cake, marks the top GUI dirty so it redraws the new totals, and plays the
			// collect sound at the origin.
			_mode.user.AddCoins(-100);
			_mode.user.AddStarcakes(1);
			_mode.MarkTopGUIDirty();
			_mode.PlayStarCollectSFX(Vector3.zero);
		}

		#endregion
	}
}
