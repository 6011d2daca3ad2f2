/*
 * Runs the in-level heads-up display over the levelhud interface. It exposes setters for the
 * hearts, the health and power bars and the level label, and it animates the left and right move
 * buttons. A touch on either button calls the mode's MoveFaces with -1 or 1 and starts a
 * one-second timer. Update then counts those timers down by the frame time, pressing the button in
 * briefly and fading its touch overlay. Show reveals the interface but hides the streak texts,
 * bars, overlays and label. Touches are forwarded straight to the interface.
 */
#region

using game.level;
using gui;
using UnityEngine;

#endregion

namespace game.screens {
    public class LevelHUD : GameScreen {
        private const int STREAK_START = 5;
        private const int STREAK_1 = 10;
        private const int STREAK_2 = 25;
        private const int STREAK_3 = 50;
        private const int STREAK_4 = 80;
        private const int STREAK_5 = 120;
        private const int STREAK_MAX_STEP = 40;
        private const float TOUCH_ANIM_TIME = 1f;
        private readonly Vector3 _streakTextPos = new Vector3(160, 50, 380);

        //visual heart 1, 2, 3
        private Visual _heart1;
        private Visual _heart2;
        private Visual _heart3;
        private Visual _heartPanel;

        //bar life, progress, power
        private Bar _life;
        private Bar _progress;
        private Bar _power;
        private TextVisual _streak;

        //text streak x
        private TextVisual _streakX;

        //text level
        private TextVisual _levelText;

        private float _navTouchAnimTimeLeft;
        private float _navTouchAnimTimeRight;

        private Visual _leftTouchVis;
        private Visual _rightTouchVis;

        private Button _leftBtn;
        private Button _rightBtn;

        /// <summary>
        /// Captured once in the constructor; Update adds the click offset to these and restores
        /// them when a press animation ends, so they must hold the resting layout.
        /// </summary>
        private Vector3 _origLeftPos;
        private Vector3 _origRightPos;

        private Vector3 _origLeftVisPos;
        private Vector3 _origRightVisPos;

        /// <summary>
        /// Mirror-image nudges: while shown pressed, each button shifts 2 units in opposite x
        /// directions and 4 units back in z.
        /// </summary>
        private Vector3 _clickLeftOffset;
        private Vector3 _clickRightOffset;

        public LevelHUD(GameMode mode, Level level)
                : base(mode) {
            _inter = _mode.GetGUIManager().GetInterface("models/gui/interface/levelhud");

            _progress = (Bar)_inter.GetChild(0);
            _life = (Bar)_inter.GetChild(1);
            _power = (Bar)_inter.GetChild(2);
            _streak = (TextVisual)_inter.GetChild(5);
            _streakX = (TextVisual)_inter.GetChild(6);

            _inter.AddCallBack(8, OnLeftClick);
            _inter.AddCallBack(9, OnRightClick);

            ((Visual)_inter.GetChild(21)).SetLayer(0);
            ((Visual)_inter.GetChild(22)).SetLayer(0);
            ((Visual)_inter.GetChild(23)).SetLayer(0);
            ((Visual)_inter.GetChild(24)).SetLayer(0);

            _levelText = (TextVisual)_inter.GetChild(28);

            _leftBtn = (Button)_inter.GetChild(8);
            _rightBtn = (Button)_inter.GetChild(9);

            _leftTouchVis = (Visual)_inter.GetChild(11);
            _rightTouchVis = (Visual)_inter.GetChild(12);

            _origLeftPos = _leftBtn.GetPos();
            _origRightPos = _rightBtn.GetPos();
            _origLeftVisPos = _leftTouchVis.GetPos();
            _origRightVisPos = _rightTouchVis.GetPos();

            _clickLeftOffset = new Vector3(2, 0, -4);
            _clickRightOffset = new Vector3(-2, 0, -4);

            _heart1 = (Visual)_inter.GetChild(15);
            _heart2 = (Visual)_inter.GetChild(16);
            _heart3 = (Visual)_inter.GetChild(17);
            _heartPanel = (Visual)_inter.GetChild(13);

            _leftBtn.SetMode((int)gui.Button.MODE.DOWN);
            _rightBtn.SetMode((int)gui.Button.MODE.DOWN);
        }

        public override void Dispose() {
            _mode.GetGUIManager().RemoveInterface("models/gui/interface/levelhud");
            _power = null;
            base.Dispose();
        }

        public void SetLevelText(string text) {
            _levelText.SetValue(text);
        }

        /// <summary>
        /// Hides all three hearts, then shows the first n, so 0 or a negative count shows none and
        /// anything above 3 shows all three.
        /// </summary>
        public void SetHearts(int hearts) {
            _heart1.Hide();
            _heart2.Hide();
            _heart3.Hide();
            if (hearts >= 3)
                _heart3.Show();
            if (hearts >= 2)
                _heart2.Show();
            if (hearts >= 1)
                _heart1.Show();
        }

        /// <summary>
        /// Any number other than 1, 2 or 3 falls back to the first heart's position.
        /// </summary>
        public Vector3 GetHeartPos(int heart) {
            switch (heart) {
                case 1:
                    return _heart1.GetPos();
                case 2:
                    return _heart2.GetPos();
                case 3:
                    return _heart3.GetPos();
            }
            return _heart1.GetPos();
        }

        /// <summary>
        /// Same position moved 160 units in negative x, so a heart at x 300 gives x 140.
        /// </summary>
        public Vector3 GetHeartPosMin160f(int heart) {
            var pos = GetHeartPos(heart);
            pos.x -= 160f;
            return pos;
        }

        /// <summary>
        /// Numbers outside 1 to 3 are ignored.
        /// </summary>
        public void HideHeart(int heart) {
            switch (heart) {
                case 1:
                    _heart1.Hide();
                    break;
                case 2:
                    _heart2.Hide();
                    break;
                case 3:
                    _heart3.Hide();
                    break;
            }
        }

        public void HideHeartPanel() {
            _heartPanel.Hide();
        }

        public void SetPercentHealth(float percent) {
            _life.SetPercent(percent);
        }

        public void SetPercentPower(float percent) {
            _power.SetPercent(percent);
        }

        public void SetPowerVisible(bool vis) {
            if (vis)
                _power.Show();
            else
                _power.Hide();
        }

        /// <summary>
        /// Each side runs only while its timer is above zero and subtracts Time.deltaTime, so it
        /// advances once per call. The remaining fraction of TOUCH_ANIM_TIME is clamped to 1 above
        /// 0.9 and otherwise divided by 0.9, then cubed for the overlay alpha: with 0.45 s left,
        /// the fraction is 0.5 and the alpha is 0.125.
        /// </summary>
        public void Update() {
            if (_navTouchAnimTimeLeft > 0) {
                _navTouchAnimTimeLeft -= Time.deltaTime;

                var time = _navTouchAnimTimeLeft / TOUCH_ANIM_TIME;
                time = time > .9f ? 1 : time / .9f;
                _leftTouchVis.SetColorAlpha(0xffffff, time * time * time);
                // On expiry the timer is pinned to 0 so this branch stops running, and the overlay
                // is hidden with both positions reset.
                if (_navTouchAnimTimeLeft <= 0) {
                    _navTouchAnimTimeLeft = 0;
                    _leftTouchVis.Hide();

                    _leftTouchVis.SetPos(_origLeftVisPos);
                    _leftBtn.SetPos(_origLeftPos);
                }
                else {
                    // This tests the rescaled value, so the press holds while the raw fraction
                    // exceeds 0.81: raw 0.85 becomes 0.944 and stays pressed, while raw 0.8
                    // becomes 0.889 and releases.
                    var pressedOffset = time > .9f ? 1 : 0;
                    _leftTouchVis.SetPos(_origLeftVisPos + (_clickLeftOffset * pressedOffset));
                    _leftBtn.SetPos(_origLeftPos + (_clickLeftOffset * pressedOffset));
                }
            }

            // Mirror of the left branch, using the right timer, overlay, button and offset.
            if (_navTouchAnimTimeRight > 0) {
                _navTouchAnimTimeRight -= Time.deltaTime;

                var time = _navTouchAnimTimeRight / TOUCH_ANIM_TIME;
                time = time > .9f ? 1 : time / .9f;
                _rightTouchVis.SetColorAlpha(0xffffff, time * time * time);
                if (_navTouchAnimTimeRight <= 0) {
                    _navTouchAnimTimeRight = 0;
                    _rightTouchVis.Hide();

                    _rightTouchVis.SetPos(_origRightVisPos);
                    _rightBtn.SetPos(_origRightPos);
                }
                else {
                    var pressedOffset = time > .9f ? 1 : 0;
                    _rightTouchVis.SetPos(_origRightVisPos + (_clickRightOffset * pressedOffset));
                    _rightBtn.SetPos(_origRightPos + (_clickRightOffset * pressedOffset));
                }
            }
        }

        public void Show() {
            _inter.Show();
            _streak.Hide();
            _streakX.Hide();
            _progress.Hide();
            _leftTouchVis.Hide();
            _rightTouchVis.Hide();
            _life.Hide();
            _power.Hide();
            HideLevelText();
        }

        /// <summary>
        /// Restarting the timer while a press is still animating resets the fade to full opacity.
        /// </summary>
        public void OnLeftClick() {
            _mode.MoveFaces(-1);

            _leftTouchVis.Show();
            _navTouchAnimTimeLeft = TOUCH_ANIM_TIME;
        }

        public void OnRightClick() {
            _mode.MoveFaces(1);

            _rightTouchVis.Show();
            _navTouchAnimTimeRight = TOUCH_ANIM_TIME;
        }

        /// <summary>
        /// Replays the press animation without moving faces; only values above 1 pick the right
        /// side, so 1, 0 and negatives flash the left.
        /// </summary>
        public void FlashMoveUI(int val) {
            if (val > 1) {
                _rightTouchVis.Show();
                _navTouchAnimTimeRight = TOUCH_ANIM_TIME;
            }
            else {
                _leftTouchVis.Show();
                _navTouchAnimTimeLeft = TOUCH_ANIM_TIME;
            }
        }

        /// <summary>
        /// Clears the DISABLED flag on both move buttons and restores a full white tint on their
        /// second visual; DisableMoveUI sets the flag and tints that visual 0x777777.
        /// </summary>
        public void EnableMoveUI() {
            _inter.GetChild(8).ClearFlag((int)gui.Entity.FLAG.DISABLED);
            _inter.GetChild(9).ClearFlag((int)gui.Entity.FLAG.DISABLED);
            ((Button)_inter.GetChild(8)).GetVisual(1).SetColorAlpha(0xffffff, 1f);
            ((Button)_inter.GetChild(9)).GetVisual(1).SetColorAlpha(0xffffff, 1f);
        }

        public void DisableMoveUI() {
            _inter.GetChild(8).SetFlag((int)gui.Entity.FLAG.DISABLED);
            _inter.GetChild(9).SetFlag((int)gui.Entity.FLAG.DISABLED);
            ((Button)_inter.GetChild(8)).GetVisual(1).SetColorAlpha(0x777777, 1f);
            ((Button)_inter.GetChild(9)).GetVisual(1).SetColorAlpha(0x777777, 1f);
        }

        public void HideLevelText() {
            _levelText.Hide();
        }

        /// <summary>
        /// Forwards to the interface and drops the multiTouchBegan flag; hitEntity is passed by
        /// reference, so the interface's result reaches the caller.
        /// </summary>
        public override Entity DoTouch(TouchPhase phase, int fId, Vector3 hitPoint, bool multiTouchBegan, ref bool hitEntity) {
            return _inter.DoTouch(phase, fId, hitPoint, ref hitEntity);
        }
    }
}
