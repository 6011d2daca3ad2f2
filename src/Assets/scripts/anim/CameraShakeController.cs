/*
 * Shakes one or more cameras for a set time by moving them all by the same random offset each
 * frame. The offset is measured from positions recorded when each camera was added. The per-frame
 * work runs through a FuncUpdate that is registered with the caller's UpdateManager when a shake
 * starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using update;

namespace anim
{
	public class CameraShakeController
	{
        private float _time;
        private Vector3 _shakeDist;
        private List<GameObject> _cams = new List<GameObject>();
        private List<Vector3> _camsPos = new List<Vector3>();

        private FuncUpdate _updateFunc;

		public CameraShakeController(GameObject cam) 
		{
            _cams.Add(cam);
            _camsPos.Add(cam.transform.position);
            _updateFunc = new FuncUpdate();
            _updateFunc.allowDispose = false;
            _updateFunc.Init(Update);
		}

        public void AddCamera(GameObject cam)
        {
            _cams.Add(cam);
            _camsPos.Add(cam.transform.position);
        }

        public void Shake(float time, Vector3 shakeDist, UpdateManager upMgr)
        {
            // A running shake only gets its time and strength replaced, so the updater is not
            // added a second time.
            if (_time > 0)
            {
                _time = time;
                _shakeDist = shakeDist;
            }
            else
            {
                _time = time;
                _shakeDist = shakeDist;
                upMgr.AddUpdatable(_updateFunc);
            }
        }

        private bool Update()
        {
            if (_time > 0)
            {
                _time -= Time.deltaTime;
                if (_time <= 0)
                {
                    _time = 0;
                    // Cameras snap back to their recorded positions, undoing any move made to them
                    // after they were added.
                    for (int i = 0; i < _cams.Count; i++)
                    {
                        _cams[i].transform.position = _camsPos[i];
                    }
                }
                else
                {
                    // Each axis is scaled by a value in -1..1: shakeDist (0.2, 0.1, 0) gives x
                    // within ±0.2, y within ±0.1 and no z offset.
                    Vector3 randomShake = new Vector3(_shakeDist.x * UnityEngine.Random.Range(-1f, 1f),
                                                    _shakeDist.y * UnityEngine.Random.Range(-1f, 1f),
                                                    _shakeDist.z * UnityEngine.Random.Range(-1f, 1f));
                    for (int i = 0; i < _cams.Count; i++)
                    {
                        _cams[i].transform.position = _camsPos[i] + randomShake;
                    }
                }
                // Still false on the frame that restores the cameras; true from the next call.
                return false;
            }
            return true;
        }
	}
}
