/*
 * Dialog screen that shows a help image placed above the help dialog interface; Show takes the
 * image's file name under the help folder as args[0], and the OK callback closes the dialog.
 */
using UnityEngine;
using update;

using gui;

namespace game.screens
{
	public class HelpDialog : GameScreen
	{
		private Visual _helpImage;
		
		public HelpDialog( GameMode mode ) : base( mode )
		{
			_mode = mode;
			
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/helpdialog");
			_inter.AddCallBack(0,OnOkClick);
		}
		
		public override void Dispose()
		{
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/helpdialog");
			
			base.Dispose();
			
			// The help image is only created in Show, so it is null here if the dialog was never
			// shown.
			if(_helpImage != null)
			{
				_helpImage.Dispose();
				_helpImage = null;
			}
		}
		
		public override void Show( params System.Object[] args)
		{			
			//args[0] is the filename of the texture
			string filename = (string)args[0];
			
			Debug.Log("(models/gui/interface/help/"+filename+")");
			_helpImage = (Visual)_mode.GetGUIManager().GetEntity("models/gui/interface/help/"+filename);
			
			_helpImage.SetSizeToTexSize();
			// The image keeps a fixed x and z and sits 50 above the interface's y; SetPos
			// reapplies this offset whenever the dialog moves.
			_helpImage.SetPos(new Vector3(160f,_inter.GetPos().y+50f,150f));
			
			_helpImage.Show();
			
			base.Show();
		}
		
		public override void SetPos(Vector3 pos)
		{
			base.SetPos(pos);
			
			if(_helpImage != null)
				_helpImage.SetPos(new Vector3(160f,_inter.GetPos().y+50f,150f));
		}
		
		private void OnOkClick()
		{
			_mode.CloseDialog(this);
		}
	}
}
