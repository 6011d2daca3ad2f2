/*
 * Runs the pause dialog for a level in play. Show receives the level data, world, bonus flag,
 * index and an unlock flag, labels the level, and staggers the entrance of its three main buttons.
 * The callbacks resume play, restart the level, return to level select carrying the unlock flag,
 * open the level's help image, or push the sound and music switch states to the mode. Switch
 * states are read from the user's settings once, in the constructor.
 */
#region

using game.level;
using gui;
using UnityEngine;

#endregion

namespace game.screens {
    public class LevelPause : GameScreen {
        private UserLevelData _levelData;

        private int _world;
        private int _levelIndex;
        private bool _bonus;

        private TextVisual _worldText;

        private Switch _soundSwitch;
        private Switch _musicSwitch;

        private bool _doUnlock;

        public LevelPause(GameMode mode)
                : base(mode) {
            _inter = _mode.GetGUIManager().GetInterface("models/gui/interface/levelpause");

            _inter.AddCallBack(0, OnPlayClick);
            _inter.AddCallBack(1, OnLevelSelectClick);
            _inter.AddCallBack(2, OnTryAgainClick);
            _inter.AddCallBack(3, OnHelpClick);

            _worldText = (TextVisual)_inter.GetChild(7);

            // Only children 0 to 2 get these; the help button at index 3 has its callback but no
            // animations or actions.
            AddAnimsToButton(_inter, 0);
            AddAnimsToButton(_inter, 1);
            AddAnimsToButton(_inter, 2);
            AddActionsToButton((Button)_inter.GetChild(0));
            AddActionsToButton((Button)_inter.GetChild(1));
            AddActionsToButton((Button)_inter.GetChild(2));

            _soundSwitch = (Switch)_inter.GetChild(10);
            _musicSwitch = (Switch)_inter.GetChild(11);

            _soundSwitch.SetSelected(_mode.user.IsSoundOn());
            _musicSwitch.SetSelected(_mode.user.IsMusicOn());

            _inter.AddCallBack(10, OnSoundClicked);
            _inter.AddCallBack(11, OnMusicClicked);
        }

        public override void Dispose() {
            _mode.GetGUIManager().RemoveInterface("models/gui/interface/levelpause");
            base.Dispose();
            _levelData = null;
        }

        /// <summary>
        /// Expects five args in the order level data, world, bonus flag, level index, unlock flag;
        /// the label numbering matches the pre-level dialog.
        /// </summary>
        public override void Show(params object[] args) {
            var levelData = (UserLevelData)args[0];
            var world = (int)args[1];
            var bonus = (bool)args[2];
            var lvlIndex = (int)args[3];
            var doUnlock = (bool)args[4];

            _doUnlock = doUnlock;
            _levelData = levelData;
            _world = world;
            _levelIndex = lvlIndex;
            _bonus = bonus;

            _inter.Show();

            if (bonus)
                _worldText.SetValue("BONUS " + ((_world - 1) * 2 + (_levelIndex + 1)));
            else
                _worldText.SetValue("LEVEL " + ((_world - 1) * WorldManager.NUM_LEVELS + (_levelIndex + 1)));

            SequenceButtonAnim((Button)_inter.GetChild(0), 0);
            SequenceButtonAnim((Button)_inter.GetChild(1), 1);
            SequenceButtonAnim((Button)_inter.GetChild(2), 2);
        }

        /// <summary>
        /// Collapses the button to scale 0, then queues two timed PlayAnim calls: the pop-in at
        /// 0.175 s per order and the breathe idle 0.7 s after it, so order 2 gives 0.35 and 1.05.
        /// </summary>
        private void SequenceButtonAnim(Button b, float order) {
            var showAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.POP_IN_2D);
            var idleAnim = _mode.GetGUIManager().GetClipName((int)gui.Manager.ANIM.BREATHE_2D);

            SetTransformScale(b.GetGameObject().transform, 0f);
            AddTA(new update.TimedAction(new System.Func<string, float>(b.PlayAnim), showAnim), 0.175f * order);
            AddTA(new update.TimedAction(new System.Func<string, float>(b.PlayAnim), idleAnim), 0.175f * order + 0.7f);
        }

        private void OnPlayClick() {
            _mode.ResumeMusic();
            _mode.OnPauseDialogClose();
            _mode.CloseDialog(this);
        }

        private void OnLevelSelectClick() {
            _mode.DisposeLevelSpawns();
            _mode.OnLevelModeLeave();
            _mode.HideLevelBG(_world);

            // Spawns, mode state and background are torn down before level select opens; the
            // stored unlock flag is passed through.
            _mode.ShowLevelSelect(_levelIndex + 1, _bonus, _doUnlock);

            _mode.OnPauseDialogClose();
            _mode.CloseDialog(this);
        }

        private void OnHelpClick() {
            //show help screen
            _mode.ShowHelpDialog(_mode.worldMgr.GetHelpImagePath(_world, _bonus, _levelIndex));
        }

        /// <summary>
        /// Clears the current spawns before PlayLevel reloads the same stored level, then closes
        /// the dialog as the other exits do.
        /// </summary>
        private void OnTryAgainClick() {
            _mode.DisposeLevelSpawns();
            _mode.PlayLevel(_levelData, _world, _bonus, _levelIndex, true);

            _mode.OnPauseDialogClose();
            _mode.CloseDialog(this);
        }

        /// <summary>
        /// Passes the switch's current selection to the mode.
        /// </summary>
        public void OnSoundClicked() {
            _mode.SetSoundOn(_soundSwitch.GetSelected());
        }

        public void OnMusicClicked() {
            _mode.SetMusicOn(_musicSwitch.GetSelected());
        }
    }
}
