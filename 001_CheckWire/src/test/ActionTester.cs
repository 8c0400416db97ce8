/*
 * Exercises the checksum, secure-delete, file-type and file-system listing actions by running
 * Execute on ActionTarget wrappers around FileInfo or DirectoryInfo objects built from relative
 * paths, then checking what each action exposes afterwards. Several tests attach
 * ActionTestListener instances to BeforeAction, InfoAction and AfterAction, flip their approve
 * flag between runs and compare event_count values. Those counts pin down the event order the
 * actions must follow in these tests. A rejected BeforeAction stops the work and suppresses
 * InfoAction but still raises AfterAction. A rejected InfoAction stops the work and suppresses
 * AfterAction.
 */
using System;
using System.IO;
using System.Collections;
using NUnit.Framework;

using CheckWire.action;
using CheckWire.exclusion;

namespace CheckWire.test
{
	/// <summary>
	/// Tests various server actions.
	/// </summary>
	[TestFixture]
	public class ActionTester
	{
		
		/// <summary>
		/// Test generating a checksum
		/// </summary>
		[Test]
		public void TestChecksumAction()
		{
		    // Relative paths resolve against the process working directory, so the test files
		    // appear wherever the runner starts.
		    string file = "./profit.txt";
		    TestUtil.CreateFile(file);
		    
		    string file2 = "./profit2.txt";
		    TestUtil.CreateFile(file2);
		    
			ChecksumAction check = new ChecksumAction();
			
			// One action object is reused throughout, and the test relies on ChecksumString
			// reflecting only the most recent Execute.
			check.Execute(new ActionTarget(new FileInfo(file)));
			Assertion.AssertNotNull("Checksum on file",check.ChecksumString);
			
			string firstcheck = check.ChecksumString;
			check.Execute(new ActionTarget(new FileInfo(file)));
			// Hashing the unchanged file twice must give the same string; firstcheck keeps that
			// value for the comparison after the append.
			Assertion.AssertEquals("Checksum on SAME file",firstcheck,check.ChecksumString);
			
			// change file and recalc
			TestUtil.AppendToFile(file);
			check.Execute(new ActionTarget(new FileInfo(file)));
			// After the append the contents differ, so the new checksum must differ from
			// firstcheck.
			Assertion.Assert("Checksum on SAME file,different contents",!firstcheck.Equals(check.ChecksumString));
			
			string checkint = check.ChecksumString;
			// file now holds appended content that file2 lacks, so their checksums are expected to
			// differ.
			check.Execute(new ActionTarget(new FileInfo(file2)));
			Assertion.Assert("Checksum on diff file, diff contents",!checkint.Equals(check.ChecksumString));
		}
		
		/* test with events */
		
		[Test]
		public void TestChecksumActionWithEvents()
		{
		    string file = "./profit_event.txt";
		    TestUtil.CreateFile(file);
		    		    
			ChecksumAction check = new ChecksumAction();
			
			ActionTestListener listenbef = new ActionTestListener(true);
			ActionTestListener listenaft = new ActionTestListener(true);
			
			// Each event has its own listener, so the counts below show exactly one BeforeAction,
			// one InfoAction and one AfterAction for a single successful checksum run.
			check.BeforeAction +=  new ActionEventDelegate(listenbef.Approver);
			check.AfterAction += new ActionEventDelegate(listenaft.Approver);
			
			ActionTestListener listenInfo = new ActionTestListener(true);
			check.InfoAction +=  new ActionEventDelegate(listenInfo.Approver);
			
			check.Execute(new ActionTarget(new FileInfo(file)));
			Assertion.AssertNotNull("Checksum on file",check.ChecksumString);
			
			int expect = 1;
			Assertion.AssertEquals("Listener on checksum check before event",expect,listenbef.event_count);
			Assertion.AssertEquals("Listener on checksum check info event",expect,listenInfo.event_count);
			Assertion.AssertEquals("Listener on checksum check after event",expect,listenaft.event_count);
		}
		
		/* test ignore of folders etc */
		[Test]
		public void TestChecksumActionIgnore()
		{		    			  
			ChecksumAction check = new ChecksumAction();
			
			// A fresh action is run on a missing file, a bare drive and a directory, and for each
			// the test expects Checksum to stay null, meaning no hash is produced in these cases.
			check.Execute(new ActionTarget(new FileInfo("c:/test/zzzzzz.txt")));
			Assertion.AssertNull("Checksum skip non-existant file",check.Checksum);
			check.Execute(new ActionTarget(new FileInfo("c:")));
			Assertion.AssertNull("Checksum skip drive",check.Checksum);
			check.Execute(new ActionTarget(new FileInfo("c:/windows")));
			Assertion.AssertNull("Checksum skip directory",check.Checksum);
		}
		
		
		/* Secure Delete action */
		
		[Test]
		public void TestSecDeleteAction()
		{
		    string file = "./deltest.txt";
		    TestUtil.CreateFile(file);
		    // The file is made read-only first, and the action is still expected to remove it.
		    TestUtil.MakeReadOnly(new FileInfo(file));
		    		    
			SecureDeleteAction delete = new SecureDeleteAction();
			delete.Execute(new ActionTarget(new FileInfo(file)));
			Assertion.Assert("Secure delete file, should be gone",!File.Exists(file));
			
			/* non-existant file */
			string notthere = "./notthere.txt";
			// No assertion follows; the test only requires that deleting a missing path does not
			// throw.
			delete.Execute(new ActionTarget(new FileInfo(notthere)));
			
			/* non empty directory */
			string dir = "testsecdel";
			TestUtil.CreateDirectory(dir);
			Assertion.Assert("Pre check,test dir should exist",Directory.Exists(dir));
			
			string file1 = "f1.txt";
			string file2 = "f2.txt";
			
			string f1 = dir + "/" + file1;
			string f2 = dir + "/" + file2;
			
			TestUtil.CreateFile(f1);
			TestUtil.CreateFile(f2);
			// A directory that still holds files is expected to be left in place together with its
			// contents.
			delete.Execute(new ActionTarget(new DirectoryInfo(dir)));
			Assertion.Assert("Nonempty directory,dir should be there",Directory.Exists(dir));
			Assertion.Assert("Nonempty delete directory,f1 should be there",File.Exists(f1));
			Assertion.Assert("Nonempty delete directory,f1 should be there",File.Exists(f2));
			
			// empty the directory
			delete.Execute(new ActionTarget(new FileInfo(f1)));
			delete.Execute(new ActionTarget(new FileInfo(f2)));
			// Once both files are deleted the directory is empty; it is also made read-only, and
			// the action must still remove it.
			TestUtil.MakeReadOnly(new DirectoryInfo(dir));
			delete.Execute(new ActionTarget(new DirectoryInfo(dir)));
		    Assertion.Assert("Secure delete directory,dir should be gone",!Directory.Exists(dir));
		    Assertion.Assert("Secure delete directory,f1 should be gone",!File.Exists(f1));
			Assertion.Assert("Secure delete directory,f1 should be gone",!File.Exists(f2));

		}
		
		/* test secure delete with events */
		[Test]
		public void TestSecDeleteActionWithEvents()
		{
		    string file = "./deltest.txt";
		    TestUtil.CreateFile(file);
		    		    
			SecureDeleteAction delete = new SecureDeleteAction();
			
			// The before listener starts out rejecting, so the first Execute must leave the file
			// in place, yet the after listener still counts one event.
			ActionTestListener listenbef = new ActionTestListener(false);
			ActionTestListener listenaft = new ActionTestListener(true);
			
			delete.BeforeAction +=  new ActionEventDelegate(listenbef.Approver);
			delete.AfterAction += new ActionEventDelegate(listenaft.Approver);
			delete.Execute(new ActionTarget(new FileInfo(file)));
			Assertion.Assert("Secure delete file, should not be allowed to delete by listener",File.Exists(file));
			int expect = 1;
			Assertion.AssertEquals("Listener check 1 before event",expect,listenbef.event_count);
		    Assertion.AssertEquals("Listener check 1 after event",expect,listenaft.event_count);
			
			/* reapprove and check again */
		    listenbef.approve = true;
		    // With approve now true, the same action deletes the file and both counters reach 2.
		    delete.Execute(new ActionTarget(new FileInfo(file)));
			Assertion.Assert("Secure delete file, listener should now allow deletion",!File.Exists(file));
			expect++;
			Assertion.AssertEquals("Listener check 2 before event",expect,listenbef.event_count);
		    Assertion.AssertEquals("Listener check 2 after event",expect,listenaft.event_count);
			
			/* non-existant file */
			string notthere = "./notthere.txt";
			delete.Execute(new ActionTarget(new FileInfo(notthere)));
			
			/* non empty directory */
			string dir = "testsecdel_event";
			TestUtil.CreateDirectory(dir);
			Assertion.Assert("Pre check,test dir should exist",Directory.Exists(dir));
			
			string file1 = "f1.txt";
			string file2 = "f2.txt";
			
			string f1 = dir + "/" + file1;
			string f2 = dir + "/" + file2;
			
			TestUtil.CreateFile(f1);
			TestUtil.CreateFile(f2);
			
			// Counters are reset so the directory phase counts from zero, and expect is reassigned
			// to match.
			listenbef.ClearCount();
			listenaft.ClearCount();
			
			/* don't approve first event */
			listenbef.approve = false;
			// The directory run is vetoed here, giving one before event and one after event and
			// leaving the directory untouched.
			delete.Execute(new ActionTarget(new DirectoryInfo(dir)));
			Assertion.Assert("Secure delete directory,should not be allowed to delete by listener",Directory.Exists(dir));
			expect = 1;
			Assertion.AssertEquals("Listener check 3 before event",expect,listenbef.event_count);
		    Assertion.AssertEquals("Listener check 3 after event",expect,listenaft.event_count);
		    
		    /* approve 1st,not 2nd */
		    listenbef.approve = true;
		    // add info listener
		    ActionTestListener listeninfo = new ActionTestListener(true);
		    // The info listener is attached only now, so its count starts with the next run.
		    delete.InfoAction +=  new ActionEventDelegate(listeninfo.Approver);
		    	    
		    delete.Execute(new ActionTarget(new DirectoryInfo(dir)));
		    Assertion.Assert("Secure delete directory,non empty dir",Directory.Exists(dir));
			// Traced: before goes from 1 to 2 and after from 1 to 2. The freshly attached info
			// listener is expected to reach 2 from this single run on a non-empty directory, which
			// the action still leaves in place.
			expect = 2;
			Assertion.AssertEquals("Listener check 4 before event",expect,listenbef.event_count);
			Assertion.AssertEquals("Listener check 4 info event",expect,listeninfo.event_count);
		    Assertion.AssertEquals("Listener check 4 after event",expect,listenaft.event_count);
			
		    /* now approve all */
		    delete.Execute(new ActionTarget(new FileInfo(f1)));
			delete.Execute(new ActionTarget(new FileInfo(f2)));
			delete.Execute(new ActionTarget(new DirectoryInfo(dir)));
			Assertion.Assert("Secure delete directory,listener should now allow deletion",!Directory.Exists(dir));
			// Three more approved runs (f1, f2, then the now-empty directory) add one event to
			// every listener each: 2 + 3 = 5.
			expect = 5;
			Assertion.AssertEquals("Listener check 5 before event",expect,listenbef.event_count);
			Assertion.AssertEquals("Listener check 5 info event",expect,listeninfo.event_count);
		    Assertion.AssertEquals("Listener check 5 after event",expect,listenaft.event_count);		    

		}
		
		/* 
		 *        File Type Finder Action tests 
		 *
		 */

		/* should fail with empty type list */
		[Test]	
		[ExpectedException( typeof( CheckWire.exception.ActionFormatException ) )]
	    public void TestFileTypeActionEmptyFail()
	    {
	        // FileTypeFinder must reject an empty extension list in its constructor with
	        // ActionFormatException; the test passes only if that exception is thrown.
	        IList filters = new ArrayList();
			FileTypeFinder finder = new FileTypeFinder(filters);    
	    }
	    
	    /* shold fail with null list */
	    [Test]	
		[ExpectedException( typeof( CheckWire.exception.ActionFormatException ) )]
	    public void TestFileTypeActionNullFail()
	    {
			// A null list must raise the same ActionFormatException.
			FileTypeFinder finder = new FileTypeFinder(null);    
	    }
	    
				
		[Test]
		public void TestFileTypeAction()
		{
			IList filters = new ArrayList();
			filters.Add(".mp3");
			filters.Add(".doc");
			
			FileTypeFinder finder = new FileTypeFinder(filters);
			
			int check = 0;
	        // FilesFound is expected to be empty before any Execute.
	        Assertion.AssertEquals("Initial File list should have " + check + "entries",   check, finder.FilesFound.Count);
	        
	         // test with no filter match
	        string dirname = "dir_check";
			TestUtil.CreateDirectory(dirname);
	        
	        // Executing on a directory adds nothing, and neither does the .txt file below, since
	        // only .mp3 and .doc are listed.
	        finder.Execute(new ActionTarget(new DirectoryInfo(dirname)));
	        Assertion.AssertEquals("File list should have " + check + "entries",check, finder.FilesFound.Count);
	        
	        string f0 = dirname + "/test.txt";
	        TestUtil.CreateFile(f0);
	        finder.Execute(new ActionTarget(new FileInfo(f0)));
	        Assertion.AssertEquals("File list should have " + check + "entries",   check, finder.FilesFound.Count);
	        
	        // test with match
	        string f1 = dirname + "/test1.mp3";
	        TestUtil.CreateFile(f1);
	        // f2 is the same path as f1, so the same file is executed twice.
	        string f2 = dirname + "/test1.mp3";
	        TestUtil.CreateFile(f2);
	        string f3 = dirname + "/test1.doc";
	        TestUtil.CreateFile(f3);
	        // check is 3 even though only two distinct files exist. The finder is expected to add
	        // the FullName string once per matching Execute, duplicates included, and the Contains
	        // checks below look up that string.
	        check = 3;
	        
	        finder.Execute(new ActionTarget(new FileInfo(f1)));
	        finder.Execute(new ActionTarget(new FileInfo(f2)));
	        finder.Execute(new ActionTarget(new FileInfo(f3)));
	        
	        Assertion.AssertEquals("File list should have " + check + "entries",   check, finder.FilesFound.Count);
	        Assertion.Assert("File list should contain file1",finder.FilesFound.Contains(new FileInfo(f1).FullName));
	        Assertion.Assert("File list should contain file2",finder.FilesFound.Contains(new FileInfo(f2).FullName));
	        Assertion.Assert("File list should contain file3",finder.FilesFound.Contains(new FileInfo(f3).FullName));
	        Assertion.Assert("File list should not contain file0",!finder.FilesFound.Contains(new FileInfo(f0).FullName));
		}
	    
	    		
		[Test]
		public void TestFileTypeActionWithEvents()
		{
			IList filters = new ArrayList();
			filters.Add(".txt");
			
			FileTypeFinder finder = new FileTypeFinder(filters);

			string f1 = "./test.txt";
			TestUtil.CreateFile(f1);
			
			// Before rejects on the first run, so nothing is added; info is not raised for the
			// vetoed run, while after still is.
			ActionTestListener listenbef = new ActionTestListener(false);
			ActionTestListener listenaft = new ActionTestListener(true);
			
			finder.BeforeAction +=  new ActionEventDelegate(listenbef.Approver);
			finder.AfterAction += new ActionEventDelegate(listenaft.Approver);
			
			ActionTestListener listenInfo = new ActionTestListener(true);
			finder.InfoAction += new ActionEventDelegate(listenInfo.Approver);
			
			finder.Execute(new ActionTarget(new FileInfo(f1)));

			int check = 0;
	        Assertion.AssertEquals("File list should have " + check + "entries. Operation canceled by listener",   check, finder.FilesFound.Count);
	        int expect = 1;
	        Assertion.AssertEquals("Listener check 1 before event",expect,listenbef.event_count);
	        Assertion.AssertEquals("Listener check 1 after event",expect,listenaft.event_count);

	        /* approve caller and check */
	        listenbef.approve = true;
	        finder.Execute(new ActionTarget(new FileInfo(f1)));
	        check = 1;
	        Assertion.AssertEquals("File list should have " + check + "entries. Operation approved by listener",   check, finder.FilesFound.Count);
	        Assertion.Assert("File list should contain file",finder.FilesFound.Contains(new FileInfo(f1).FullName));
	        expect++;
	        Assertion.AssertEquals("Listener check 2 before event",expect,listenbef.event_count);
	        // Info lags by one: 0 after the vetoed run and 1 after the approved one, against 2
	        // before events and 2 after events.
	        Assertion.AssertEquals("Listener check 2 info event",expect-1,listenInfo.event_count);
	        Assertion.AssertEquals("Listener check 2 after event",expect,listenaft.event_count);
	        
		}
		
		
		/* test folder finder */
		[Test]
		public void TestFileSystemActionWithEvents()
		{
			string dirname = "d1_test";
			string filename = "test.txt";
			string f1 = dirname +"/" + filename;
			
			FileSystemListAction finder = new FileSystemListAction();
			
			TestUtil.CreateDirectory(dirname);
			TestUtil.CreateFile(f1);
			
			ActionTestListener listenbef = new ActionTestListener(false);
			finder.BeforeAction +=  new ActionEventDelegate(listenbef.Approver);

			ActionTestListener listenInfo = new ActionTestListener(true);
			finder.InfoAction += new ActionEventDelegate(listenInfo.Approver);
			
			ActionTestListener listenaft = new ActionTestListener(true);
			finder.AfterAction += new ActionEventDelegate(listenaft.Approver);
			
			// First run: before rejects, so EntriesFound stays empty, info is 0 and after is 1.
			finder.Execute(new ActionTarget(new DirectoryInfo(dirname)));

			int check = 0;
	        Assertion.AssertEquals("File list should have " + check + "entries. Operation canceled by before listener",check, finder.EntriesFound.Count);
	        int expect = 1;
	        Assertion.AssertEquals("Listener check 1 before event",expect,listenbef.event_count);
	        Assertion.AssertEquals("Listener check 1 info event",expect-1,listenInfo.event_count);
	        Assertion.AssertEquals("Listener check 1 after event",expect,listenaft.event_count);

	        /* approve caller to info but reject  info action afterwards*/
	        listenbef.approve = true;
	        // Second run: before approves but the info listener rejects. The call may end in
	        // CancelException, which is swallowed so the counters can still be checked.
	        listenInfo.approve = false;
	        try 
	        {
	        	finder.Execute(new ActionTarget(new DirectoryInfo(dirname)));
	        }
	        catch (CancelException) {}
	        
	        // The info veto leaves EntriesFound empty and suppresses AfterAction: before is 2,
	        // info 1 and after still 1.
	        Assertion.AssertEquals("File list should have " + check + "entries. Operation canceled by info listener",   check, finder.EntriesFound.Count);
	        expect ++;
	        Assertion.AssertEquals("Listener check 2 before event",expect,listenbef.event_count);
	        Assertion.AssertEquals("Listener check 2 info event",expect-1,listenInfo.event_count);
	        Assertion.AssertEquals("Listener check 2 after event",expect-1,listenaft.event_count);
	        
	        /* approve caller to info and approve info action */
	        listenInfo.approve = true;
	        // Third run with everything approved: before is 3, info 2 and after 2, and the
	        // directory itself is recorded.
	        finder.Execute(new ActionTarget(new DirectoryInfo(dirname)));
	        expect ++;
	        Assertion.AssertEquals("Listener check 3 before event",expect,listenbef.event_count);
	        Assertion.AssertEquals("Listener check 3 info event",expect-1,listenInfo.event_count);
	        Assertion.AssertEquals("Listener check 3 after event",expect-1,listenaft.event_count);
	        
	        /* add a file */
	        finder.Execute(new ActionTarget(new FileInfo(f1)));
	        // The directory from the third run plus the file from this run give 2 entries, so
	        // EntriesFound accumulates across Execute calls.
	        check = 2;
	        Assertion.AssertEquals("File list should have " + check + "entries. Operation approved by listener",   check, finder.EntriesFound.Count);
	        
	      
	        bool found_direct = false;
	        bool found_file = false;
	        
	        string direct_str = new DirectoryInfo(dirname).FullName;
	        string file_str = new FileInfo(f1).FullName;
	        
		    // EntriesFound holds ActionTarget objects, so matching goes through InfoItem.FullName
		    // rather than a Contains lookup as with FilesFound.
		    foreach (ActionTarget target in finder.EntriesFound)
		    {
		    	FileSystemInfo eelem = target.InfoItem;
		        if (eelem.FullName.Equals(direct_str))
		            found_direct = true;
		        else if (eelem.FullName.Equals(file_str))
		            found_file = true;
		    }		    
	        Assertion.Assert("File list should contain direct",found_direct);
	        Assertion.Assert("File list should contain file",found_file);
	        
	        

		}
		
	}
}
