/*
 * Base class for GUI screens: each owns one Interface (_inter) that subclasses load, and it
 * forwards touch, show, hide and positioning to it. It also gives subclasses helpers that attach
 * the pop and breathe clips and the enter/leave sound and animation actions to buttons. Each
 * screen gets its own update category at construction, and every timed action queued through AddTA
 * goes into it, so Dispose can stop them together. Button press and release play a one-shot clip
 * and then queue a looping clip for when it ends, with the pending one kept in _bTA.
 */
using UnityEngine;
using System;
using update;

using input;
using gui;

namespace game.screens
{
	public class GameScreen : IInputInterface 
	{
		protected Interface _inter;
		/// <summary>
		/// Category for this screen's timed actions; set to -1 by Dispose.
		/// </summary>
		protected int _sequenceCategory = -1;
		protected GameMode _mode;
		/// <summary>
		/// Pending action that switches a button to a breathe clip; replaced on each enter or leave
		/// so an older one cannot override the newer state.
		/// </summary>
		protected TimedAction _bTA;
		
		public GameScreen( GameMode mode)
		{
			_mode = mode;
			
			_sequenceCategory = UpdateManager.GetUniqueCat();
		}
		
		/// <summary>
		/// Buttons pass a 1 by 1 size for their animations, while visuals pass their x and z size.
		/// </summary>
		protected void AddAnimsToButton(Interface inter, int id)
		{
			AddAnimsToGO(((Button)inter.GetChild(id)).GetGameObject(),1,1);
		}
		
		protected void AddAnimsToVisual(Interface inter, int id)
		{
			Visual v = (Visual)inter.GetChild(id);
			AddAnimsToGO(v.GetGameObject(),v.GetSize().x,v.GetSize().z);
		}
		
		/// <summary>
		/// Only the last of the five calls passes stop=true, so the object is left stopped once all
		/// clips are attached.
		/// </summary>
		protected void AddAnimsToGO( GameObject go, float w, float h )
		{
			AddAnimToGO(go, (int)gui.Manager.ANIM.POP_IN_2D, w, h, false );
			AddAnimToGO(go, (int)gui.Manager.ANIM.BREATHE_2D, w, h, false );
			AddAnimToGO(go, (int)gui.Manager.ANIM.BREATHE_2D_PRESSED, w, h, false );
			AddAnimToGO(go, (int)gui.Manager.ANIM.POP_PRESS_2D, w, h, false );
			AddAnimToGO(go, (int)gui.Manager.ANIM.POP_DEPRESS_2D, w, h, true );
		}
		
		protected void AddAnimToVisual( Visual v, int anim, bool stop )
		{
			AddAnimToGO(v.GetGameObject(), anim, v.GetSize().x, v.GetSize().z, stop );
		}
		
		protected void AddAnimToGO( GameObject go, int anim, float w, float h, bool stop )
		{
			_mode.GetGUIManager().AddAnimToGO( go, anim, w, h );
			
			if( stop )
				go.animation.Stop();	
		}
		
		protected void AddActionsToButton(gui.Button b)
		{
			b.SetOnAction((int)gui.Button.ACTION.ENTER, new Action<gui.Button>(OnButtonEnter), b);
			b.SetOnAction((int)gui.Button.ACTION.LEAVE, new Action<gui.Button>(OnButtonLeave), b);
		}
		
		protected void OnButtonEnter(gui.Button b)
		{
			if(b.downSFX != null)
				_mode.PlaySFX(b.downSFX);
			else
				_mode.PlaySFX(_mode.buttonDownArrowSFX);
			
			// t is the value PlayAnim returns for the press clip, and the pressed breathe clip is
			// queued after that delay so it follows the press.
			float t = b.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_PRESS_2D));
			StopBTA();
			_bTA = new TimedAction(new Func<string,float>(b.PlayAnim),_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D_PRESSED));
			AddTA(_bTA, t);
		}
		
		protected void OnButtonLeave(gui.Button b)
		{
			// leaveOnClick selects the click sound over the plain up sound; either falls back to
			// the mode's default when the button has none.
			if(b.leaveOnClick)
			{
				if(b.clickSFX != null)
					_mode.PlaySFX(b.clickSFX);
				else
					_mode.PlaySFX(_mode.buttonUpArrowSFX);
			}
			else
			{
				if(b.upSFX != null)
					_mode.PlaySFX(b.upSFX);
				else
					_mode.PlaySFX(_mode.buttonUpSFX);
			}

			float t = b.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_DEPRESS_2D));
			StopBTA();
			_bTA = new TimedAction(new Func<string,float>(b.PlayAnim),_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D));
			AddTA(_bTA, t);
		}
		
		private void StopBTA()
		{
			if(_bTA != null)
			{
				_mode.GetUpdateMgr().StopTimedAction(_bTA);
				_bTA = null;
			}
		}
		
		protected void ResumeAnimRandomPan( GameObject go, string anim )
		{
			go.animation.Play();
			// Starts playback, then jumps to a random time within the clip's length so objects
			// sharing the clip don't run in step.
			go.animation[anim].time = UnityEngine.Random.Range(0,go.animation[anim].length);
		}
		
		public virtual void Dispose()
		{
			// Stops every action queued under this screen's category, including any pending _bTA,
			// before _mode is cleared; afterwards the screen can't queue or stop actions.
			_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
			_sequenceCategory = -1;
			
			_mode = null;
			
			if(_inter != null)
			{
				_inter.Dispose();
				_inter = null;
			}
		}
		
		protected void SetTransformScale(Transform t, float scale)
		{
			t.localScale = new Vector3(scale, scale, scale);
		}
		
		protected void AddTA(TimedAction ta, float t)
		{	
			AddTA(ta, t, _sequenceCategory);
		}
		
		protected void AddTA(TimedAction ta, float t, int category)
		{
			_mode.GetUpdateMgr().AddTimedAction(ta, t, category);
		}
		
		public virtual Entity DoTouch( TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity )
		{
			// A touch that begins a multi-touch is ignored and reports no entity.
			if(multiTouchBegan)
				return null;
			
			return _inter.DoTouch(phase, fId, hitPoint, ref hitEntity);
		}
		
		public virtual void SetPos(Vector3 pos)
		{
			_inter.SetPos( pos );
		}
		
		public virtual void Show( params System.Object[] args)
		{
			_inter.Show();
		}
		
		public virtual void Hide()
		{
			_inter.Hide();
		}
	}
}
