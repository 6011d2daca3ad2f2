using UnityEngine;

namespace gui.update
{
  // moves a Transform from where it is to a local position over a time
  public class PosUpdate : TimeUpdate
  {
    private Transform _transform;
    private Vector3 _start;
    private Vector3 _target;

    public void Init(Transform transform, Vector3 target, float time)
    {
      _transform = transform;
      _start = transform.localPosition;
      _target = target;
      Start(time);
    }

    protected override void Apply(float t)
    {
      _transform.localPosition = Vector3.Lerp(_start, _target, t);
    }

    public override void Dispose()
    {
      _transform = null;
    }
  }
}
