using UnityEngine;

namespace gui.update
{
  // counts the number an Entity shows from one value to another over a time
  public class TextUpdate : TimeUpdate
  {
    private Entity _entity;
    private int _from;
    private int _to;

    public void Init(Entity entity, int from, int to, float time)
    {
      _entity = entity;
      _from = from;
      _to = to;
      Start(time);
    }

    protected override void Apply(float t)
    {
      int value = Mathf.RoundToInt(Mathf.Lerp(_from, _to, t));
      _entity.SetValue(Shown(value, _from).ToString());
    }

    protected virtual int Shown(int value, int from)
    {
      return value;
    }

    public override void Dispose()
    {
      _entity = null;
    }
  }
}
