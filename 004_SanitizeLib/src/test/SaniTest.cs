/*
 * NUnit fixture using the older Assertion API that checks the init classes' add, remove and null
 * handling, plus the null-init guard in SanitizeProfiles. It also holds one explicit end-to-end
 * test that creates files under c:\ and runs SanitizeType twice, first with a custom extension and
 * then with the configured types added. The explicit test really deletes files on the machine
 * running it.
 */
namespace SanitizeLib.test
{
	using System;
	using NUnit.Framework;
	using ShellManager;
	using SanitizeLib.init;
	using System.IO;
	using CheckWire.test;
    
	/// <summary>
	/// Summary description for SaniTest.
	/// </summary>
	[TestFixture]
	public class SaniTest
	{
		/// <summary>
		/// One manager is shared by the fixture's tests; it has no subscribers, so no event can
		/// cancel an operation.
		/// </summary>
		private SanitizeManager man = new SanitizeManager();

		[Test]
		public void ProfileDelete()
		{
			try
			{
				// A null init returns before raising events or touching ConfigManager, so nothing
				// should throw.
				man.SanitizeProfiles(null);
			}
			catch(Exception)
			{
				Assertion.Assert("Should not fail", false);
			}
			
			ProfileInit t = new ProfileInit();
			Assertion.Assert("Should be empty", t.IsEmpty());
		}
		
		[Test]
		public void ProfileInit()
		{
			ProfileInit init = new ProfileInit();
			Assertion.Assert("Should be empty", init.IsEmpty());
			UserProfile prof = new UserProfile("sdfsdfs", "glerkfd");
			init.AddProfile(prof);
			// AddTarget ignores null, so the count stays at 1 after this line.
			init.AddProfile(null);

			Assertion.Assert("Should not be empty", !init.IsEmpty());
			Assertion.Assert("Find entry", init.Targets.Contains(prof));
			Assertion.AssertEquals("Should contain 1 item", 1, init.Targets.Count);

			// try remove invalid items
			init.RemoveProfile(null);
			// A different instance with other names is not in the list, so ArrayList.Remove leaves
			// it unchanged.
			init.RemoveProfile(new UserProfile("324e3rf3", "fe32r23"));
			Assertion.Assert("Should not be empty after invali removals", !init.IsEmpty());

			// remove good item
			init.RemoveProfile(prof);

			Assertion.Assert("Should now be empty", init.IsEmpty());
		}

		[Test]
		public void WipeInit()
		{
			string name = Guid.NewGuid().ToString();
			TestUtil.CreateFile(name);
			SanitizeLib.init.WipeInit t = new SanitizeLib.init.WipeInit();
			string drive = "e:";
			t.AddDrive(drive);

			// check add drive
			Assertion.Assert("Find entry", t.Targets.Contains(drive));
			Assertion.AssertEquals("Should contain 1 item", 1, t.Targets.Count);
			
			// check remove target drive
			t.RemoveDrive(drive);
			Assertion.Assert("Should now be empty", t.IsEmpty());

			// check add filter
			FileInfo fi = new FileInfo(name);
			// Filters store the FullName string, which is why the check below looks for
			// fi.FullName rather than the FileInfo.
			t.AddFilter(fi);
			t.AddFilter(null);
			
			Assertion.Assert("Find entry", t.Filters.Contains(fi.FullName));
			Assertion.AssertEquals("Should contain 1 item", 1, t.Filters.Count);
			
			// check remove filter
			t.RemoveFilter(fi);
			Assertion.Assert("Should now be empty", t.Filters.Count == 0);

			// check wipe all flag
			Assertion.Assert("Wipeall should be false by default", !t.WipeAll);
			t.WipeAll = true;
			Assertion.Assert("Wipeall should be now be on", t.WipeAll);
		}

		[Test]
		public void ConsumeInit()
		{
			string name = Guid.NewGuid().ToString();
			TestUtil.CreateFile(name);
			SanitizeLib.init.ConsumeInit t = new SanitizeLib.init.ConsumeInit();
			string drive = "e:";
			t.AddDrive(drive);

			Assertion.Assert("Find entry", t.Targets.Contains(drive));
			Assertion.AssertEquals("Should contain 1 item", 1, t.Targets.Count);
			
			// check remove target drive
			t.RemoveDrive(drive);
			Assertion.Assert("Should now be empty", t.IsEmpty());
		}

		[Test]
		public void TypeInit()
		{
			TypeWipeInit t = new TypeWipeInit();
			string drive = "e:";
			// Drives go to a separate list, so Targets stays empty here and holds only extensions.
			t.AddDrive(drive);

			// check add drive
			Assertion.Assert("Find entry", t.DriveList.Contains(drive));
			Assertion.AssertEquals("Should contain 1 item", 1, t.DriveList.Count);
			
			// check remove drive
			t.RemoveDrive(drive);
			Assertion.AssertEquals("Should contain 0 items", 0, t.DriveList.Count);

			string extension = "dfg";
			t.AddExtension(extension);
			t.AddExtension(null);
			
			Assertion.Assert("Find entry", t.Targets.Contains(extension));
			Assertion.AssertEquals("Should contain 1 item", 1, t.Targets.Count);

			// check remove extensions
			t.RemoveExtension(extension);
			Assertion.Assert("Should now be empty", t.Targets.Count == 0);

			// check def types flag
			Assertion.Assert("Use def types should be false by default", !t.UsePredefinedTypes);
			t.UsePredefinedTypes = true;
			Assertion.Assert("Use def types should be now be on", t.UsePredefinedTypes);
		}

		[Test]
		[Explicit("Under Mono DirectoryInfo(drive).Root is \"/\", so SanitizeType on a drive crawls the whole machine")]
		public void TypeWipeTest()
		{
			TypeWipeInit t = new TypeWipeInit();
			string drive = "c:";
			t.AddDrive(drive);
			// Extensions are stored with the period. In the crawl below, f1.dog and the nested
			// f3.dog match, while f2.dogg and f4.doc do not.
			t.AddExtension(".dog");

			// The appended backslash turns c: into c:\, so every path below sits under the drive
			// root or under c:\test.
			drive += @"\";
			string match = drive + "f1.dog";
			string nomatch = drive + "f2.dogg";
			string dir = drive + @"test\";
			string dmatch = dir + "f3.dog";
			string docf = dir + "f4.doc";
			string donef = dir + "f5.tax";
			
			TestUtil.CreateFile(match);
			TestUtil.CreateFile(nomatch);
			TestUtil.CreateDirectory(dir);
			TestUtil.CreateFile(dmatch);
			TestUtil.CreateFile(docf);
			TestUtil.CreateFile(donef);

			SanitizeManager s = new SanitizeManager();
			s.SanitizeType(t);

			Assertion.Assert("F1 should not exist", !File.Exists(match));
			Assertion.Assert("F2 should exist", File.Exists(nomatch));
			Assertion.Assert("F3 should not exist", !File.Exists(dmatch));
			Assertion.Assert("F4 should exist", File.Exists(docf));
			Assertion.Assert("F5 should exist", File.Exists(donef));

			// The second run adds the configured FINANCIAL_TYPES, and the assertions expect that
			// list to cover .tax but not .doc.
			t.UsePredefinedTypes = true;
			s.SanitizeType(t);
			Assertion.Assert("F4 should still exist", File.Exists(docf));
			Assertion.Assert("F5 should not exist", !File.Exists(donef));

		}
	}
}
