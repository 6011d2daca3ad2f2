/*
 * Timed actions sit in a list sorted by due time. Each one is popped, invoked and disposed once
 * Time.time reaches it. Updatables are then polled every frame until their Update returns true,
 * and at that point they are removed and disposed. Categories from GetUniqueCat let a caller
 * cancel a group of timed actions together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace update
{
  // runs the per-frame updatables and the timed actions; Update() is called once per frame
  public class UpdateManager
  {
    public static UpdateManager mgr;

    private const int NO_CAT = 0;
    private static int _lastCat = NO_CAT;

    private class Entry
    {
      public TimedAction ta;
      public float time;
      public int cat;
    }

    private List<IUpdate> _updatables = new List<IUpdate>();
    private List<IUpdate> _updating = new List<IUpdate>();

    // sorted by time; equal times keep insertion order
    private List<Entry> _timed = new List<Entry>();

    public static int GetUniqueCat()
    {
      // Counting starts above NO_CAT, so the first category handed out is 1 and 0 stays for
      // uncategorised actions.
      return ++_lastCat;
    }

    public void Update()
    {
      // Due actions run in time order; one added with delay 0 from inside an action is due at once
      // and runs in this same loop.
      while (_timed.Count > 0 && _timed[0].time <= Time.time)
      {
        TimedAction ta = _timed[0].ta;
        _timed.RemoveAt(0);
        ta.Invoke();
        ta.Dispose();
      }

      // Iterates over a snapshot, so updatables added during the pass first run next frame.
      _updating.AddRange(_updatables);
      for (int i = 0; i < _updating.Count; i++)
      {
        IUpdate u = _updating[i];
        // An updatable stopped earlier in this same pass is still in the snapshot and is skipped
        // here.
        if (_updatables.Contains(u) && u.Update())
          StopUpdatable(u, true);
      }
      _updating.Clear();
    }

    public void AddUpdatable(IUpdate u)
    {
      _updatables.Add(u);
    }

    public void StopUpdatable(IUpdate u, bool dispose)
    {
      _updatables.Remove(u);
      if (dispose)
        u.Dispose();
    }

    public void AddTimedAction(TimedAction ta, float delay)
    {
      AddTimedAction(ta, delay, NO_CAT);
    }

    public void AddTimedAction(TimedAction ta, float delay, int cat)
    {
      Entry e = new Entry();
      e.ta = ta;
      e.time = Time.time + delay;
      e.cat = cat;

      int i = _timed.Count;
      // Scans back from the end past later entries only. For example, with times 1, 2, 2 a new 2
      // lands at index 3, after its equals.
      while (i > 0 && _timed[i - 1].time > e.time)
        i--;
      _timed.Insert(i, e);
    }

    public void StopTimedAction(TimedAction ta)
    {
      for (int i = _timed.Count - 1; i >= 0; i--)
      {
        if (_timed[i].ta == ta)
        {
          _timed.RemoveAt(i);
          ta.Dispose();
        }
      }
    }

    public void StopTimedActions(int cat)
    {
      for (int i = _timed.Count - 1; i >= 0; i--)
      {
        if (_timed[i].cat == cat)
        {
          _timed[i].ta.Dispose();
          _timed.RemoveAt(i);
        }
      }
    }
  }
}
