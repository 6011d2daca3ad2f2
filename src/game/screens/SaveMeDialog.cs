/*
 * Drives the save-me dialog, where the player can spend star cakes to continue or end the level.
 * Show takes six positional arguments: cost, progress percent, level, world, bonus flag and score.
 * It fills the score, progress bar, price and owned-cake count, builds the level label, then runs
 * a timed pop-in sequence during which touches are ignored. Paying checks the user's balance, then
 * deducts and saves it and continues; with too few cakes it opens the buy dialog instead. Both
 * closing paths unload the interface assets before closing the dialog.
 */
namespace game.screens
{	
	using System;
	using UnityEngine;
	using update;
	using gui;
	using sfx.lookup;
	using sfx.playback;
	
    using Button 		= gui.Button;
    using gui.descriptor;
	
	public class SaveMeDialog : GameScreen
    {
		private TextVisual 		_worldText;
		private TextVisual 		_scoreText;
		private Visual 			_progressPanel;
		private Visual 			_blackGradient;
		private Bar 			_progressBar;
		private Button 			_saveMeButton;
		private Button	 		_endLevelButton;
		private Button 			_saveMeOwnedButton;
		/// <summary>
		/// Price taken from Show's arguments and checked against the balance when the pay button is
		/// pressed.
		/// </summary>
		private int 			_saveMeCost;
		
		private bool 			_animPlaying;
		
		public SaveMeDialog(GameMode mode) : base(mode)
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/levelsaveme");
			// Child 0 is the pay-to-continue button and child 1 ends the level; child 2 only
			// displays the owned count.
			_inter.AddCallBack(0, new Action(OnStarCakeClick));
			_inter.AddCallBack(1, new Action(OnEndLevelClick));
			
			_worldText 			= (TextVisual)_inter.GetChild(8);
			_scoreText 			= (TextVisual)_inter.GetChild(11);
			_progressPanel 		= (Visual)_inter.GetChild(6);
			_blackGradient 		= (Visual)_inter.GetChild(9);
			_progressBar 		= (Bar)_inter.GetChild(7);
			_saveMeButton		= (Button)_inter.GetChild(0);
            _endLevelButton     = (Button)_inter.GetChild(1);
            _saveMeOwnedButton  = (Button)_inter.GetChild(2);

			AddAnimsToButton(_inter, 0);
			AddAnimsToButton(_inter, 1);
			AddActionsToButton((Button)_inter.GetChild(0));
			AddActionsToButton((Button)_inter.GetChild(1));
			
			// Registers the clips played later: a fade-in on the gradient and pop-ins on the
			// panel, bar and world text.
			AddAnimToGO(_blackGradient.GetGameObject(), (int)gui.Manager.ANIM.LVL_TRANS_FADE_IN, 960, 960, true);
			AddAnimToVisual(_progressPanel, (int)gui.Manager.ANIM.POP_IN_2D, true);
			AddAnimToGO(_progressBar.GetGameObject(), (int)gui.Manager.ANIM.POP_IN_2D, 1, 1, true);
			AddAnimToGO(_worldText.GetGameObject(), (int)gui.Manager.ANIM.POP_IN_2D, _worldText.GetSizeX(), _worldText.GetSizeZ(), true);
		}
		
		public override void Dispose()
		{
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/levelsaveme");
			base.Dispose();
		}
		
		public void UnloadAssets(Manager mgr)
		{
			_inter.UnloadAssets(mgr);
		}

		public override void Show(params object[] args)
		{
			_inter.Show();
			
			// Arguments are unboxed by position and exact type, so a missing argument or a wrong
			// boxed type, such as a double for the percent, throws.
			_saveMeCost		        = (int)args[0];
            float percent	        = (float)args[1];
            int level               = (int)args[2];
            int world               = (int)args[3];
            bool isBonus            = (bool)args[4];
            int score               = (int)args[5];

            _scoreText.SetValue(score.ToString());

			_progressBar.SetPercent(percent);
            _saveMeOwnedButton.SetValue(_mode.user.GetStarCakes().ToString());
			_saveMeButton.SetValue(_saveMeCost.ToString());

			// Examples: a bonus in world 2, level 1 reads "BONUS 3" ((2-1)*2+1). The last level of
			// the last world reads "FINAL LEVEL". Otherwise levels count on across worlds, so with
			// NUM_LEVELS of 10, world 2 level 3 reads "LEVEL 13".
			if(isBonus)
			{
                _worldText.SetValue("BONUS " + ((world - 1) * 2 + level));
			}
            else if(world == WorldManager.NUM_WORLDS && level == WorldManager.NUM_LEVELS)
            {
                _worldText.SetValue("FINAL LEVEL");
            }
			else
			{
                _worldText.SetValue("LEVEL " + ((world - 1) * WorldManager.NUM_LEVELS + level));
			}

            DoShowSequence();
		}

        private void DoShowSequence()
        {
            // The text, bar, panel and both action buttons start at scale 0; the owned-count
            // button and gradient are not scaled down.
            SetTransformScale(_worldText.GetGameObject().transform, 0);
			SetTransformScale(_progressBar.GetGameObject().transform, 0);
			SetTransformScale(_progressPanel.GetGameObject().transform, 0);
			SetTransformScale(_saveMeButton.GetGameObject().transform, 0);
            SetTransformScale(_endLevelButton.GetGameObject().transform, 0);

            _animPlaying = true;

            string showAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
			string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

            // The gradient fades in at once rather than through a timed action.
            _blackGradient.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.LVL_TRANS_FADE_IN));

            AddTA(new TimedAction(new Func<string, float>(_worldText.PlayAnimBase), showAnim), 1f);
            AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh1SFX), 1f);

			AddTA(new TimedAction(new Func<string, float>(_progressPanel.PlayAnim), showAnim), 1.2f);
			AddTA(new TimedAction(new Func<string, float>(_progressBar.PlayAnim), showAnim), 1.2f);
            AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), 1.2f);

            // Timeline: world text at 1.0 s, panel and bar at 1.2 s, pay button at 1.7 s, end
            // button at 1.95 s, idle clips at 2.4 and 2.65 s, input unlocked at 2.7 s.
            float xtraDelay = 1.7f;

			AddTA(new TimedAction(new Func<string, float>(_saveMeButton.PlayAnim), showAnim), xtraDelay);
            AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), xtraDelay);
            AddTA(new TimedAction(new Func<string, float>(_endLevelButton.PlayAnim), showAnim), xtraDelay + 0.25f);
            AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX),  _mode.scoreHudButtonSwoosh1SFX), xtraDelay + 0.25f);
			
            AddTA(new TimedAction(new Func<string, float>(_saveMeButton.PlayAnim), idleAnim), xtraDelay + 0.7f);
            AddTA(new TimedAction(new Func<string, float>(_endLevelButton.PlayAnim), idleAnim), xtraDelay + 0.25f + 0.7f);

			AddTA(new TimedAction(OnAnimFinished), xtraDelay + 1);
        }

        private void OnAnimFinished()
        {
            _animPlaying = false;
        }

        public override Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity)
        {
            // Touches during the sequence return null without reaching the buttons.
            if(_animPlaying)
                return null;
            return base.DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
        }

        private void OnEndLevelClick()
        {
            // The end-level request reaches the game mode before the dialog tears itself down.
            _mode.StarcakeEndLevel();
			UnloadAssets(_mode.GetGUIManager());
			_mode.CloseDialog(this);
        }
		
		private void OnStarCakeClick()
		{
			// With 5 cakes and cost 3 the player pays, leaving 2, which is saved and the top GUI
			// marked dirty. A balance equal to the cost also pays. With 2 cakes the buy dialog
			// opens and this dialog stays open.
			if(_mode.user.GetStarCakes() >= _saveMeCost)
			{
                _mode.user.AddStarcakes(-_saveMeCost);
                _mode.user.SaveUserData();
                _mode.MarkTopGUIDirty();

                _mode.StarcakeContinue();
				_mode.PlaySFX(_mode.useSaveMeSFX);
				UnloadAssets(_mode.GetGUIManager());
				_mode.CloseDialog(this);
			}
			else _mode.ShowBuyStarcakeDialog();
		}
	}
}
