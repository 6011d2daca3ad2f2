/*
 * Builds a GUI bar from a DescBar. Once its data is set, it fetches a background visual and
 * optional fill and marker visuals from the Manager, parents them under its own GameObject, and
 * keeps them placed relative to the bar. SetPercent drives the display: it clips the fill by the
 * descriptor's per-axis ratio and slides the marker across the background. The stored percent is
 * re-applied after every position change. SetValue must run before OnSetDataComplete, because the
 * value is substituted into each visual's lookup id.
 */
namespace gui
{
    using gui;
    using gui.descriptor;

    public class Bar : Entity
    {
        private DescBar _desc;
        private string _value;

        #region bar elements

        protected Manager _mgr;

        protected UnityEngine.GameObject _go;

        protected Visual _bg;
        protected Visual _fill;
        protected Visual _marker;

        /// <summary>
        /// Visuals keyed by their descriptor id; Dictionary.Add throws if two descriptor parts
        /// share an id.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, Visual> _visualData = new System.Collections.Generic.Dictionary<int, Visual>();

        /// <summary>
        /// Holds visuals in creation order (bg, then fill, then marker); every per-visual loop in
        /// the class walks this list.
        /// </summary>
        private System.Collections.Generic.List<Visual> _visuals = new System.Collections.Generic.List<Visual>();

        #endregion

        /// <summary>
        /// Fraction last passed to SetPercent, starting full at 1.0 and re-applied whenever the bar
        /// moves.
        /// </summary>
        protected float _percent = 1.0f;

        public Bar(Manager mgr, DescBar desc)
        {
            _mgr = mgr;
            _desc = desc;
            // The bar owns this GameObject; Dispose destroys it.
            _go = new UnityEngine.GameObject("GUI Bar");
        }

        public override void Dispose()
        {
            if (_visuals != null)
            {
                for (int i = 0; i < _visuals.Count; i++)
                {
                    _visuals[i].Dispose();
                }
                _visuals = null;
            }
            _visualData = null;
            _desc = null;
            UnityEngine.Object.Destroy(_go);
        }

        public override void UnloadAssets(Manager mgr)
        {
            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].UnloadAssets(mgr);
            }
            // Nulling the list before Dispose makes Dispose skip its per-visual loop, so the
            // visuals are unloaded here and not also disposed.
            _visuals = null;
            Dispose();
        }

        protected override void OnSetDataComplete()
        {
            // The background part is read without a null check, unlike fill and marker, so every
            // descriptor is expected to have one.
            string id = _desc.bg.url;
            // The "[]" placeholder is replaced by the bar's value, so a url "bar_[]" with value
            // "red" looks up entity "bar_red".
            Visual visual = (Visual)_mgr.GetEntity(id.Replace("[]", _value));
            visual.SetSize(_size);
            _visualData.Add(_desc.bg.id, visual);
            _visuals.Add(visual);
            _bg = visual;

            if (_desc.fill != null)
            {
                id = _desc.fill.url;
                visual = (Visual)_mgr.GetEntity(id.Replace("[]", _value));
                visual.SetSize(_size);
                // Fill sits at y 1 and marker at y 2, above the background's default.
                visual.SetPos(new UnityEngine.Vector3(0, 1, 0));
                _visualData.Add(_desc.fill.id, visual);
                _visuals.Add(visual);
                _fill = visual;
            }

            if (_desc.marker != null)
            {
                id = _desc.marker.url;
                visual = (Visual)_mgr.GetEntity(id.Replace("[]", _value));
                // The marker is sized from its texture rather than from the bar's size.
                visual.SetSizeToHalfTexSize();
                visual.SetPos(new UnityEngine.Vector3(0, 2, 0));
                _visualData.Add(_desc.marker.id, visual);
                _visuals.Add(visual);
                _marker = visual;
            }

            // Parenting happens only after all parts exist, so each gets the same GameObject and
            // the bar's current position and size.
            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].SetParentGameObject(_go);
                _visuals[i].SetParentPosSize(GetPos(), _size);
            }
        }

        protected override bool SetExtendedData(System.Collections.Generic.List<string> tokens)
        {
            // Token index 4 carries the optional value; shorter token lists leave _value unchanged
            // and still report success.
            if (tokens.Count >= 5)
            {
                SetValue(tokens[4]);
            }

            return true;
        }

        public override void SetPos(UnityEngine.Vector3 pos)
        {
            base.SetPos(pos);

            // The transform takes pos directly, while the children receive the bar's resulting
            // GetPos() as their parent position.
            _go.transform.localPosition = pos;

            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].SetParentPosSize(GetPos(), _size);
            }

            // Re-applying the percent recomputes the marker position, which depends on the
            // background's size.
            SetPercent(_percent);
        }
        
        public override void SetParentPos(UnityEngine.Vector3 pos)
        {
            base.SetParentPos(pos);

            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].SetParentPosSize(GetPos(), _size);
            }

            SetPercent(_percent);
        }

        public override void SetValue(string val)
        {
            _value = val;
        }

        #region show/hide

        public override void Show()
        {
            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].Show();
            }
        }

        public override void Hide()
        {
            for (int i = 0; i < _visuals.Count; i++)
            {
                _visuals[i].Hide();
            }
        }

        #endregion

        public override bool HitTest(UnityEngine.Vector3 hitPoint)
        {
            return base.HitTest(hitPoint);
        }

        /// <summary>
        /// Fill: axes whose ratio is 0 stay at 1, so ratio (1,0,0) at percent 0.25 gives clip
        /// (0.25,1,1). Marker: x = size.x*ratio.x*percent - size.x/2, e.g. width 200, ratio 1,
        /// percent 0.75 gives 150-100 = 50. Adding 0.5 and casting to int snaps it to whole units.
        /// </summary>
        public void SetPercent(float percent)
        {
            _percent = percent;

            if (_fill != null)
            {
                UnityEngine.Vector3 ratio = UnityEngine.Vector3.one;
                if (_desc.ratio.x != 0)
                {
                    ratio.x = _desc.ratio.x * percent;
                }
                if (_desc.ratio.y != 0)
                {
                    ratio.y = _desc.ratio.y * percent;
                }
                if (_desc.ratio.z != 0)
                {
                    ratio.z = _desc.ratio.z * percent;
                }
                _fill.SetDrawClip(ratio);
            }
            if (_marker != null)
            {
                UnityEngine.Vector3 size = _bg.GetSize();
                UnityEngine.Vector3 markerPos = new UnityEngine.Vector3(
                    size.x * _desc.ratio.x * percent - size.x / 2,
                    2,
                    size.z * _desc.ratio.z * percent - size.z / 2);
                markerPos.x = (int)(markerPos.x + 0.5f);
                markerPos.y = (int)(markerPos.y + 0.5f);
                markerPos.z = (int)(markerPos.z + 0.5f);
                _marker.SetPos(markerPos);
            }
        }

        /// <summary>
        /// Reparents only the bar's own GameObject; the visuals follow because they were parented
        /// to it.
        /// </summary>
        public override void SetParentGameObject(UnityEngine.GameObject go)
        {
            _go.transform.parent = go.transform;
        }

        public UnityEngine.GameObject GetGameObject()
        {
            return _go;
        }

        /// <summary>
        /// Uses the legacy Animation component on the bar's GameObject and returns the clip length
        /// so callers can time follow-up actions.
        /// </summary>
        public override float PlayAnim(string anim, bool stopActiveAnim)
        {
            if (stopActiveAnim)
            {
                _go.animation.Stop();
            }
            _go.animation.Play(anim);
            
            return _go.animation[anim].length;
        }
    }
}
