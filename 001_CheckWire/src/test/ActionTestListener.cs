/*
 * Test listener that counts each event it handles and answers every one with the same approve or
 * refuse decision, which a test can change between crawls.
 */
using System.Security.Cryptography;
using CheckWire.utility;

namespace CheckWire.test
{
	public class ActionTestListener
	{
		public bool approve = false;
		public int event_count = 0;

		public ActionTestListener( bool approve)
		{
			this.approve = approve;
		}

		public action.ActionResponse Approver(object sender , action.ActionEventInfo e)
		{
			event_count++;
			return new action.ActionResponse(approve);
		}

		public void ClearCount()
		{
			event_count=0;
		}
	}
}
