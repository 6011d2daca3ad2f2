using System.Collections.Generic;

namespace sfx.lookup
{
	//
	// an event of a bank with the data it answers to: keys "color,slotPos" and values "0,1" match
	// data where color is "0" and slotPos is "1"; the key "default" answers when nothing else does
	//
	public class Lookup
	{
		private const string DEFAULT = "default";
		
		private string[] _keys;
		private string[] _values;
		private SFXEvent _event;
		
		public Lookup(string keys, string values, SFXEvent e)
		{
			_keys = keys.Split(',');
			_values = values.Split(',');
			_event = e;
		}
		
		public bool IsDefault()
		{
			// only the first key decides; a default lookup never matches data, so a bank reaches
			// it only as a fallback.
			return _keys[0] == DEFAULT;
		}
		
		public bool Matches(Dictionary<string,string> data)
		{
			if( data == null || IsDefault() )
				return false;
			
			string v;
			for(int i = 0; i < _keys.Length; i++)
			{
				// every key must be present with exactly its value; keys and values pair by
				// position.
				if( !data.TryGetValue(_keys[i], out v) || v != _values[i] )
					return false;
			}
			return true;
		}
		
		public SFXEvent GetEvent()
		{
			return _event;
		}
	}
}
