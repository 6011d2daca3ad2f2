/*
 * Reads a button descriptor. "visual" lines are added to _visuals. "state <name>" opens a named
 * state whose following lines are parsed as entries until "endstate". Any other line outside a
 * state fails the load.
 */
using System.Collections.Generic;
using System.Globalization;
using io;

namespace gui.descriptor
{
  public class DescButton : Descriptor
  {
    public List<VisualEntry> _visuals = new List<VisualEntry>();
    public Dictionary<string, State> _stateData = new Dictionary<string, State>();

    private State _state;

    protected override bool LoadLine(List<string> tokens)
    {
      switch (tokens[0])
      {
        case "visual":
          VisualEntry ve = LoadVisualEntry(tokens);
          if (ve == null)
            return false;
          _visuals.Add(ve);
          return true;

        case "state":
          // A missing or repeated state name fails the whole load.
          if (tokens.Count < 2 || _stateData.ContainsKey(tokens[1]))
            return false;
          _state = new State();
          _stateData.Add(tokens[1], _state);
          return true;

        case "endstate":
          // An endstate with no open state is accepted.
          _state = null;
          return true;
      }

      // For example, "2 10,1,10 0,0,0" inside a state adds an entry for id 2; the same line
      // outside a state fails.
      return _state != null && LoadStateEntry(tokens);
    }

    // "<id> <size> <pos> [anim|-] [color-hex alpha]"
    private bool LoadStateEntry(List<string> tokens)
    {
      StateEntry se = new StateEntry();
      if (tokens.Count < 3 || !int.TryParse(tokens[0], out se.id) || !Vec3.TryParse(tokens[1], ref se.size) || !Vec3.TryParse(tokens[2], ref se.pos))
        return false;

      if (tokens.Count >= 4 && tokens[3] != "-")
        se.anim = tokens[3];

      // With exactly five tokens the colour is ignored and the entry is still kept; a bad hex
      // colour or alpha fails the line.
      if (tokens.Count >= 6)
      {
        se.hasColorData = int.TryParse(tokens[4], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out se.color)
          && float.TryParse(tokens[5], NumberStyles.Float, CultureInfo.InvariantCulture, out se.alpha);
        if (!se.hasColorData)
          return false;
      }

      _state._entries.Add(se);
      return true;
    }
  }
}
