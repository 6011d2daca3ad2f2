using UnityEngine;

namespace gui.update
{
  // scales a Transform from its scale to a local scale over a time
  public class ScaleUpdate : TimeUpdate
  {
    private Transform _transform;
    private Vector3 _start;
    private Vector3 _target;

    public void Init(Transform transform, Vector3 target, float time)
    {
      _transform = transform;
      _start = transform.localScale;
      _target = target;
      Start(time);
    }

    protected override void Apply(float t)
    {
      _transform.localScale = Vector3.Lerp(_start, _target, t);
    }

    public override void Dispose()
    {
      _transform = null;
    }
  }
}
