/*
 * Loads key/value settings from the XML config file once, when the static singleton is created,
 * into a hashtable. Callers read it through the indexer and can replace or add values at runtime
 * with OverrideConfig. Construction deserializes the file through SerialConfig and copies each
 * entry into the table. If the file is missing or repeats a key, the static initializer throws, so
 * Instance cannot be obtained. Main traces the contents as a quick manual check.
 */
namespace Configuration 
{
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.Text;
	using Configuration.Load;
	using Configuration.Exceptions;
	
	
	public class ConfigurationManager 
	{
		public static ConfigurationManager Instance
		{
			get { return inst; }
		}
		
		//
		// converts a list with delimiter of ':' into a list
		// 
		public static IList ParseList (string list_src)
		{
			// Every piece is kept, empty ones included, so "a::b" yields three items. A null
			// argument fails at the Split call.
			IList out_list = new ArrayList();
			string[] str_list = list_src.Split (new char[] {':'});
			foreach (string str in str_list) {
				out_list.Add (str);
			}
			return out_list;
		}

		///
		/// INSTANCE BEGIN
		///
		private static ConfigurationManager inst = new ConfigurationManager();

		private Hashtable	_config_ht	=	new Hashtable();

		private ConfigurationManager ()
		{
			SerialConfig ser_config =
						SerialConfig.LoadConfig (
							ConfigurationConsts.CONFIG_FILENAME);

			BuildConfiguration (ser_config.LoadedConfig);
		}

		public object this[object item]
		{
			// Hashtable returns null for a key it does not hold rather than throwing.
			get { return _config_ht [item]; }
		}

		///
		/// replaces an existing value or adds a new entry
		///
		public void OverrideConfig (object pass_key, object pass_value)
		{
			if (_config_ht.Contains (pass_key)) {
				_config_ht [pass_key] = pass_value;
				return;
			} // if
			// else
			_config_ht.Add (pass_key, pass_value);
		}

		private void BuildConfiguration (IList load_list)
		{
			foreach (SerialConfigEntry entry in load_list) {
				Trace.WriteLine ("Adding entry : " + entry);
				// Hashtable.Add throws ArgumentException if the file repeats a key, which aborts
				// construction of the singleton.
				_config_ht.Add (entry._key, entry._value);	
			} // end foreach
		}
		public override string ToString()
		{
			StringBuilder strb = new StringBuilder ("Config values:");
			foreach (object key in _config_ht.Keys) {
				strb.Append("\n Key=" + key + ", Val=" + this[key]);
			}
			return strb.ToString();
		}

		public static void Main (string[] args)
		{
			ConfigurationManager cm = ConfigurationManager.Instance;
			Trace.WriteLine ("Cm contents:" + cm);
			cm = ConfigurationManager.Instance;
			Trace.WriteLine ("Cm contents:" + cm ["test key1"]);
		}

	} // end class
}
