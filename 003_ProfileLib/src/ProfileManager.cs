/*
 * Lists and deletes user profiles through the CheckWire crawler, and passes each action's before,
 * info and after events on to its own subscribers. Each public operation first raises
 * BeforeOperation and does its work only when the response is null or approves. It then creates a
 * fresh action, wires that action's events back to the manager through RegisterAction, gives the
 * action and its targets to a FileCrawler, and runs it. An info handler that declines makes
 * OnInfoItem throw CancelException, which GetProfileItems rethrows without raising AfterOperation.
 * Subscribers persist across calls.
 */
namespace ProfileLib
{
  using System;
  using System.IO;
  using System.Collections;
  using System.Diagnostics;

  using CheckWire;
  using CheckWire.action;
  using ShellManager;

  public class ProfileManager
	{

		public event ActionEventDelegate BeforeItem;
    public event ActionEventDelegate InfoItem;
    public event ActionEventDelegate AfterItem;
    public event ActionEventDelegate BeforeOperation;
    public event ActionEventDelegate AfterOperation;

		private Utilities _utilities = new Utilities();

		public ProfileManager() {}

		public void DeleteProfile(string username, UserProfileItem[] items, bool delete_user) {

			// The response to this event gates the whole deletion; a null response is treated as
			// approval.
			ActionResponse or = OnBeforeOperation(new ActionEventInfo(username, username, "Ready to delete", ActionStatus.NowActive));

			// null is for the test client - if no handlers & no response
			// default to ok
			if (or == null || or.Approve) {

				// find all the items we want to delete
				FileCrawler crawler = new FileCrawler();
				SecureDeleteAction sd = new SecureDeleteAction();
				// Registering before the crawl routes SecureDeleteAction's per-item events to
				// BeforeItem, InfoItem and AfterItem; without it subscribers would see no per-file
				// events and could not cancel.
				RegisterAction(sd);
				crawler.RegisterAction(sd);

				foreach (UserProfileItem item in items) {
					if (item.Selected) {

						FileSystemInfo fsi;

						// Any path that is not an existing directory becomes a FileInfo, including
						// a path that no longer exists.
						if (Directory.Exists(item.Name))
							fsi = new DirectoryInfo(item.Name);
						else
							fsi = new FileInfo(item.Name);

						crawler.AddTarget(new ActionTarget(fsi));
					}
				}

				// delete items
				crawler.ExecuteCrawler();

				// A failed account removal is reported as an info event rather than thrown, so an
				// info handler that declines turns it into a CancelException.
				if (delete_user) {
					try {
						UserManagement.RemoveUser(username);
					}
					catch(Exception)	{
						OnInfoItem(new ActionEventInfo(username, username, "Could not delete user", ActionStatus.FinishedFailure));
					}
				}

			} // end allowing op

			// Raised with FinishedSuccess whether or not BeforeOperation approved; an exception
			// escaping the crawl skips it.
			OnAfterOperation(new ActionEventInfo(username, username, "Deletion complete", ActionStatus.FinishedSuccess));
		}

		public UserProfile[] GetAllProfiles() {

				// use utilities
				return _utilities.GetUsers();
		}

		// return a collection of UserProfileItem objects
		// which have a list of its FS children as well
		public UserProfileItem[] GetProfileItems(UserProfile p) {

				string op_name = "GetProfileItems";
				UserProfileItem[] ups = null;

				try {	

							ActionEventInfo aei = new ActionEventInfo(p.UserName, p, op_name, ActionStatus.NowActive);
							ActionResponse ar = OnBeforeOperation(aei);

							// When declined, ups stays null, and that null is what AfterOperation
							// reports and the method returns.
							if (ar == null || ar.Approve) {

								FileSystemListAction fslist_action = new FileSystemListAction();
								RegisterAction(fslist_action);

								FileCrawler crawler = new FileCrawler();
								Trace.WriteLine("Pass path - " + p.Path);
								Trace.WriteLine("Pass fullpath - " + new DirectoryInfo(p.Path).FullName);
								crawler.AddTarget(new ActionTarget(new DirectoryInfo(p.Path)));

								// perform search
								crawler.RegisterAction(fslist_action);
								crawler.ExecuteCrawler();

								// shallow copy in profile item container
								SortedList items = BuildProfileList(fslist_action.EntriesFound);

								// Keys and values of the SortedList are the same objects, so the
								// keys yield the items in sorted order.
								ArrayList a = new ArrayList(items.Keys);
								ups = (UserProfileItem[])a.ToArray(typeof(UserProfileItem));
						} // end do not cancel

						OnAfterOperation(new ActionEventInfo(p.UserName, ups, op_name, ActionStatus.FinishedSuccess));
	
				}
				catch (CancelException) {
					// Caught before the general handler so a cancel reaches the caller without an
					// AfterOperation event.
					throw;
				}
				catch (Exception e) {
					// Any other failure is traced, reported as FinishedFailure and swallowed, so
					// the caller gets null unless ups was already assigned.
					Trace.WriteLine("Caught - " + e);
					OnAfterOperation(new ActionEventInfo(p.UserName, p, op_name, ActionStatus.FinishedFailure));
				}

				return ups;
		}
		/// <summary>
		/// Keys the SortedList by the item itself, so UserProfileItem must be comparable, and an
		/// item comparing equal to one already added makes Add throw.
		/// </summary>
		private SortedList BuildProfileList(IList fs_list) {

				SortedList sl = new SortedList();

				foreach (ActionTarget item in fs_list) {

					FileSystemInfo fsi = item.InfoItem;

					UserProfileItem ps = null;

					// Exact type test; an entry of any other FileSystemInfo type produces no item
					// and is skipped.
					if (fsi.GetType().Equals(typeof(DirectoryInfo))) {
						ps = new UserProfileItem((DirectoryInfo)fsi);
						ps.Name = ((DirectoryInfo)fsi).FullName;

					}	else			if (fsi.GetType().Equals(typeof(FileInfo))) {
						ps = new UserProfileItem((FileInfo)fsi);
						ps.LastUsed = ((FileInfo)fsi).LastAccessTime;
					}

					if (ps != null) {
						sl.Add(ps, ps);
						// Each added item raises an info event, so a declining handler stops the
						// build partway with CancelException.
						this.OnInfoItem(new ActionEventInfo(ps.Name, ps, "BuildProfileList", ActionStatus.NowActive));
					}
				}

			return sl;
		}

		/// <summary>
		/// Passes an action's events on unchanged; the sender is dropped and the manager raises the
		/// event as itself.
		/// </summary>
		public ActionResponse BeforeEvent(object sender, ActionEventInfo e) {

			return OnBeforeItem(e);
		}

		public ActionResponse InfoEvent(object sender, ActionEventInfo e) {
			return OnInfoItem(e);
		}

		public ActionResponse AfterEvent(object sender, ActionEventInfo e) {

			return OnAfterItem(e);
		}

		/// <summary>
		/// With no subscribers the response approves. With several, a multicast delegate returns
		/// only the last handler's response, and a handler may return null.
		/// </summary>
		protected ActionResponse OnBeforeItem(ActionEventInfo e) {
			ActionResponse ar = new ActionResponse(true);
			if (BeforeItem != null)
				ar = BeforeItem(this, e);

			return ar;
		}

		protected ActionResponse OnInfoItem(ActionEventInfo e) {
			ActionResponse ar = new ActionResponse(true);
			if (InfoItem != null)
				ar = InfoItem(this, e);

			// A null response counts as approval; only an explicit refusal cancels.
			if (ar != null && (! ar.Approve))
				throw new CancelException("Cancel received for target - " + e.target);
		
			return ar;
		}

		protected ActionResponse OnAfterItem(ActionEventInfo e) {
			ActionResponse ar = new ActionResponse(true);
			if (AfterItem != null)
				ar = AfterItem(this, e);

			return ar;
		}

		protected ActionResponse OnBeforeOperation(ActionEventInfo e) {

			ActionResponse ar = new ActionResponse(true);
			if (BeforeOperation != null)
				ar = BeforeOperation(this, e);

			return ar;
		}

		protected ActionResponse OnAfterOperation(ActionEventInfo e) {

			ActionResponse ar = new ActionResponse(true);
			if (AfterOperation != null)
				ar = AfterOperation(this, e);

			return ar;
		}

		/// <summary>
		/// Each operation creates a new action, so these subscriptions last only as long as that
		/// action is used.
		/// </summary>
		private void RegisterAction(BaseAction act) {

			act.BeforeAction += new ActionEventDelegate(this.BeforeEvent);
			act.InfoAction += new ActionEventDelegate(this.InfoEvent);
			act.AfterAction += new ActionEventDelegate(this.AfterEvent);

		}

	}
}
