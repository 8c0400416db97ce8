/*
 * NUnit tests for FileCrawler: registering and removing actions and targets, crawl counts with and
 * without exclusions, going on after a failing child, checksum snapshots kept in Lothar, and
 * secure deletes gated by event listeners. Files are made under the working directory with
 * TestUtil, which deletes any earlier copy first. ConfigManager and Lothar are process-wide, so
 * several tests clear them before crawling, and state a test leaves in them can reach later tests.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using NUnit.Framework;
using Microsoft.Win32;
using CheckWire;
using CheckWire.action;
using CheckWire.exclusion;


namespace CheckWire.test
{
	[TestFixture]
	public class CrawlerTester
	{
		private FileCrawler crawl = null;

	
		/// <summary>
		/// NUnit runs this before each test, so crawl starts with no actions or targets; some tests
		/// build their own crawler instead.
		/// </summary>
		[SetUp]
		public void Init()
		{
			crawl = new FileCrawler();
		}

		[Test]
		public void CrawlerActionConfig()
		{
			BaseAction action1 = new ChecksumAction();
			BaseAction action2 = new ChecksumAction();

			Assertion.AssertEquals("Should have 0 actions registered",0,crawl.GetActions().Count); 
			crawl.RegisterAction(action1);
			Assertion.AssertEquals("Should have 1 action registered",1,crawl.GetActions().Count); 
			// A second ChecksumAction equals the first because actions compare by runtime type, so
			// it is not registered.
			crawl.RegisterAction(action2);
			Assertion.AssertEquals("Should have 1 action registered after dup reg",1,crawl.GetActions().Count); 
			crawl.RegisterAction(null);
			Assertion.AssertEquals("Should have 1 action registered after null reg",1,crawl.GetActions().Count); 
			crawl.RemoveAction(action1);
			Assertion.AssertEquals("Should have 0 actions registered after rm",0,crawl.GetActions().Count); 
			crawl.RegisterAction(action1);
			Assertion.AssertEquals("Should have 1 action re-registered",1,crawl.GetActions().Count); 
			// Likewise a fresh instance of the same type removes the registered one.
			crawl.RemoveAction(new ChecksumAction());
			Assertion.AssertEquals("Should have 0 actions registered after rm of same type",0,crawl.GetActions().Count); 
			crawl.RegisterAction(action1);
			Assertion.AssertEquals("Should have 1 action re-registered (2)",1,crawl.GetActions().Count); 
			// Removing null finds nothing equal to it and leaves the list unchanged.
			crawl.RemoveAction(null);
			Assertion.AssertEquals("Should have 1 actions registered after rm null",1,crawl.GetActions().Count); 
			crawl.ClearAllActions();
			Assertion.AssertEquals("Should have 0 actions registered after clear all",0,crawl.GetActions().Count); 
		}


		/// <summary>
		/// Counts the Before events FailFirst sees; only CrawlerGoesOnAfterChildFailure uses it.
		/// </summary>
		private int before_count = 0;

		/// <summary>
		/// Throws on the first Before event and approves the rest; the exception leaves Execute
		/// before the work and before the After event.
		/// </summary>
		private ActionResponse FailFirst(object sender, ActionEventInfo e)
		{
			if (++before_count == 1)
				throw new IOException("In use: " + e.name);
			return new ActionResponse(true);
		}

		[Test]
		public void CrawlerGoesOnAfterChildFailure()
		{
			string t1dir = "testcrawlfail";
			TestUtil.CreateDirectory(t1dir);
			TestUtil.CreateFile(t1dir + "/f1.txt");
			TestUtil.CreateFile(t1dir + "/f2.txt");
			ConfigManager.Instance.ClearAllExclusions();
			BaseAction action1 = new ChecksumAction();
			action1.BeforeAction += new ActionEventDelegate(FailFirst);
			crawl.RegisterAction(action1);
			crawl.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));
			// The directory lists f1 and f2, and whichever comes first throws from Before; the
			// directory's per-child catch logs it and moves to the other child, then actions play
			// on the directory itself, giving 3 Before events.
			crawl.ExecuteCrawler();
			// The first child fails; the other child and the folder are still reached.
			Assertion.AssertEquals("Both children and the folder", 3, before_count);
		}

		[Test]
		public void CrawlerTargetConfig()
		{
			// Neither path has to exist: AddTarget only needs a non-null info and full name, and
			// targ2 resolves against the working directory.
			string targ1 = "c:/sdsd/mordf";
			string targ2 = "marklar";

			Assertion.AssertEquals("Should have 0 targets",0,crawl.GetTargets().Count); 
			ActionTarget t1 = new ActionTarget(new FileInfo(targ1));
			crawl.AddTarget(t1);
			Assertion.AssertEquals("Should have 1 target",1,crawl.GetTargets().Count); 
			// A redundant "." in the path gives the same FullName, so this target counts as a
			// duplicate.
			ActionTarget t2 = new ActionTarget(new FileInfo("c:/sdsd/./mordf"));
			crawl.AddTarget(t2);
			Assertion.AssertEquals("Should have 1 target after dup add with spaces",1,crawl.GetTargets().Count); 
			crawl.AddTarget(null);
			Assertion.AssertEquals("Should have 1 target after null add",1,crawl.GetTargets().Count); 
			ActionTarget t3 = new ActionTarget(new FileInfo(targ2));
			crawl.AddTarget(t3);
			Assertion.AssertEquals("Should have 2 targets after second add",2,crawl.GetTargets().Count); 
			// Removal uses the same path equality, so t1 goes and t3 stays.
			crawl.RemoveTarget(t1);
			Assertion.AssertEquals("Should have 1 targets after rm",1,crawl.GetTargets().Count); 
			Assertion.Assert("Should find target2 after rm",crawl.GetTargets().Contains(t3)); 
			crawl.RemoveTarget(null);
			Assertion.AssertEquals("Should have 1 targets after rm null",1,crawl.GetTargets().Count); 
			crawl.ClearAllTargets();
			Assertion.AssertEquals("Should have 0 targets after clear all",0,crawl.GetTargets().Count); 
		}

		[Test]
		public void CrawlerExecute()
		{
			FileCrawler single_crawl = new FileCrawler();
			
			// With no targets nothing is visited and the count is 0.
			Assertion.AssertEquals("crawl count = 0 for no targets",0,single_crawl.ExecuteCrawler());

			string t1dir = "testcrawl";
			TestUtil.CreateDirectory(t1dir);
			string t1 = "f1.txt";
			string t2 = "f2.txt";
			TestUtil.CreateFile(t1dir + "/" + t1);
			TestUtil.CreateFile(t1dir + "/" + t2);

			single_crawl.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));

			// The count covers every target reached, directories included: testcrawl plus its two
			// files makes 3. Each call resets the count first.
			Assertion.AssertEquals("crawl count = 3 for new test dir",3,single_crawl.ExecuteCrawler());

			// Add a single file exclusion
			ConfigManager.Instance.AddExclusion(new StringExclusion((new FileInfo(t1dir + "/" + t2)).FullName));
			// f2 matches the global exclusion and is skipped, leaving the directory and f1.
			Assertion.AssertEquals("crawl count = 2 for new test dir (file exclusion)",2,single_crawl.ExecuteCrawler());

			// clear the exclusion and create a dir to exclude
			ConfigManager.Instance.ClearAllExclusions();
			ConfigManager.Instance.AddExclusion(new StringExclusion((new DirectoryInfo(t1dir)).FullName));
			// The directory itself is rejected before it is counted or listed, so none of its
			// files are reached and the count is 0. This exclusion stays in ConfigManager after
			// the test.
			Assertion.AssertEquals("crawl count = 0 for new test dir (dir exclusion)",0,single_crawl.ExecuteCrawler());			
		}

		[Test]
		public void TestForDiffsExecute()
		{
			FileCrawler single_crawl = new FileCrawler();
			BaseAction action1 = new ChecksumAction();
			single_crawl.RegisterAction(action1);
			// Lothar is shared across the process, so it is emptied before the object counts below
			// are checked.
			Lothar.Instance.Clear();
			ConfigManager.Instance.ClearAllExclusions();

			string t1dir = "testcrawl";
			TestUtil.CreateDirectory(t1dir);
			string t1 = "f1.txt";
			string t2 = "f2.txt";
			string full_t1 = t1dir + "/" + t1;
			string full_t2 = t1dir + "/" + t2;
			TestUtil.CreateFile(full_t1);

			single_crawl.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));

			// Only f1 exists yet, so the count is 2 (directory and f1), while the store gets one
			// entry, keyed by f1's full path; the directory adds none.
			Assertion.AssertEquals("crawl count = 2 for new test dir",2,single_crawl.ExecuteCrawler());
			Assertion.AssertEquals("Persist count = 1 for new test dir",1,Lothar.Instance.GetObjectCount());
			
			Assertion.Assert("Persist should contain f1",Lothar.Instance.ContainsKey((new FileInfo(full_t1)).FullName));
			Assertion.Assert("Persist should NOT contain f2",!Lothar.Instance.ContainsKey((new FileInfo(full_t2)).FullName));

			TestUtil.CreateFile(full_t2);
			// After f2 is created the next crawl adds its entry beside f1's.
			single_crawl.ExecuteCrawler();
			Assertion.AssertEquals("Persist count = 2 for new test dir",2,Lothar.Instance.GetObjectCount());
			Assertion.Assert("Persist should contain f1",Lothar.Instance.ContainsKey((new FileInfo(full_t1)).FullName));
			Assertion.Assert("Persist should contain f2",Lothar.Instance.ContainsKey((new FileInfo(full_t2)).FullName));

			ChecksumTarget csum1 = (ChecksumTarget)Lothar.Instance.GetObject((new FileInfo(full_t1)).FullName);
			// f1's head snapshot is read before the append and compared with the one read after
			// the next crawl; the appended lines must change both the checksum and the
			// last-modified time.
			ChecksumTarget.ChecksumSnapshot snap1 = csum1.PeekAtHead();

			TestUtil.AppendToFile(full_t1);

			single_crawl.ExecuteCrawler();

			ChecksumTarget csum2 = (ChecksumTarget)Lothar.Instance.GetObject((new FileInfo(full_t1)).FullName);
			ChecksumTarget.ChecksumSnapshot snap2 = csum2.PeekAtHead();
			
			Assertion.Assert("Post checksum should be different",!snap1.Checksum.Equals(snap2.Checksum));
			Assertion.Assert("Post file date should be different",!snap1.LastModified.Equals(snap2.LastModified));
		

		}

		[Test]
		public void TestSecureDeleteExecute()
		{
			FileCrawler single_crawl = new FileCrawler();
			BaseAction action1 = new SecureDeleteAction();
			// test listeners
			ActionTestListener notapprove_listener = new ActionTestListener(false);
			ActionTestListener approve_listener = new ActionTestListener(true);
			// Before refuses while After and Info approve; a refusal skips the delete work, which
			// is what raises Info.
			action1.BeforeAction += new ActionEventDelegate(notapprove_listener.Approver);
			action1.AfterAction += new ActionEventDelegate(approve_listener.Approver);
			ActionTestListener info_listener = new ActionTestListener(true);
			action1.InfoAction += new ActionEventDelegate(info_listener.Approver);
			single_crawl.RegisterAction(action1);

			ConfigManager.Instance.ClearAllExclusions();

			string t1dir = "testcrawl";
			TestUtil.CreateDirectory(t1dir);
			TestUtil.CreateDirectory(Path.Combine(t1dir,"sub1"));
			TestUtil.CreateDirectory(Path.Combine(t1dir,"sub2"));
			string t1 = "f1.txt";
			string full_t1 = t1dir + "/" + t1;
			TestUtil.CreateFile(full_t1);
			single_crawl.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));

			single_crawl.ExecuteCrawler();
			// Four targets are reached: testcrawl, sub1, sub2 and f1. Each raises Before and After
			// once, and Info stays at 0 because every delete was refused.
			int expect = 4;
			Assertion.Assert("Crawl Secure delete directory,should not be allowed to delete by listener",Directory.Exists(t1dir));
			Assertion.Assert("Crawl Secure delete file,should not be allowed to delete by listener",File.Exists(full_t1));
			Assertion.AssertEquals("Listener check before event",expect,notapprove_listener.event_count);		
			Assertion.AssertEquals("Listener check info event",0,info_listener.event_count);		
			Assertion.AssertEquals("Listener check after event",expect,approve_listener.event_count);

			notapprove_listener.approve = true;
			// Now approved: children are handled before their parent, so sub1, sub2 and f1 go
			// before testcrawl, which is removed. Before and After each reach 8 and Info reaches
			// 4.
			single_crawl.ExecuteCrawler();
			Assertion.Assert("Crawl Secure delete directory,listener should now allow deletion",!Directory.Exists(t1dir));
			expect += 4; // plus four now because of the delete
			Assertion.AssertEquals("Listener check before event",expect,notapprove_listener.event_count);		
			Assertion.AssertEquals("Listener check info event",expect-4,info_listener.event_count);		
			Assertion.AssertEquals("Listener check after event",expect,approve_listener.event_count);
		}

		[Test]
		public void TestSecureDeleteSubExclusion()
		{
			FileCrawler single_crawl = new FileCrawler();
			BaseAction action1 = new SecureDeleteAction();
			// test listeners
			ActionTestListener notapprove_listener = new ActionTestListener(true);
			ActionTestListener approve_listener = new ActionTestListener(true);
			action1.BeforeAction += new ActionEventDelegate(notapprove_listener.Approver);
			action1.AfterAction += new ActionEventDelegate(approve_listener.Approver);
			ActionTestListener info_listener = new ActionTestListener(true);
			action1.InfoAction += new ActionEventDelegate(info_listener.Approver);
			single_crawl.RegisterAction(action1);

			ConfigManager.Instance.ClearAllExclusions();

			// this creates the main test dir 
			string t1dir = "testcrawl";
			TestUtil.CreateDirectory(t1dir);

			// this creates a file to be deleted
			string t1 = "f1.txt";
			// full path fiel name
			string full_t1 = t1dir + "/" + t1;
			// this creates a second dir to be excluded
			string t2dir = t1dir +"/"+"d2";
			// this create a second file to move around
			string t2 = "f2.txt";
			// full path file name
			string full_t2 = t2dir + "/" + t2;
			
			// prepare test dirs and files
			TestUtil.CreateDirectory(t1dir);
			TestUtil.CreateFile(full_t1);
			TestUtil.CreateDirectory(t2dir);
			TestUtil.CreateFile(full_t2);

			// exclude the second dir
			ConfigManager.Instance.AddExclusion(new StringExclusion((new DirectoryInfo(t2dir)).FullName));
			// d2 is rejected by the global exclusion before it is counted or listed, so f2 is
			// never reached; only testcrawl and f1 raise Before and After.
			single_crawl.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));
			single_crawl.ExecuteCrawler();
			int expect = 2;
			// testcrawl is expected to survive its approved delete while it still holds d2.
			Assertion.Assert("parent dir - should still exist",Directory.Exists(t1dir));
			Assertion.Assert("Excluded d2 - should still exist",Directory.Exists(t2dir));
			Assertion.Assert("Excluded f2 - should still exist",File.Exists(full_t2));
			Assertion.Assert("Non-Excluded f1 - should NOT exist",!File.Exists(full_t1));
			Assertion.AssertEquals("Listener check before event",expect,notapprove_listener.event_count);		
			// Info comes only from the delete work on f1 and testcrawl, and together they raise 3
			// events.
			Assertion.AssertEquals("Listener check info event",3,info_listener.event_count);		
			Assertion.AssertEquals("Listener check after event",expect,approve_listener.event_count);
		}

	}
}
