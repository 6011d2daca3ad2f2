/*
 * Turns a string into a row of glyph quads from a BitmapFont. Setting the value or size only
 * re-lays out the text: it drops characters the font lacks, stores the glyph indices and width,
 * and queues the visual in Manager.dirtyText. RenderText later builds the mesh from those glyphs.
 * IsDrawn goes by the text last rendered, so the old text stays visible until RenderText runs
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using gui.text;

namespace gui
{
  // a string drawn with a BitmapFont, centred on its pos; its height is size.z, its GameObject is named: text "<string>"
  public class TextVisual : Visual
  {
    private BitmapFont _font;
    private string _text = "";
    private string _shownText = "";
    private List<int> _glyphs = new List<int>();
    private float _width;

    /// <summary>
    /// The base constructor already calls the overrides, while _width is 0 and _shownText is empty,
    /// so the quad starts zero-wide and hidden.
    /// </summary>
    public TextVisual(Manager mgr, BitmapFont font) : base(mgr, font.texture, font.texture.name + ".font", true, true)
    {
      _font = font;
      _go.name = "text \"\"";
    }

    public override void Dispose()
    {
      // Leaves the dirty queue before base.Dispose destroys the GameObject that RenderText uses.
      Manager.dirtyText.Remove(this);
      base.Dispose();
    }

    protected override bool SetExtendedData(List<string> tokens)
    {
      // The text is the fifth token; with fewer tokens the old text stays and the line still
      // loads.
      if (tokens.Count >= 5)
        SetValue(tokens[4]);
      return true;
    }

    // a newly laid-out string is drawn, as its glyphs are new
    public override void SetValue(string val)
    {
      _text = val ?? "";
      _shown = true;
      Layout();
    }

    public override void SetSize(Vector3 size)
    {
      base.SetSize(size);
      Layout();
    }

    private void Layout()
    {
      _glyphs.Clear();
      for (int i = 0; i < _text.Length; i++)
      {
        // A glyph's index in chars is its cell in the texture; characters missing from chars add
        // no glyph and no width.
        int g = _font.chars.IndexOf(_text[i]);
        if (g >= 0)
          _glyphs.Add(g);
      }
      // Each glyph keeps the cell's aspect at a height of size.z, e.g. 5 glyphs of an 8 by 16 cell
      // at size.z 32 give 5*8*32/16 = 80.
      _width = _glyphs.Count * _font.cell.x * _size.z / _font.cell.z;

      // The Contains check means the visual is queued at most once, however many changes come
      // before rendering.
      if (!Manager.dirtyText.Contains(this))
        Manager.dirtyText.Add(this);
    }

    // one quad per glyph across a 1x1 mesh, scaled to the text's size like a Visual's quad
    public void RenderText()
    {
      int n = _glyphs.Count;
      Vector3[] verts = new Vector3[n * 4];
      Vector2[] uvs = new Vector2[n * 4];
      int[] tris = new int[n * 6];
      for (int i = 0; i < n; i++)
      {
        // Splits the unit quad into n equal slices, e.g. n = 4 gives -0.5..-0.25 up to 0.25..0.5,
        // so scaling x by _width gives each glyph width/n.
        float x0 = -0.5f + (float)i / n;
        float x1 = x0 + 1f / n;
        Vector2 min, max;
        _font.GetUV(_glyphs[i], out min, out max);

        // The vertex order matches the uv corners below: the x1, +z corner takes max and the x0,
        // -z corner takes min.
        verts[i * 4] = new Vector3(x1, 0, 0.5f);
        verts[i * 4 + 1] = new Vector3(x1, 0, -0.5f);
        verts[i * 4 + 2] = new Vector3(x0, 0, 0.5f);
        verts[i * 4 + 3] = new Vector3(x0, 0, -0.5f);
        uvs[i * 4] = max;
        uvs[i * 4 + 1] = new Vector2(max.x, min.y);
        uvs[i * 4 + 2] = new Vector2(min.x, max.y);
        uvs[i * 4 + 3] = min;
        // Two triangles that share the edge between vertices 1 and 2 cover the quad.
        int[] quad = { 0, 1, 2, 2, 1, 3 };
        for (int j = 0; j < 6; j++)
          tris[i * 6 + j] = i * 4 + quad[j];
      }

      Mesh m = new Mesh();
      m.vertices = verts;
      m.uv = uvs;
      m.triangles = tris;
      // Destroys the previous mesh, so each render does not leave one behind.
      UnityEngine.Object.Destroy(_go.GetComponent<MeshFilter>().mesh);
      _go.GetComponent<MeshFilter>().mesh = m;

      // Records what the mesh now holds; IsDrawn goes by this, not by _text.
      _shownText = _text;
      _go.name = "text \"" + _text + "\"";
      Place(true);
      ShowRenderers();
    }

    protected override bool IsDrawn()
    {
      // An empty rendered text stays hidden even when shown.
      return _shown && _shownText.Length > 0;
    }

    protected override Vector3 GetDrawSize()
    {
      // Width comes from the glyphs, not from _size.x.
      return new Vector3(_width, _size.y, _size.z);
    }

    public float GetSizeX()
    {
      return _width;
    }

    public float GetSizeZ()
    {
      return _size.z;
    }

    /// <summary>
    /// Stops any running anim first; returns the clip length, or 0 if the clip is missing.
    /// </summary>
    public float PlayAnimBase(string anim)
    {
      return base.PlayAnim(anim, true);
    }
  }
}
