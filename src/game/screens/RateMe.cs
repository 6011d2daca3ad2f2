/*
 * Shows the rate-me dialog, with yes and no buttons and a title graphic at child 6. Show pops in
 * the title, then yes, then no, each with a swoosh sound, and ignores touches until the sequence's
 * finish callback clears the animation flag. Either answer unloads the interface's assets and asks
 * the game mode to close the dialog; yes also opens an app-store page.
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
	
	public class RateMe : GameScreen
	{
		private const int ID_BUTTON_YES = 0;
		private const int ID_BUTTON_NO = 1;
		
		private bool _animPlaying;

		public RateMe(GameMode mode) : base(mode)
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/rateme");
			_inter.AddCallBack(ID_BUTTON_YES, new Action(OnYesClicked));
			_inter.AddCallBack(ID_BUTTON_NO, new Action(OnNoClicked));

			AddAnimsToButton(_inter, ID_BUTTON_YES);
			AddAnimsToButton(_inter, ID_BUTTON_NO);
			
			AddAnimsToVisual(_inter, 6);
			
			AddActionsToButton((Button)_inter.GetChild(ID_BUTTON_YES));
			AddActionsToButton((Button)_inter.GetChild(ID_BUTTON_NO));
		}
		
		public override void Dispose()
		{
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/rateme");
			_inter.Dispose();
			_inter = null;
			base.Dispose();
		}
	
		public void UnloadAssets(Manager mgr)
		{
			_inter.UnloadAssets(mgr);
		}
		
		public void Show()
		{
			_inter.Show();
			
			Visual	titleGfx		= (Visual)_inter.GetChild(6);
			Button	yesButton		= (Button)_inter.GetChild(ID_BUTTON_YES);
			Button	noButton		= (Button)_inter.GetChild(ID_BUTTON_NO);
			
			// All three elements start at scale 0 so they appear only when their pop-in clip
			// plays.
			SetTransformScale(titleGfx.GetGameObject().transform, 0);
			SetTransformScale(yesButton.GetGameObject().transform, 0);
			SetTransformScale(noButton.GetGameObject().transform, 0);
			
			string showAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
            string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);
			
			float xtraDelay = 0;
			
			// Timeline: title and swoosh at 0.1 s, yes button at 0.7 s with its idle clip at 1.5
			// s, no button at 0.95 s.
			AddTA(new TimedAction(new Func<string, float>(titleGfx.PlayAnim), showAnim), xtraDelay + 0.1f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudSwoosh2SFX), xtraDelay + 0.1f);
			xtraDelay += 0.6f;
			
			AddTA(new TimedAction(new Func<string, float>(yesButton.PlayAnim), showAnim), xtraDelay + 0.1f);
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), xtraDelay + 0.1f);			
			AddTA(new TimedAction(new Func<string, float>(yesButton.PlayAnim), idleAnim), xtraDelay + 0.1f + 0.8f);
			
			xtraDelay += 0.25f;
			AddTA(new TimedAction(new Func<string, float>(noButton.PlayAnim), showAnim), xtraDelay + 0.1f);	
			AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.scoreHudButtonSwoosh1SFX), xtraDelay + 0.1f);

			// xtraDelay reaches 1.85, so input unlocks at 1.75 s.
			xtraDelay += 1;
            _animPlaying = true;
            AddTA(new TimedAction(OnAnimFinished), xtraDelay + 0.1f + 0.8f - 1);
		}

        private void OnAnimFinished()
        {
            _animPlaying = false;
        }
	  
        /// <summary>
        /// Touches during the intro return null without reaching the buttons.
        /// </summary>
        public override Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity) 
		{
            if(_animPlaying)
                return null;

			return base.DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
        }
		
		public bool Click(Vector3 hitPoint)
		{						
			return _inter.Click(hitPoint);
		}
		
		private void OnYesClicked()
		{
			// The no path runs first, so the dialog is unloaded and closed before the store URL
			// opens.
			OnNoClicked();
			
			Application.OpenURL("market://details?id=com.NordaRia.FeedMe");
		}
		
		private void OnNoClicked()
		{
			UnloadAssets(_mode.GetGUIManager());
			_mode.CloseDialog(this);
		}
	}
}
