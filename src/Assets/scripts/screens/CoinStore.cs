/*
 * Dialog screen that loads the coin store interface and binds callback slot 0 to closing the
 * dialog and slots 1 to 4 to handlers that only write their own name to the Unity log.
 */
using UnityEngine;
using update;

namespace game.screens
{
	public class CoinStore : GameScreen
	{
		public CoinStore( GameMode mode ) : base( mode )
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/coinstore");
			
			_inter.AddCallBack(0,OnCloseClick);
			_inter.AddCallBack(1,OnBuyCoins1Click);
			_inter.AddCallBack(2,OnBuyCoins2Click);
			_inter.AddCallBack(3,OnBuyCoins3Click);
			_inter.AddCallBack(4,OnEarnCoinsx2Click);
		}
		
		public override void Dispose()
		{
			// Removes the interface by the same path it was fetched with, before the base class
			// disposes _inter.
			_mode.GetGUIManager().RemoveInterface("models/gui/interface/coinstore");
			
			base.Dispose();
		}
		
		void OnCloseClick()
		{
			_mode.CloseDialog(this);
		}
		
		void OnEarnCoinsx2Click()
		{
			Debug.Log("OnEarnCoinsx2Click");
		}
		
		void OnBuyCoins1Click()
		{
			Debug.Log("OnBuyCoins1Click");
		}
		
		void OnBuyCoins2Click()
		{
			Debug.Log("OnBuyCoins2Click");
		}
		
		void OnBuyCoins3Click()
		{
			Debug.Log("OnBuyCoins3Click");
		}
	}
}
