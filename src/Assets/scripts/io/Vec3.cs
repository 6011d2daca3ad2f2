using UnityEngine;
using System.Globalization;

namespace io
{
  public static class Vec3
  {
    // reads "x,y,z" into v; leaves v as it was if the text is not three floats
    public static bool TryParse(string s, ref Vector3 v)
    {
      string[] parts = s.Split(',');
      float x, y, z;
      if (parts.Length != 3
        || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
        || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
        || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
        return false;

      v = new Vector3(x, y, z);
      return true;
    }

    // component-wise product
    public static Vector3 Mul(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    // keeps each component of v within -bound..bound; a negative bound leaves that axis free
    public static void Clamp(ref Vector3 v, Vector3 bounds)
    {
      v = new Vector3(Clamp(v.x, bounds.x), Clamp(v.y, bounds.y), Clamp(v.z, bounds.z));
    }

    private static float Clamp(float f, float bound)
    {
      return bound < 0f ? f : Mathf.Clamp(f, -bound, bound);
    }
  }
}
