/*
 * Runs the main menu screen. The constructor wires the start, sound and music buttons to handlers
 * and syncs the two switches with the user's saved settings. Show plays a timed intro in which the
 * logo, four stars and the start button pop in one after another and then idle. Touches are
 * ignored until the intro's finish callback fires. Music is switched on only by a timed call near
 * the end of that intro. Pressing start cancels pending intro actions, pauses music if it was
 * started, and runs a circle transition to level select or, for a player who has not played level
 * one, to the intro comic.
 */
using System;
using UnityEngine;
using update;
using gui;
using sfx.lookup;
using sfx.playback;

namespace game.screens
{
    public class MainMenu : GameScreen
    {
        /// <summary>
        /// Child ids inside the mainmenu interface; children 1 and 10–13 are the logo and stars
        /// animated in Show.
        /// </summary>
        private const int ID_BUTTON_START		= 2;
        private const int ID_BUTTON_SOUND		= 3;
        private const int ID_BUTTON_MUSIC		= 5;
		
        private Switch _soundSwitch;
        private Switch _musicSwitch;
		
        private bool _animPlaying;
        /// <summary>
        /// Set only when OnMusicClicked runs, so OnStartClicked pauses music only if the intro got
        /// far enough to start it.
        /// </summary>
        private bool _musicOn;		
        
        public MainMenu(GameMode mode) : base(mode)
        {
            _inter = _mode.GetGUIManager().GetInterface("models/gui/interface/mainmenu");
            _inter.AddCallBack(ID_BUTTON_START, new Action(OnStartClicked));
            _inter.AddCallBack(ID_BUTTON_SOUND, new Action(OnSoundClicked));
            _inter.AddCallBack(ID_BUTTON_MUSIC, new Action(OnMusicClicked));

            AddAnimsToButton(_inter, ID_BUTTON_START);
            AddAnimsToVisual(_inter, 1);
            AddAnimsToVisual(_inter, 10);
            AddAnimsToVisual(_inter, 11);
            AddAnimsToVisual(_inter, 12);
            AddAnimsToVisual(_inter, 13);
			
            _soundSwitch 			= (Switch)_inter.GetChild(ID_BUTTON_SOUND);
            _musicSwitch 			= (Switch)_inter.GetChild(ID_BUTTON_MUSIC);
            _soundSwitch.SetSelected(_mode.user.IsSoundOn());
            _musicSwitch.SetSelected(_mode.user.IsMusicOn());

            AddActionsToButton((gui.Button)_inter.GetChild(ID_BUTTON_START));

            ((gui.Button)_inter.GetChild(ID_BUTTON_START)).clickSFX = _mode.buttonPlaySFX;
        }

        public override void Dispose()
        {
            _mode.GetGUIManager().RemoveInterface("models/gui/interface/mainmenu");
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
			
            Visual logo				= (Visual)_inter.GetChild(1);
            gui.Button playButton			= (gui.Button)_inter.GetChild(ID_BUTTON_START);
			
            // Elements start at scale 0 so they stay invisible until their pop-in clip plays.
            SetTransformScale(logo.GetGameObject().transform, 0);
            SetTransformScale(playButton.GetGameObject().transform, 0);
			
            string showAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
            string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

            float xtraDelay = 0;
			
            // Each pop-in is followed 0.8 s later by the breathing idle clip on the same element.
            AddTA(new TimedAction(new Func<string, float>(logo.PlayAnim), showAnim), 0.1f);
            AddTA(new TimedAction(new Func<string, float>(logo.PlayAnim), idleAnim), 0.1f + 0.8f);
			
            xtraDelay += 0.15f;	
			
            // Stars pop in 0.15 s apart, at 0.25, 0.40, 0.55 and 0.70 s, leaving xtraDelay at 0.75
            // so the button pops at 0.85 s and idles at 1.65 s.
            for(int i = 0; i < 4; i ++)
            {
                Visual	star		= (Visual)_inter.GetChild(10+i);
				
                SetTransformScale(star.GetGameObject().transform, 0);
				
                AddTA(new TimedAction(new Func<string, float>(star.PlayAnim), showAnim), xtraDelay + 0.1f);
                AddTA(new TimedAction(new Func<string, float>(star.PlayAnim), idleAnim), xtraDelay + 0.1f + 0.8f);
				
                xtraDelay += 0.15f;				
            }
			
            AddTA(new TimedAction(new Func<string, float>(playButton.PlayAnim), showAnim), xtraDelay + 0.1f);	

            AddTA(new TimedAction(new Func<SFXEvent, Channel>(_mode.PlaySFX), _mode.munchyLogoSFX), 0.1f);

            AddTA(new TimedAction(new Func<string, float>(playButton.PlayAnim), idleAnim), xtraDelay + 0.1f + 0.8f);	

            // With xtraDelay at 1.75, music starts at 2.25 s, while input unlocks earlier at 1.65
            // s.
            xtraDelay += 1;

            // Reusing the click handler applies the music switch's state and marks music as on.
            AddTA(new TimedAction(OnMusicClicked), xtraDelay + 0.1f + 0.8f - 0.4f);

            _animPlaying = true;
            AddTA(new TimedAction(OnAnimFinished), xtraDelay + 0.1f + 0.8f - 1);
			
            // Runs immediately, before any timed action fires, so each Show begins with music
            // counted as off.
            _musicOn = false;
        }

        private void OnAnimFinished()
        {
            _animPlaying = false;
        }

        /// <summary>
        /// Returning null while the intro plays swallows the touch instead of forwarding it to the
        /// interface.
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

        public void OnStartClicked()
        {
            // Cancels every still-pending intro action, including the delayed music start.
            _mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);

            if(_musicOn)
            {
                _mode.PauseMusic();				
            }

            Vector3	pos = ((gui.Button)_inter.GetChild(ID_BUTTON_START)).GetPos();
            // The transition is centred on the start button's x and z, with y forced to 700.
            pos.y = 700;
            _mode.DoLevelTransitionIn(_mode.levelTransCircle, pos, new TimedAction(DoMainToIntroTrans));
        }

        /// <summary>
        /// Run by the transition when it completes. A returning player goes to level select for the
        /// world after the completed ones, e.g. 2 completed worlds gives world 3.
        /// </summary>
        private void DoMainToIntroTrans()
        {
            if(_mode.user.HasPlayedLevelOne())
            {
                _mode.UnloadMainMenuAssets();
                _mode.UnloadIntroComicSounds();
                _mode.SetCurrentWorld(_mode.user.NumWorldsCompleted() + 1);
                _mode.ShowLevelSelect();
                _mode.HideMain();
            }
            else
            {
                _mode.UnloadMainMenuAssets();

                _mode.ShowIntroComic();
                _mode.DoLevelTransitionOutInstant();
                _mode.HideMain();
            }
        }

        public void OnOptionsClicked()
        {
            Debug.Log("game.screens.MainMenu->OnOptionsClicked()");
        }

        public void OnSoundClicked()
        {
            _mode.SetSoundOn(_soundSwitch.GetSelected());
        }

        public void OnMusicClicked()
        {
            _musicOn = true;
            _mode.SetMusicOn(_musicSwitch.GetSelected());
        }
    }
}
