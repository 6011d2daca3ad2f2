using UnityEngine;
using System.Collections.Generic;
using io;

namespace gui
{
  // a textured quad (1x1 mesh scaled to its size in gui units) or a prefab instance; its GameObject is named after its asset path
  public class Visual : Entity
  {
    protected GameObject _go;
    protected bool _shown = true;

    private Renderer[] _renderers;
    private string _path;
    private Texture2D _tex;
    private Mesh _mesh;
    private Material _mat;
    private string _matPath;
    private Vector3 _clip = Vector3.one;

    // alpha: the texture has transparency (tga, tgac; not jpg); blend: it is alpha blended (tga) rather than cut out (tgac)
    public Visual(Manager mgr, Texture2D tex, string path, bool alpha, bool blend)
    {
      _path = path;
      _tex = tex;
      _go = new GameObject(path);
      _mesh = mgr.CreateSimpleMesh();
      _go.AddComponent<MeshFilter>().mesh = _mesh;

      string shader = !alpha ? "Unlit/Texture" : (blend ? "Unlit/Transparent" : "Unlit/Transparent Cutout");
      _mat = mgr.GetMaterial(shader, path, tex, ref _matPath);
      _mat.mainTexture = tex;
      MeshRenderer r = _go.AddComponent<MeshRenderer>();
      r.sharedMaterial = _mat;
      _renderers = new Renderer[] { r };

      _size = new Vector3(tex.width, 1f, tex.height);
      Place(true);
      ShowRenderers();
    }

    public Visual(Manager mgr, GameObject go, string path)
    {
      _path = path;
      _go = go;
      _go.name = path;
      _renderers = go.GetComponentsInChildren<Renderer>();
    }

    public override void Dispose()
    {
      UnityEngine.Object.Destroy(_go);
    }

    public override void UnloadAssets(Manager mgr)
    {
      if (_mat != null)
      {
        mgr.UnloadMaterialByInstId(_mat, _mat.GetInstanceID(), _matPath);
        mgr.UnloadTexture2D(_path);
      }
      else
        mgr.UnloadGameObject(_go);
      Dispose();
    }

    public GameObject GetGameObject()
    {
      return _go;
    }

    public override void Show()
    {
      _shown = true;
      ShowRenderers();
    }

    public override void Hide()
    {
      _shown = false;
      ShowRenderers();
    }

    protected virtual bool IsDrawn()
    {
      return _shown;
    }

    protected void ShowRenderers()
    {
      for (int i = 0; i < _renderers.Length; i++)
        _renderers[i].enabled = IsDrawn();
    }

    public override void SetPos(Vector3 pos)
    {
      base.SetPos(pos);
      Place(false);
    }

    public override void SetSize(Vector3 size)
    {
      base.SetSize(size);
      Place(true);
    }

    protected virtual Vector3 GetDrawSize()
    {
      return _size;
    }

    // scale: also (re)sizes the GameObject; the clipped part keeps the low x/y/z edge of the full quad where it was
    protected void Place(bool scale)
    {
      Vector3 size = GetDrawSize();
      Vector3 drawn = Vec3.Mul(size, _clip);
      if (scale)
        _go.transform.localScale = drawn;
      _go.transform.localPosition = _pos - (size - drawn) * 0.5f;
    }

    public override void SetParentGameObject(GameObject go)
    {
      _go.transform.parent = go.transform;
      Place(false);
    }

    // the GameObject is parented, so the hierarchy already places the visual relative to its parent
    public void SetParentPosSize(Vector3 pos, Vector3 size)
    {
      SetParentPos(pos);
    }

    // a descriptor's visual line carries only its id and url, which the button reads itself
    public void SetButtonEntryData(List<string> line)
    {
    }

    // draws only ratio (0..1 per axis) of the quad and of its texture, e.g. a bar fill
    public void SetDrawClip(Vector3 ratio)
    {
      _clip = ratio;
      Place(true);
      _mesh.uv = new Vector2[] {
        new Vector2(0.999f * ratio.x, 0.999f * ratio.z), new Vector2(0.999f * ratio.x, 0.001f),
        new Vector2(0.001f, 0.999f * ratio.z), new Vector2(0.001f, 0.001f) };
    }

    public void SetColorAlpha(int rgb, float a)
    {
      Color c = new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, a);
      for (int i = 0; i < _renderers.Length; i++)
        _renderers[i].material.color = c;
    }

    public void SetLayer(int layer)
    {
      _go.layer = layer;
    }

    public void SetSizeToTexSize()
    {
      SetSizeToTexSize(1f, 1f);
    }

    public void SetSizeToTexSize(float scaleX, float scaleZ)
    {
      SetSize(new Vector3(_tex.width * scaleX, 1f, _tex.height * scaleZ));
    }

    public void SetSizeToHalfTexSize()
    {
      SetSizeToTexSize(0.5f, 0.5f);
    }

    public override float PlayAnim(string anim, bool stopActiveAnim)
    {
      Animation a = _go.animation;
      if (a == null || a[anim] == null)
        return 0f;

      if (stopActiveAnim)
        a.Stop();
      a.Play(anim);
      return a[anim].length;
    }
  }
}
