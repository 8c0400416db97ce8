/*
 * Holds one configuration key/value pair. The two-argument constructor rejects a null key or value
 * by throwing InvalidConfigurationEntryException. The empty constructor skips that check, so
 * entries filled from XML are not validated.
 */
namespace Configuration.Load
{
	using System;
	using Configuration.Exceptions;	
	
	[Serializable]
		
	public class SerialConfigEntry 
	{
		public object _key;
		public object _value;

		public SerialConfigEntry ()
		{

		}

		public SerialConfigEntry (object pass_key, object pass_value)
		{
			_key = pass_key;
			_value = pass_value;
			Validate();
		}

		private void Validate ()
		{
			if (null == _key || null == _value) {
				// Concatenating this calls ToString, where a null part appears as an empty string.
				throw new InvalidConfigurationEntryException ("Config entry invalid:" + this);
			} // if
		}
		
		public override string ToString()
		{
			return "Key = " + _key + ", Value =" + _value;
		}
	}
}
