/*
 * Dialog screen that loads the buy-starcake interface and binds three callback slots: buying,
 * which closes the dialog and marks the top GUI dirty on success or else opens the get-coins
 * dialog; opening the store, which also closes this dialog; and closing.
 */
using UnityEngine;
using update;

namespace game.screens
{
	public class BuyStarcake : GameScreen
	{
		public BuyStarcake( GameMode mode ) : base( mode )
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/buystarcake");
			
			_inter.AddCallBack(0,OnBuyStarcakeClick);
			_inter.AddCallBack(1,OnOpenShopClick);
			_inter.AddCallBack(2,OnCloseClick);
		}
		
		public override void Dispose()
		{
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/buystarcake");
			
			base.Dispose();
		}
		
		void OnBuyStarcakeClick()
		{
			if(_mode.user.BuyStarcake())
			{
				_mode.MarkTopGUIDirty();
				OnCloseClick();
			}
			else
				_mode.ShowGetCoinsDialog();
		}
		
		void OnOpenShopClick()
		{
			_mode.ShowStoreDialog();
			OnCloseClick();
		}
		
		void OnCloseClick()
		{
			_mode.CloseDialog(this);
		}
	}
}
