/*
 * NUnit tests cover loading, reading, list parsing and overriding configuration values, and entry
 * validation. Every test shares the ConfigurationManager singleton, so config.xml in the working
 * directory must hold the keys and list values checked here. The change that ConfigOverrideTest
 * makes to "test key1" persists for any test that runs after it in the same process.
 */
namespace Configuration.Test
{
	using System;
	using System.Collections;
	using NUnit.Framework;
	using Configuration.Exceptions;	
	using Configuration.Load;
	
	[TestFixture]
	public class ConfigTest
	{
		[Test]
		public void ConfigLoadTest ()
		{
			ConfigurationManager cm = ConfigurationManager.Instance;

			Assertion.AssertEquals ("Check key 1", "test val1", cm["test key1"]);
			Assertion.AssertEquals ("Check key 2", "test val2", cm["test key2"]);

			// ToString throws if the key is missing, because the indexer returns null. The stored
			// value must split on ':' into exactly five items.
			IList parse_list = ConfigurationManager.ParseList (cm [ ConfigurationConsts.CONFIG_FINANCIAL_TYPES ] .ToString() );
			
			Assertion.Assert ("Make sure we can parse out items", parse_list.Count == 5);
			Assertion.Assert ("Make sure we have item1", parse_list.Contains(".qdf"));
			Assertion.Assert ("Make sure we have item2", parse_list.Contains(".qel"));
			Assertion.Assert ("Make sure we have item3", parse_list.Contains(".tax"));

			parse_list = ConfigurationManager.ParseList (cm [ ConfigurationConsts.CONFIG_PROFILE_EXCLUDE ] .ToString() );
			Assertion.Assert ("Make sure we can parse out items", parse_list.Count > 0);
			Assertion.Assert ("Make sure we have item1", parse_list.Contains("All Users"));
		}

		[Test]
		public void ConfigOverrideTest ()
		{
			ConfigurationManager cm = ConfigurationManager.Instance;

			string override_val = "new over val";
			
			cm.OverrideConfig ("test key1", override_val);
			Assertion.AssertEquals ("Check overriden key 1", override_val, cm["test key1"]);
			Assertion.AssertEquals ("Check same key 2", "test val2", cm["test key2"]);

			// now try something thats not in there
			cm.OverrideConfig ("a", "b");
			// A key not yet present is added rather than replaced.
			Assertion.AssertEquals ("Check new key", "b", cm["a"]);
		}

		/// <summary>
		/// Passes only if the constructor throws this exception type.
		/// </summary>
		[Test, ExpectedException (typeof (InvalidConfigurationEntryException))]
		public void EntryKeyFailTest ()
		{
			SerialConfigEntry entry = new SerialConfigEntry (null, "dog");
		}

		[Test, ExpectedException (typeof (InvalidConfigurationEntryException))]
		public void EntryValFailTest ()
		{
			SerialConfigEntry entry = new SerialConfigEntry ("dog", null);
		}
	}

}
