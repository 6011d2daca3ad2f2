using System.Collections.Generic;

namespace sfx.lookup
{
	//
	// a named set of lookups
	//
	public class Bank
	{
		public string name;
		
		private List<Lookup> _lookups = new List<Lookup>();
		
		public void AddLookup(Lookup l)
		{
			_lookups.Add(l);
		}
		
		// the event of the first lookup that matches the data, else of the default lookup, else null
		public SFXEvent FindEvent(Dictionary<string,string> data)
		{
			// a default only answers when no lookup matches, so the first default seen is kept
			// while the scan goes on looking for a match further down the list.
			Lookup def = null;
			for(int i = 0; i < _lookups.Count; i++)
			{
				if( _lookups[i].Matches(data) )
					return _lookups[i].GetEvent();
				if( def == null && _lookups[i].IsDefault() )
					def = _lookups[i];
			}
			return def == null ? null : def.GetEvent();
		}
	}
}
