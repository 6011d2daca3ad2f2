/*
 * Drives the pre-level dialog. Show receives a level's saved data, world, bonus flag and index. It
 * labels the level and hides the stars above the best score. The button callbacks then resume
 * play, return to level select, or open the help image for that level. The constructor binds the
 * prebuilt levelenter interface and reads its children by fixed index, so those indices must match
 * that interface's layout. Dispose removes the same interface by path.
 */
#region

using game.level;
using gui;

#endregion

namespace game.screens {
    public class LevelEnter : GameScreen {
        private LevelSelect _levelSelect;

        //Stars
        private Visual _star1;
        private Visual _star2;
        private Visual _star3;
        private UserLevelData _levelData;
        private TextVisual _worldText;

        private int _world;
        private int _levelIndex;
        private bool _bonus;

        /// <summary>
        /// Callback ids and child indices refer to the levelenter interface; ids 1 and 3 both lead
        /// back to level select.
        /// </summary>
        public LevelEnter(LevelSelect levelSelect) : base(levelSelect.GetMode()) {
            _levelSelect = levelSelect;
            _inter = _levelSelect.GetMode().GetGUIManager().GetInterface("models/gui/interface/levelenter");

            _inter.AddCallBack(0, OnPlayClick);
            _inter.AddCallBack(1, OnLevelSelectClick);
            _inter.AddCallBack(3, OnLevelSelectClick);
            _inter.AddCallBack(2, OnHelpClick);

            _worldText = (TextVisual)_inter.GetChild(16);
            _star1 = (Visual)_inter.GetChild(7);
            _star2 = (Visual)_inter.GetChild(8);
            _star3 = (Visual)_inter.GetChild(9);

            AddJiggleToButton(0);
            AddJiggleToButton(1);
            AddJiggleToButton(3);
            AddJiggleToButton(2);
        }

        /// <summary>
        /// Attaches the looping breathe animation to the child at the given index; that child must
        /// be a Button or the cast throws.
        /// </summary>
        protected void AddJiggleToButton(int id) {
            var b = (Button)_inter.GetChild(id);
            _levelSelect.GetMode().GetGUIManager().AddAnimToGO(b.GetGameObject(), (int)gui.Manager.ANIM.BREATHE_2D, 1f, 1f);
        }

        public override void Dispose() {
            _levelSelect.GetMode().GetGUIManager().RemoveInterface("models/gui/interface/levelenter");

            base.Dispose();

            _levelSelect = null;
            _levelData = null;
        }

        /// <summary>
        /// Expects args in the order level data, world, bonus flag, level index; a missing or
        /// mistyped entry throws on its cast.
        /// </summary>
        public override void Show(params object[] args) {
            var levelData = (UserLevelData)args[0];
            var world = (int)args[1];
            var bonus = (bool)args[2];
            var lvlIndex = (int)args[3];

            _levelData = levelData;
            _world = world;
            _levelIndex = lvlIndex;
            _bonus = bonus;

            _inter.Show();

            // Numbers count across worlds: bonus levels take two per world, so world 3 index 0
            // shows BONUS 5, while normal levels take WorldManager.NUM_LEVELS per world.
            if (bonus)
                _worldText.SetValue("BONUS " + ((_world - 1) * 2 + (_levelIndex + 1)));
            else
                _worldText.SetValue("LEVEL " + ((_world - 1) * WorldManager.NUM_LEVELS + (_levelIndex + 1)));

            // Stars are only hidden here: three or more best stars keep all three, two hides the
            // third, fewer hides the second and third, and an uncompleted level hides all three.
            if (levelData.completed) {
                if (levelData.bestStars >= 3) {
                    //all stars on
                }
                else if (levelData.bestStars >= 2) {
                    //2 stars
                    _star3.Hide();
                }
                else {
                    //1 star
                    _star2.Hide();
                    _star3.Hide();
                }
            }
            else {
                //no stars
                _star1.Hide();
                _star2.Hide();
                _star3.Hide();
            }
        }

        private void OnPlayClick() {
            _mode.ResumeMusic();
            _mode.OnPauseDialogClose();
            _mode.CloseDialog(this);
        }

        /// <summary>
        /// Tears down the running level's spawns, mode state and background before showing level
        /// select at the index plus one with unlock off, then closes this dialog.
        /// </summary>
        private void OnLevelSelectClick() {
            _mode.DisposeLevelSpawns();
            _mode.OnLevelModeLeave();
            _mode.HideLevelBG(_world);

            _mode.ShowLevelSelect(_levelIndex + 1, _bonus, false);

            _mode.OnPauseDialogClose();
            _mode.CloseDialog(this);
        }

        private void OnHelpClick() {
            //show help screen
            _levelSelect.GetMode().ShowHelpDialog(_levelSelect.GetMode().worldMgr.GetHelpImagePath(_world, _bonus, _levelIndex));
        }

        private void OnPowerup1Click() {
            UnityEngine.Debug.Log("TODO: open purchase powerup screen for powerup1.");
        }

        private void OnPowerup2Click() {
            UnityEngine.Debug.Log("TODO: open purchase powerup screen for powerup2.");
        }

        private void OnPowerup3Click() {
            UnityEngine.Debug.Log("TODO: open purchase powerup screen for powerup3.");
        }
    }
}
