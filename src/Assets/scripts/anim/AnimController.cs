/*
 * Plays a looping animation on one layer with one-shot clips over it, each kind guarded by its own
 * priority. A one-shot runs for a caller-given time that Update counts down, then crossfades back
 * to the current loop, so Update must be called every frame.
 */
using UnityEngine;

namespace anim
{
    public class AnimController
    {
        protected Animation _anim;
        protected int _layer;

        protected int _loopPriority;
        protected string _curLoop;

        protected int _oncePriority;
        protected float _onceTime;

        protected string _curPlaying;

        protected bool _blockOnces;
	
		public AnimController(Animation anim, int layer) 
		{
            _anim = anim;
            _layer = layer;
            Clear();
		}

        public void Clear()
        {
            _onceTime = 0;
            _anim.Stop();
            _loopPriority = -1;
            _oncePriority = -1;
        }

        public void PlayLoop(string anim, int priority)
        {
            PlayLoop(anim, priority, false);
        }

        public void PlayLoop(string anim, int priority, bool blockOnces)
        {
            // Lower priorities are refused, and within this class _loopPriority is reset only by
            // Clear, so after a priority-5 loop a priority-3 loop is ignored until Clear.
            if (priority < _loopPriority)
            {
                return;
            }

            _blockOnces = blockOnces;
            _anim[anim].layer = _layer;
            _anim[anim].speed = 1f;
            _loopPriority = priority;
            _curLoop = anim;

            // While a one-shot is running the loop is only recorded; Update starts it when the
            // one-shot ends.
            if (_onceTime == 0)
            {
                _anim.CrossFade(_curLoop);
                _curPlaying = anim;
            }
        }

        public void PlayOnce(string anim, float time, int priority)
        {
            PlayOnce(anim, time, priority, 0.3f);     
        }

        public void PlayOnce(string anim, float time, int priority, float crossFadeTime)
        {
            // blockOnces comes from the last accepted PlayLoop; _oncePriority falls back to -1
            // when the one-shot ends.
            if (_blockOnces || priority < _oncePriority)
            {
                return;
            }

            // Rewinding restarts the clip even if it was already playing.
            _anim[anim].time = 0;
            _anim[anim].layer = _layer;
            _anim[anim].speed = 1f;
            _oncePriority = priority;
            _onceTime = time;

            _anim.CrossFade(anim, crossFadeTime);

            _curPlaying = anim;
        }

        public void Freeze()
        {
            _anim[_curPlaying].speed = 0;
        }

        public void UnFreeze()
        {
            _anim[_curPlaying].speed = 1;
        }

        public void Update()
        {
            if (_onceTime > 0)
            {
                _onceTime -= Time.deltaTime;
                if (_onceTime <= 0)
                {
                    _onceTime = 0;
                    _oncePriority = -1;
                    _anim.CrossFade(_curLoop);
                    
                    _curPlaying = _curLoop;
                }
            }
        }
    }
}
