/*
 * Exercises SecureConsume against drive "e:" through one listener that counts events by status.
 * ConsumeSuccessTest runs Execute three times on the same instance and listener. Between runs it
 * changes the listener flags and instance properties, so the cancel, error and complete paths each
 * add a known number of events to running totals. The last two tests expect the constructor to
 * throw for paths that are not existing directories.
 */
using System;
using NUnit.Framework;

namespace FileDelete.test {

    /// <summary>
    ///    Tests for SecureConsume.
    /// </summary>
    [TestFixture]
		public class SecConsumeTest {

        [Test]
        public void ConsumeSuccessTest() {
			string drive_name = "e:";
			// Cancel is true, so the first Working event gets a cancelling response: one Working
			// plus one Canceled event, after one written chunk.
			TestListener list = new TestListener(true);

			SecureConsume sc = new SecureConsume(drive_name);
			sc.DoDelete = false;
			sc.ConsumeEvent += new ConsumerEventDelegate(list.Action);

			ulong start_free = SecureConsume.GetDriveFreeSpace(drive_name);

			int event_count = 2;
			int cancel_count = 1;
			int work_count = 1;
			int complete_count = 0;
			int error_count = 0;

			sc.Execute();
					
			// With DoDelete false the cancelled file stays, so free space should drop by exactly
			// the one 1024000-byte chunk written before the cancel.
			Assertion.AssertEquals ("Check drive space after cancel call", 
                start_free , SecureConsume.GetDriveFreeSpace(drive_name) + 1024000 );
 
			CheckEventCounts ("Cancel", list, event_count, cancel_count, work_count, complete_count, error_count );

			/////

			list._create_error = true;
			list._cancel = false;
			// The listener now throws on the first Working event, and Execute's catch sends one
			// Error event, which the listener counts without throwing: 2 more events, 1 more work,
			// 1 more error.
			sc.Execute();

			event_count+=2;
			work_count++;
			error_count++;

			CheckEventCounts ("Error", list, event_count, cancel_count, work_count, complete_count, error_count );
			/////

			list._create_error = false;
			sc.DoDelete = true;
			// 5120000 is five chunks of 1024000: five Working events, then the loop stops and one
			// Complete event follows, six events in all.
			sc.MaxFileSize = 5120000;
			// Re-read because the first two runs left their files on the drive.
			start_free = SecureConsume.GetDriveFreeSpace(drive_name);
			sc.Execute();

			work_count+=5;
			event_count+=6;
			complete_count++;

			// DoDelete is true here, so the file is removed in finally and free space should
			// return to its value from before this run.
			Assertion.AssertEquals ("Check drive space after Complete", start_free, SecureConsume.GetDriveFreeSpace(drive_name) );
					
			CheckEventCounts ("Complete", list, event_count, cancel_count, work_count, complete_count, error_count );
		}

        private void CheckEventCounts(string msg, TestListener list, int event_count, int cancel_count, int work_count, int complete_count, int error_count)
        {
            Assertion.AssertEquals(msg + "- event count", event_count, list.event_count);
            Assertion.AssertEquals(msg + "- work count", work_count, list.work_cnt);
            Assertion.AssertEquals(msg + "- cancel count", cancel_count, list.cancel_cnt);
            Assertion.AssertEquals(msg + "- complete count", complete_count, list.comp_cnt);
            Assertion.AssertEquals(msg + "- error count", error_count, list.error_cnt);
        }


        [ExpectedException(typeof(System.Exception))]
        [Test]
        public void ConsumeInvalFormatDriveTest()
        {
            new SecureConsume("m");
        }

        [ExpectedException(typeof(System.Exception))]
        [Test]
        public void ConsumeInvalDriveTest()
        {
            new SecureConsume("m:");
        }
    }


	/// <summary>
	/// Listener that counts consume events by status.
	/// </summary>
    public class TestListener {

        public bool _cancel;
        public bool _create_error = false;
        public int event_count;
        public int work_cnt =0;
        public int cancel_cnt=0;
        public int error_cnt=0;
        public int comp_cnt = 0;

        public ConsumerEventInfo _last_call;

        public TestListener(bool cancel)
        {
            _cancel = cancel;
        }

        /// <summary>
        /// Received Listener action
        /// </summary>
        public ConsumerEventResponse Action(Object sender, ConsumerEventInfo e)
        {
            _last_call = e;

            event_count++;
            if (e._status.Equals(ConsumerStatus.Canceled))
            {
                cancel_cnt++;
            }
            else if (e._status.Equals(ConsumerStatus.Complete)) comp_cnt++;
            else if (e._status.Equals(ConsumerStatus.Error))
            {
                error_cnt++;
            }
            else if (e._status.Equals(ConsumerStatus.Working))
            {
                work_cnt++;
            }

            // Error events are let through so the catch in Execute can report the failure without
            // the listener throwing again.
            if (_create_error && e._status.Equals(ConsumerStatus.Error) == false)
            {
                throw new Exception("create failure");
            }

            return new ConsumerEventResponse(_cancel);
        }

        public void ClearCount()
        {
            event_count = 0;
            cancel_cnt = 0;
            comp_cnt = 0;
            error_cnt = 0;
            work_cnt = 0;
        }
        
    }
}
