using UnityEngine;
using System.Collections.Generic;

namespace gui.fx
{
  // a pooled Visual with its pool category and sub-category, and a queue of anims played one by one
  public class VisualFX
  {
    public enum ANIM
    {
      PARTICLES = 1
    }

    public int cat;
    public int subcat;

    private Visual _visual;
    private Queue<ANIM> _anims = new Queue<ANIM>();

    public VisualFX(Visual v, int cat, int subcat)
    {
      _visual = v;
      this.cat = cat;
      this.subcat = subcat;
    }

    public Visual GetVisual()
    {
      return _visual;
    }

    public void Show()
    {
      _visual.Show();
    }

    public void Hide()
    {
      _visual.Hide();
    }

    public void SetPos(Vector3 pos)
    {
      _visual.SetPos(pos);
    }

    public void SetScale(Vector3 scale)
    {
      _visual.SetSize(scale);
    }

    // plays the named clip, or the default clip when anim is null; returns its length (0 if there is none)
    public float PlayAnim(string anim)
    {
      if (anim == null)
      {
        Animation a = _visual.GetGameObject().animation;
        if (a == null || a.clip == null)
          return 0f;
        anim = a.clip.name;
      }
      return _visual.PlayAnim(anim);
    }

    public void AddAnim(ANIM anim)
    {
      _anims.Enqueue(anim);
    }

    public void NextAnim()
    {
      if (_anims.Count == 0)
        return;

      switch (_anims.Dequeue())
      {
        case ANIM.PARTICLES:
          PlayAnim(null);
          break;
      }
    }
  }
}
