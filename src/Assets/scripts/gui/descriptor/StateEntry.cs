/*
 * Plain fields of one state entry; color and alpha sit beside the hasColorData flag.
 */
using UnityEngine;

namespace gui.descriptor
{
  public class StateEntry
  {
    public int id;
    public Vector3 size;
    public Vector3 pos;
    public string anim;
    public bool hasColorData;
    public int color;
    public float alpha;
  }
}
