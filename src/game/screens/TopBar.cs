/*
 * Manages the top bar of coins, star cakes, pause and score. SetState first disables every element
 * and cancels pending sequence actions, then enables the subset the chosen MODE calls for. Click
 * handlers act only in the state they belong to. The coin and cake buttons slide in and out. The
 * quick variants slide a button in and schedule a reusable timed action to slide it out three
 * seconds later, restarting that timer on repeated calls. RefreshUserData and SetScore push the
 * user's balances and the score into the displayed values.
 */
namespace game.screens
{	
	using System;
	using UnityEngine;
    using gui;
    using gui.descriptor;
	using update;
    using game;

	using Button = gui.Button;
    using GameObject = UnityEngine.GameObject;

	public class TopBar : GameScreen
	{
		/// <summary>
		/// Passed to SetState as ints; MENU, 0 or any value outside 1–6 leaves every element
		/// disabled.
		/// </summary>
		public enum MODE
		{
			MENU = 1,
            LEVEL_SELECT = 2,
			LEVEL_END = 3,
			LEVEL = 4,
			GAME_WIN = 5,
			STORE = 6
		}

        private int _state;

		private Button 		_coinsButton;
		private Visual		_coinBlingVFX;
		private Button 		_cakeButton;
		private Button 		_pauseButton;

        private Entity      _scoreText;
        private Entity      _scorePanel;
        private Entity      _darkPanel;

		private TimedAction _coinTA;
		private TimedAction _cakeTA;

		/// <summary>
		/// True while a quick slide-in is showing, so extending the timer doesn't replay the
		/// slide-in.
		/// </summary>
		private bool 		_quickCoinsActive;
		private bool 		_quickCakesActive;

		public TopBar(GameMode mode) : base(mode)
		{
			_inter = _mode.GetGUIManager().GetInterface("models/gui/interface/topbar");
			
			_coinsButton 		= (Button)_inter.GetChild(0);
            _coinBlingVFX       = (Visual)_inter.GetChild(10);
			_cakeButton 		= (Button)_inter.GetChild(1);
			_pauseButton 		= (Button)_inter.GetChild(3);

			_scoreText      	= _inter.GetChild(4);
			_scorePanel			= _inter.GetChild(7);
            _darkPanel          = _inter.GetChild(6);
			
			_inter.AddCallBack(0, new Action(OnCoinsClicked));
			_inter.AddCallBack(1, new Action(OnStarCakesClicked));
			_inter.AddCallBack(3, new Action(OnPauseClicked));
			
			// Widens the pause button's hit area by 30 on x and z.
			_pauseButton.SetHitBuffer(new Vector3(30, 0, 30));

            RefreshUserData();

            SetScore(0);
			
			((Button)_inter.GetChild(3)).SetMode((int)gui.Button.MODE.DOWN);
			
			AddSlideInOutAnimsToGO(_coinsButton.GetGameObject(), _coinsButton.GetPos());
			AddSlideInOutAnimsToGO(_cakeButton.GetGameObject(), _cakeButton.GetPos());

			// These two actions are reused across calls and marked non-disposable, so Dispose
			// releases them with ForceDispose.
			_coinTA = new TimedAction(AnimOutCoins);
			_cakeTA = new TimedAction(AnimOutCakes);
			_coinTA.allowDispose = false;
			_cakeTA.allowDispose = false;
		}
		
		private void AddSlideInOutAnimsToGO(GameObject go, Vector3 pos)
		{
            // Both clips are built around the button's position at construction time.
            AddAnimToGO(go, (int)gui.Manager.ANIM.MOVE_Z_FROM_520, pos.x, pos.z, false);
            AddAnimToGO(go, (int)gui.Manager.ANIM.MOVE_Z_TO_520, pos.x, pos.z, true);
		}
		
		public override void Dispose()
		{
            _mode.GetGUIManager().RemoveInterface("models/gui/interface/topbar");
			_coinTA.ForceDispose();
			_cakeTA.ForceDispose();
			base.Dispose();
		}
		
		public void SetState(int state)
		{
			// Clearing both quick flags means a quick slide-in right after a state change replays
			// the full slide-in.
			_quickCoinsActive = false;
			_quickCakesActive = false;
			
			_mode.GetUpdateMgr().StopTimedActions(_sequenceCategory);
			DisableElement(_scoreText);
			DisableElement(_scorePanel);
			DisableElement(_pauseButton);
			DisableElement(_coinsButton);
            DisableElement(_coinBlingVFX);
            DisableElement(_darkPanel);
			DisableElement(_cakeButton);
			
			_state = state;
			
			switch(_state)
			{
				case (int)MODE.MENU:
				{
					break;
				}
				
				case (int)MODE.LEVEL_SELECT:
				{
                    EnableElement(_coinsButton);
                    EnableElement(_cakeButton);
                    EnableElement(_darkPanel);
					break;
				}
				
				case (int)MODE.LEVEL_END:
				{
					EnableElement(_scoreText);
					EnableElement(_scorePanel);
					EnableElement(_coinsButton);
					EnableElement(_cakeButton);
                    EnableElement(_darkPanel);
					break;
				}
				
				case (int)MODE.LEVEL:
				{
                    EnableElement(_scoreText);
					EnableElement(_scorePanel);
					EnableElement(_pauseButton);
                    EnableElement(_darkPanel);
					break;
				}
				
				case (int)MODE.GAME_WIN:
				{
					EnableElement(_scoreText);
					EnableElement(_scorePanel);
                    EnableElement(_darkPanel);
					break;
				}
				
				case (int)MODE.STORE:
				{
					EnableElement(_coinsButton);
                    EnableElement(_darkPanel);
					break;
				}
			}
		}

        public void HideCoins()
        {
            DisableElement(_coinsButton);
        }

        public void HideCakes()
        {
            DisableElement(_cakeButton);
        }
		
		public void AnimInCoins()
		{
			_coinsButton.Show();			
			_coinsButton.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.MOVE_Z_FROM_520), true);
		}

        public void ShowCoinBling()
        {
            _coinBlingVFX.Show();
        }

        public void HideCoinBling()
        {
            _coinBlingVFX.Hide();
        }
		
		public void AnimInCakes()
		{
			_cakeButton.Show();			
			_cakeButton.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.MOVE_Z_FROM_520), true);
		}
		
		public void AnimOutCoins()
		{
			_quickCoinsActive = false;
			
			_coinsButton.Show();
			_coinsButton.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.MOVE_Z_TO_520), true);
		}
		
		public void AnimOutCakes()
		{
			_quickCakesActive = false;
			
			_cakeButton.Show();
			_cakeButton.PlayAnim(_mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.MOVE_Z_TO_520), true);
		}
		
		/// <summary>
		/// Example: calls at t=0 and t=2 slide the coins in once and out at t=5, because the second
		/// call stops the pending action and re-adds it with a fresh 3 s delay.
		/// </summary>
		public void QuickAnimInCoins()
		{
			_mode.GetUpdateMgr().StopTimedAction(_coinTA);
			
			if(!_quickCoinsActive)
			{
				AnimInCoins();
			}
			
			AddTA(_coinTA, 3);
			
			_quickCoinsActive = true;
		}

		public void QuickAnimInCakes()
		{
			_mode.GetUpdateMgr().StopTimedAction(_cakeTA);
			
			if(!_quickCakesActive)
			{
				AnimInCakes();
			}
			
			AddTA(_cakeTA, 3);
			
			_quickCakesActive = true;
		}

		private void DisableElement(Entity e)
		{
			e.Hide();
            // Besides hiding, the element is flagged DISABLED; EnableElement reverses both.
            e.SetFlag((int)gui.Entity.FLAG.DISABLED);
		}
		
		private void EnableElement(Entity e)
		{
            e.Show();
            e.ClearFlag((int)gui.Entity.FLAG.DISABLED);
		}
		
		/// <summary>
		/// Acts only in LEVEL_SELECT, even though LEVEL_END and STORE also show the coin button.
		/// </summary>
		public void OnCoinsClicked()
		{
			if(_state == (int)MODE.LEVEL_SELECT)
			{
				_mode.ShowGetCoinsDialog();			
			}
		}
		
		public void OnStarCakesClicked()
		{
			if(_state == (int)MODE.LEVEL_SELECT)
			{
				_mode.ShowStoreDialog();
			}
		}
		
		public void OnPauseClicked()
		{
			if(_state == (int)MODE.LEVEL)
			{
				_mode.ShowLevelPause();
			}
		}

        /// <summary>
        /// Call after the user's coins or cakes change; both are shown as plain integer strings.
        /// </summary>
        public void RefreshUserData()
		{			
			_coinsButton.SetValue(_mode.user.GetCoins().ToString());
			_cakeButton.SetValue(_mode.user.GetStarCakes().ToString());
        }

        public void SetScore(int score)
        {
            _scoreText.SetValue(score.ToString());
        }

        public Entity GetScoreText()
        {
            return _scoreText;
        }

        public Entity GetCoinButton()
        {
            return _coinsButton;
        }
	}
}
