/*
 * Exercises the privacy features against real browser cache, profile folder and registry state.
 * The tests delete a site's web track, delete a Recent file and a Run entry, save and lock the
 * password vault, and check per-site popup blocking.
 */
using System;
using System.IO;
using Microsoft.Win32;
using NUnit.Framework;

namespace ShellManager
{
	[TestFixture]
	public class PrivacyTest
	{
		[Test]
		public void WebTrackDelete()
		{
			StandInUser.LeaveTracks("www.gone.example");
			WebTrack gone = null;
			foreach (WebTrack track in new Utilities().GetWebTracks())
				if (track.Name == "gone.example")
					gone = track;
			Assertion.AssertEquals("Cookie, page and history", 3, gone.CacheItems.Count);
			gone.Delete();
			foreach (CacheItem item in gone.CacheItems)
				Assertion.Assert("File should be gone " + item.Name, item.Name == "" || !File.Exists(item.Name));
			foreach (CacheEntry entry in CacheEntry.GetEntries(null))
				Assertion.Assert("Entry should be gone " + entry.SourceUrlName, entry.SourceUrlName.IndexOf("gone.example") < 0);
		}

		[Test]
		public void RecentAndRunDelete()
		{
			string recent = Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), "Recent/erase.txt");
			File.WriteAllText(recent, "recent");
			RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
			run.SetValue("z", "erase\\1");
			foreach (Recent item in new Utilities().GetRecent())
				if (item.Name == new FileInfo(recent).FullName)
					item.Delete();
			foreach (RegistryValueItem item in new Utilities().GetRunUrls())
				if (item.Value == "z")
					item.Delete();
			Assertion.Assert("Recent file should be gone", !File.Exists(recent));
			Assertion.AssertNull("Run entry should be gone", run.GetValue("z"));
		}

		[Test]
		public void PasswordVault()
		{
			string file = Path.GetFullPath("vault.dat");
			string site = "http://www.bank.example/login";
			PasswordDatabase vault = new PasswordDatabase();
			PasswordEntry entry = new PasswordEntry();
			entry.Site = "www.bank.example";
			entry.RandomizePassword(12);
			vault.Passwords.Add(entry);
			CreditCardEntry card = new CreditCardEntry();
			card.AccountNumber = "4111111111111111";
			vault.CreditCards.Add(card);
			vault.Save("key", file);

			PasswordDatabase loaded = new PasswordDatabase();
			loaded.Load("key", file);
			Assertion.Assert("Same password loads the entries", loaded.RefersToSite(site));
			PasswordDatabase wrong = new PasswordDatabase();
			bool refused = false;
			try { wrong.Load("not the key", file); } catch (Exception) { refused = true; }
			// Both must hold: Load with the wrong password throws, and it leaves that database
			// with no entry for the site.
			Assertion.Assert("Wrong password is refused and loads nothing", refused && !wrong.RefersToSite(site));
			bool failed = false;
			try { vault.Save("key", "no such folder/vault.dat"); } catch (IOException) { failed = true; }
			Assertion.Assert("A failed save is reported", failed);
			loaded.Lock("key");
			Assertion.Assert("Lock clears the entries", !loaded.Unlocked);
			Assertion.AssertEquals("Lock clears the cards", 0, loaded.CreditCards.Accounts.Length);
			// Load with only the password reads back from the vault's file, which the assertion
			// below expects Lock to have written.
			loaded.Load("key");
			Assertion.Assert("Lock saved the cards", Array.IndexOf(loaded.CreditCards.Accounts, card) >= 0);
		}

		[Test]
		public void PopupList()
		{
			PopupControlList popups = new PopupControlList();
			popups.VisitSite("http://www.popups.example/page");
			Assertion.Assert("Blocked by default", popups.IsSiteBlocked("http://ads.popups.example/"));
			popups["http://www.popups.example/"].Allow = true;
			Assertion.Assert("Allowed site", !popups.IsSiteBlocked("http://ads.popups.example/"));
			Assertion.AssertEquals("popups.example", popups.Sites[0].Site);
		}
	}
}
