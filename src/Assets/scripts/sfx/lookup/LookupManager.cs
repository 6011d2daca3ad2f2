using System.Collections.Generic;

namespace sfx.lookup
{
	//
	// finds sound events by bank name and lookup data
	//
	public class LookupManager
	{
		private Dictionary<string,Bank> _banks = new Dictionary<string,Bank>();
		
		public void AddBank(Bank b)
		{
			// a bank with the same name replaces the earlier one.
			_banks[b.name] = b;
		}
		
		public SFXEvent FindEvent(string name, Dictionary<string,string> data)
		{
			Bank b;
			// an unknown bank name gives null, the same as a bank with no match and no default.
			if( !_banks.TryGetValue(name, out b) )
				return null;
			return b.FindEvent(data);
		}
	}
}
