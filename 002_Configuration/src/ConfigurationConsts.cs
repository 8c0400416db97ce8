/*
 * Defines the string keys used to look up configuration values, the name of the XML file those
 * values are loaded from, and sample test keys and values.
 */
namespace Configuration 
{
	public class ConfigurationConsts
	{
			/// <summary>
			/// This is a relative path, so FileStream resolves it against the process's current
			/// directory.
			/// </summary>
			public const string CONFIG_FILENAME = "config.xml";
			public const string CONFIG_PROFILE_EXCLUDE = "PROFILE_EXCLUDE";
			public const string CONFIG_FINANCIAL_TYPES = "FINANCIAL_TYPES";
			public const string CONFIG_MSWORD_TYPE = "MSWORD_TYPE";
			public const string CONFIG_MSEXCEL_TYPE = "MSEXCEL_TYPE";
			
			// test 
			public const string TEST_KEY_1 = "test key1";
			public const string TEST_VAL_1 = "test val1";
			public const string TEST_KEY_2 = "test key2";
			public const string TEST_VAL_2 = "test val2";			
	} // end class
}
