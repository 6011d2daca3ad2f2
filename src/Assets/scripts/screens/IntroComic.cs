/*
 * Screen for the intro comic: Show disables and hides the Play button (child 1), then queues a
 * timeline of sound effects and, around 10 after Show, enables the button, pops it in and loops
 * its breathe clip. Touches that miss the interface count toward a skip; the third jumps the comic
 * clip to 12, enables and animates the button at once and cancels the rest of the timeline. At
 * 10.4 the timeline sets the count to 3, so later touches reach 4 and up and never skip. Play
 * starts a level transition whose completion unloads the comic assets and opens level select.
 */
using UnityEngine;
using System;
using update;

using input;
using gui;

namespace game.screens
{
	public class IntroComic : GameScreen
	{
		/// <summary>
		/// Counts clicks and touches that missed the interface; the skip fires only when it reaches
		/// exactly 3.
		/// </summary>
		private int _numClicks;
		
		public IntroComic( GameMode mode ) : base( mode )
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/introcomic");
			_inter.AddCallBack(1,OnPlayClicked);

			AddAnimsToButton(_inter,1);

			AddActionsToButton((gui.Button)_inter.GetChild(1));
		}
		
		public override void Dispose()
		{
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/introcomic");
			// _inter is disposed and nulled here, so the base Dispose skips its own _inter
			// cleanup.
			_inter.Dispose();
			_inter = null;
			
			base.Dispose();
		}
		
		public void Show()
		{
			_inter.Show();
			
			gui.Button b = (gui.Button)_inter.GetChild(1);
			
			b.SetFlag((int)gui.Entity.FLAG.DISABLED);
			// Scale 0 keeps the button invisible until the pop-in clip plays.
			SetTransformScale(b.GetGameObject().transform,0);
			
			_mode.PlaySFX(_mode.introComicSleepingSFX);
			// Delays are measured from Show and all go into this screen's category, so Dispose or
			// a skip cancels whatever has not run yet.
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.introComicSinisterSneakSFX),2.6f);
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.introComicTractorBeamButtonSFX),5.55f);
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.introComicTractorBeamSFX),5.75f);
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.introComicEvilLaughSFX),6.6f);
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.introComicFlyAwaySFX),7.75f);
			
			//play anim
			string inAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
			string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);
			float animDelay = 10f;
			
			// The button is enabled 0.1 before it pops in; OnAnimFinished runs 0.4 and the breathe
			// clip 0.8 after the pop-in.
			AddTA(new TimedAction(new Action(EnableNextButton)),animDelay-0.1f);
			AddTA(new TimedAction(new Func<string,float>(b.PlayAnim),inAnim),animDelay);
			AddTA(new TimedAction(new Func<sfx.lookup.SFXEvent,sfx.playback.Channel>(_mode.PlaySFX),_mode.spawnerSpawnSFX),animDelay);
			AddTA(new TimedAction(new Func<string,float>(b.PlayAnim),idleAnim),animDelay+0.8f);
			AddTA(new TimedAction(new Action(OnAnimFinished)),animDelay+0.4f);
		}
		
		private void OnAnimFinished()
		{
			_numClicks = 3;
		}
		
		private void EnableNextButton()
		{
			gui.Button b = (gui.Button)_inter.GetChild(1);
			b.ClearFlag((int)gui.Entity.FLAG.DISABLED);
		}
		
		public bool Click( Vector3 hitPoint )
		{
			// Example: the first two clicks take the count to 1 and 2 and pass through to the
			// interface; the third skips and returns true without passing the click on.
			_numClicks++;
			
			if(_numClicks == 3)
			{
				EnableNextButton();
				gui.Button b = (gui.Button)_inter.GetChild(1);
				string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);
				b.PlayAnim(idleAnim);
				((Visual)_inter.GetChild(0)).GetGameObject().animation["intro_comic_in"].time = 12f;
				// Cancels every remaining queued sound and button step, since the button has just
				// been enabled and animated directly.
				_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
				return true;
			}

			return _inter.Click(hitPoint);
		}
		
		public override Entity DoTouch( UnityEngine.TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity )
		{
			Entity e = base.DoTouch(phase, fId, hitPoint, multiTouchBegan, ref hitEntity);
			
			if(e != null)
				return e;
			
			// Only a touch that began and hit no interface entity counts; this branch repeats the
			// skip done in Click.
			if(phase == UnityEngine.TouchPhase.Began)
			{	
				_numClicks++;
				
				if(_numClicks == 3)
				{
					EnableNextButton();
					gui.Button b = (gui.Button)_inter.GetChild(1);
					string idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);
					b.PlayAnim(idleAnim);
					((Visual)_inter.GetChild(0)).GetGameObject().animation["intro_comic_in"].time = 12f;
					_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
				}
			}
			
			return null;
		}
		
		private void OnPlayClicked()
		{
			// The screen change runs as the transition's completion action, not immediately.
			_mode.DoLevelTransitionIn(_mode.levelTransCircle,new Vector3(302f,700f,151f),new TimedAction(new Action(DoOnPlayClicked)));
		}
		
		private void DoOnPlayClicked()
		{
			_mode.UnloadIntroComicAssets();
			_mode.ShowLevelSelect();
			_mode.HideIntroComic();
			Debug.Log("DoOnPlayClicked");
		}
		
		/// <summary>
		/// Passes the GUI manager through so the interface can release its assets.
		/// </summary>
		public void UnloadAssets(Manager mgr)
		{
			_inter.UnloadAssets(mgr);
		}
	}
}
