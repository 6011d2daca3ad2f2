/*
 * Gives access to a wrapped GameObject's top transform and animation, and switches its renderers
 * or its parent.
 */
using UnityEngine;

namespace visual
{
  // wraps a prefab instance
  public class SimpleVisual
  {
    private GameObject _go;

    public SimpleVisual(GameObject go)
    {
      _go = go;
    }

    public GameObject GetTopGameObject()
    {
      return _go;
    }

    public Transform GetTopTransform()
    {
      return _go.transform;
    }

    public Animation GetTopAnimation()
    {
      return _go.animation;
    }

    public void SetVisible(bool visible)
    {
      // Renderers are fetched on every call, so children added since are included.
      Renderer[] rs = _go.GetComponentsInChildren<Renderer>();
      for (int i = 0; i < rs.Length; i++)
        rs[i].enabled = visible;
    }

    public void SetParent(Transform parent)
    {
      _go.transform.parent = parent;
    }

    public void ClearParent()
    {
      // A null parent moves the object to the scene root.
      _go.transform.parent = null;
    }
  }
}
