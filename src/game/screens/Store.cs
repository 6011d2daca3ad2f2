/*
 * Store dialog: the constructor binds child ids 0–5 of the store interface to handlers. Child 0
 * asks the game mode to close this dialog, and child 5 opens the get-coins dialog.
 */
namespace game.screens
{	
	using System;
	using UnityEngine;
	using update;
	using gui;
    using sfx.playback;
    using sfx.lookup;

    using Button 		= gui.Button;
    using gui.descriptor;

	public class Store : GameScreen
	{
		public Store(GameMode mode) : base(mode)
		{
            _mode = mode;
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/store");
			_inter.AddCallBack(0, new Action(OnCloseClick));			
			_inter.AddCallBack(1, new Action(OnBuyStarcakes1Click));
			_inter.AddCallBack(2, new Action(OnBuyStarcakes2Click));
			_inter.AddCallBack(3, new Action(OnBuyStarcakes3Click));
			_inter.AddCallBack(4, new Action(OnEarnCoinsx2Click));
			_inter.AddCallBack(5, new Action(OnOpenCoinStoreClick));
		}
		
		public override void Dispose()
		{
			// Removes the interface by the same path used to fetch it, then lets the base class
			// clean up.
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/store");
			base.Dispose();
		}

		private void OnCloseClick()
        {
			_mode.CloseDialog(this);
        }

        private void OnBuyStarcakes1Click()
        {
			Debug.Log("OnBuyStarcakes1Click");
        }

        private void OnBuyStarcakes2Click()
        {
			Debug.Log("OnBuyStarcakes2Click");
        }

        private void OnBuyStarcakes3Click()
        {
			Debug.Log("OnBuyStarcakes3Click");
        }

        private void OnEarnCoinsx2Click()
        {
			Debug.Log("OnEarnCoinsx2Click");
        }

        private void OnOpenCoinStoreClick()
        {
			_mode.ShowGetCoinsDialog();
        }
	}
}
