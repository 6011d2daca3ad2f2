using UnityEngine;
using update;

namespace gui.update
{
  // an updatable that runs for a set time, applying its progress (0 to 1) every frame
  public abstract class TimeUpdate : IUpdate
  {
    private float _time;
    private float _elapsed;

    protected void Start(float time)
    {
      _time = time;
      _elapsed = 0f;
    }

    public bool Update()
    {
      _elapsed += Time.deltaTime;
      float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
      Apply(t);
      return t >= 1f;
    }

    protected abstract void Apply(float t);

    public abstract void Dispose();
  }
}
