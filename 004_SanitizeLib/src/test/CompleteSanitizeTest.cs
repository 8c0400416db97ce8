/*
 * Runs SanitizeManager end to end and checks the results on disk, in the account list and in the
 * registry. Manager() wires After to AfterSanitize, so each test can read the last event info from
 * _after. CanceledRun also hooks Refuse to BeforeOperation to turn the run down.
 * ResetAdminCreatesAccount checks the administrator account through the SAM keys under
 * HKEY_LOCAL_MACHINE.
 */
namespace SanitizeLib.test
{
	using System.IO;
	using Microsoft.Win32;
	using NUnit.Framework;
	using CheckWire.action;
	using CheckWire.test;
	using ShellManager;
	using SanitizeLib.init;

	/// <summary>
	/// The complete run and the administrator reset on the stand-in machine; the type and folder
	/// steps get no drive, since under Mono they would crawl the whole machine.
	/// </summary>
	[TestFixture]
	public class CompleteSanitizeTest
	{
		/// <summary>
		/// Typed URLs key inside one user's hive under HKEY_USERS; CompleteRun seeds a value here
		/// and expects the whole key to be gone afterwards.
		/// </summary>
		private const string TYPED_URLS = @"S-1-5-21-7\Software\Microsoft\Internet Explorer\TypedURLs";
		private ActionEventInfo _after;

		private SanitizeManager Manager()
		{
			SanitizeManager man = new SanitizeManager();
			man.AfterSanitize += new ActionEventDelegate(After);
			return man;
		}

		private ActionResponse After(object sender, ActionEventInfo e)
		{
			_after = e;
			return new ActionResponse(true);
		}

		private ActionResponse Refuse(object sender, ActionEventInfo e)
		{
			return new ActionResponse(false);
		}

		[Test]
		public void CompleteRun()
		{
			string user = "sanitized";
			string path = "C:/Documents and Settings/" + user;
			TestUtil.CreateDirectory(path);
			TestUtil.CreateFile(path + "/notes.txt");
			UserManagement.AddUser(user, "");
			TestUtil.CreateDirectory("C:/RECYCLER");
			TestUtil.CreateFile("C:/RECYCLER/old.txt");
			Registry.Users.CreateSubKey(TYPED_URLS).SetValue("url1", "http://www.site.example/");
			ConsumeInit consume = new ConsumeInit();
			consume.AddDrive("e:");
			ProfileInit profiles = new ProfileInit();
			profiles.AddProfile(new UserProfile(new DirectoryInfo(path).FullName, user));

			// Only the consume step gets a drive; the second setting is null and the type wipe
			// gets an empty TypeWipeInit.
			Manager().CompleteSanitize(consume, null, profiles, new TypeWipeInit());

			Assertion.AssertEquals(_after.name, ActionStatus.COMPLETED, _after.status);
			Assertion.Assert("Profile should be gone", !Directory.Exists(path));
			// Adding the account again throws while it still exists.
			UserManagement.AddUser(user, "");
			Assertion.AssertEquals("Recycle bin should be empty", 0, Directory.GetFileSystemEntries("C:/RECYCLER").Length);
			Assertion.AssertNull("Typed URLs should be cleared", Registry.Users.OpenSubKey(TYPED_URLS));
		}

		[Test]
		public void CanceledRun()
		{
			SanitizeManager man = Manager();
			man.BeforeOperation += new ActionEventDelegate(Refuse);
			man.CompleteSanitize(null, null, null, null);
			// Refusing BeforeOperation must still end in AfterSanitize, named "Canceled", so
			// _after is set even though every setting passed is null.
			Assertion.AssertEquals("Canceled", _after.name);
		}

		[Test]
		public void ResetAdminCreatesAccount()
		{
			ProfileInit init = new ProfileInit();
			init.ResetAdmin = true;
			try {
				new SanitizeManager().ResetAdmin(init);
				// Reached only when ResetAdmin accepts an empty password; the failing assertion is
				// not an ArgumentException, so the catch below does not swallow it.
				Assertion.Assert("An empty password should be refused", false);
			} catch (System.ArgumentException) {}
			init.AdminPassword = "Chosen 1";
			new SanitizeManager().ResetAdmin(init);
			RegistryKey admins = Registry.LocalMachine.OpenSubKey(@"SAM\Groups\" + SanitizeManager.ADMIN_GROUP);
			Assertion.AssertNotNull("Administrator should be in Administrators", admins.GetValue(SanitizeManager.ADMIN_UNAME));
			RegistryKey admin = Registry.LocalMachine.OpenSubKey(@"SAM\Users\" + SanitizeManager.ADMIN_UNAME);
			Assertion.AssertEquals("Administrator gets the chosen password", "Chosen 1", admin.GetValue("Password"));
		}
	}
}
