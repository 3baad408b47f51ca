/*
 * Records a set of Keys values in a Dictionary, with every value stored as true.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class KeyDictionary : Dictionary<Keys, bool>
	{
		/// <summary>
		/// Dictionary.Add throws if the key is already present, so each key can be added only once.
		/// </summary>
		public void Add(Keys key)
		{
			this.Add(key, true);
		}

		public bool Contains(Keys key)
		{
			return this.ContainsKey(key);
		}
	} //class KeyDictionary
} //namespace BraraTia.SoundFoundation.Windows.Forms
