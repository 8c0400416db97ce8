/*
 * Runs one ordered scenario against a real local account and profile folder. It creates the user
 * and a folder with two files, then drives GetProfileItems and DeleteProfile with
 * ActionTestListener handlers that approve or decline and count their calls. The assertions check
 * which events fired in three cases: a refusal at operation level, a cancel from an info handler,
 * and a full run. Listener counts accumulate across steps, so every expected number includes
 * earlier calls on the same listener, and the steps must stay in this order.
 */
namespace ProfileLib.test
{
	using System;
	using NUnit.Framework;
	using CheckWire.test;
	using ShellManager;

		[TestFixture]
		public class ProfileTest
		{
				private ProfileManager lib = new ProfileManager();

				[Test]
					public void ProfTest()
					{

							string username = "proftestuser";

							// create a user - fail is fine, just means it exists
							try {
								// Failure is ignored so that an account left over from an earlier
								// run does not stop the test.
								UserManagement.AddUser(username, "");
							} catch (Exception) {}

							// in case it did exist, make sure the desktop isnt there
							string path = "C:/Documents and Settings/" + username;
							// Clears any leftover folder so that the count taken next and the +1
							// expected after creating the folder line up.
							TestUtil.DeleteDirectory(path);
				
							// get list of profiles before create
							int num_profiles = lib.GetAllProfiles().Length;
							Assertion.Assert("Get all profiles", (num_profiles > 0));
							foreach (UserProfile p in lib.GetAllProfiles()) {
								Console.WriteLine("Orig - " + p.UserName);
							}

							// create a home dir for user
							TestUtil.CreateDirectory(path);

							// create some files for later list test
							TestUtil.CreateFile(path + @"\f1.txt");	
							TestUtil.CreateFile(path + @"\f2.txt");	

							foreach (UserProfile p in lib.GetAllProfiles()) {
								Console.WriteLine("Add - " + p.UserName);
							}

							Assertion.AssertEquals("Get all profiles after add",
								num_profiles + 1, lib.GetAllProfiles().Length);

							// attach recorders & cancellers to action listening
							ActionTestListener l_before = new ActionTestListener(true);
							ActionTestListener l_info = new ActionTestListener(true);
							ActionTestListener l_after = new ActionTestListener(true);
							// Only the before-operation listener starts out declining, so the
							// first listing is refused outright.
							ActionTestListener l_bop = new ActionTestListener(false);
							ActionTestListener l_aop = new ActionTestListener(true);

							lib.BeforeItem += new CheckWire.action.ActionEventDelegate(l_before.Approver);
							lib.AfterItem += new CheckWire.action.ActionEventDelegate(l_after.Approver);
							lib.InfoItem += new CheckWire.action.ActionEventDelegate(l_info.Approver);
							lib.BeforeOperation += new CheckWire.action.ActionEventDelegate(l_bop.Approver);
							lib.AfterOperation += new CheckWire.action.ActionEventDelegate(l_aop.Approver);

							// get the user profile & profile items
							UserProfile p_list = GetUserProfile(username);
							
							UserProfileItem[] items = lib.GetProfileItems(p_list);

							// After a refusal nothing is crawled: items is null, yet
							// AfterOperation still fired once.
							Assertion.AssertNull("Get all profile items - pre cancel", items);
							int expected_event_count = 1;
							Assertion.AssertEquals("Listener on GetProfileItems before op",
								expected_event_count, l_bop.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems before event",
								0, l_before.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems info event",
								0, l_info.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems after event",
								0, l_after.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems after operation",
								1, l_aop.event_count);

							// enable preop cancel handler
							l_bop.approve = true;
							// Now the operation runs, and the refusal of the first info event
							// throws CancelException out of GetProfileItems.
							l_info.approve = false; // info handler
	
							try {
								items = lib.GetProfileItems(p_list);
								Assertion.Assert("Should have thrown cancel exception", false);
							}
							catch (CheckWire.action.CancelException) {}
							// The assignment never completed, so items keeps the null from the
							// previous call.
							Assertion.AssertNull("Get all profile items - info cancel", items);

							expected_event_count = 2;
							Assertion.AssertEquals("Listener on GetProfileItems before op",
								expected_event_count, l_bop.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems before event",
								1, l_before.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems info event",
								1, l_info.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems after event",
								0, l_after.event_count);
							// AfterOperation stays at 1 because the cancel is rethrown before that
							// event is raised.
							Assertion.AssertEquals("Listener on GetProfileItems after operation",
								1, l_aop.event_count);

							l_info.approve = true;
							items = lib.GetProfileItems(p_list);
							// All handlers approve. With the folder and its 2 files, items.Length
							// is 3, so the before count expects 4 and the after count expects 3.
							Assertion.Assert("Get all profile items - no cancel", (items.Length > 0));
							expected_event_count ++;
							Assertion.AssertEquals("Listener on GetProfileItems before op",
								expected_event_count, l_bop.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems before event",
								1 + items.Length, l_before.event_count);
							// Every item raises two info events, one from the list action and one
							// from BuildProfileList, and one more is left from the cancelled run:
							// the profile folder and its 2 files give 7.
							Assertion.AssertEquals("Listener on GetProfileItems info event",
								items.Length * 2 + 1, l_info.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems after event",
								items.Length, l_after.event_count);
							Assertion.AssertEquals("Listener on GetProfileItems after operation",
								2, l_aop.event_count);

							// disable indivdual delete messaging
							l_before = new ActionTestListener(true);
							l_info = new ActionTestListener(false);
							l_after = new ActionTestListener(true);
							lib.BeforeItem += new CheckWire.action.ActionEventDelegate(l_before.Approver);
							lib.AfterItem += new CheckWire.action.ActionEventDelegate(l_after.Approver);
							lib.InfoItem += new CheckWire.action.ActionEventDelegate(l_info.Approver);
							
							// delete activate
							try {
								// delete_user is false here, so only the crawl could affect the
								// account; the cancel stops it after one before event and one info
								// event.
								lib.DeleteProfile(username, items, false);
								Assertion.Assert("Should have thrown cancel exception", false);
							}
							catch (CheckWire.action.CancelException) {}

							Assertion.AssertNotNull("Profile after delete cancel", GetUserProfile(username));
							Assertion.AssertEquals("Listener on DeleteProfile cancel before event",
								1, l_before.event_count);
							Assertion.AssertEquals("Listener on DeleteProfile cancel info event",
								1, l_info.event_count);
							Assertion.AssertEquals("Listener on DeleteProfile cancel after event",
								0, l_after.event_count);
							// The cancel skipped AfterOperation, so this count stays at 2.
							Assertion.AssertEquals("Listener on GetProfileItems after operation",
								2, l_aop.event_count);

							// make sure profile deletion was rolled back & account still exists
							Assertion.AssertEquals("Get all profiles after cancel rm",
								num_profiles + 1, lib.GetAllProfiles().Length);

							// try again with success
							l_info.approve = true;
							// The following counts include the cancelled run. With 3 items, the
							// before count expects 6 (1 from that run), the info count 4 (1 from
							// that run) and the after count 5.
							lib.DeleteProfile(username, items, true);
							Assertion.AssertNull("Profile after delete ", GetUserProfile(username));
							Assertion.AssertEquals("Get all profiles after rm",
								num_profiles, lib.GetAllProfiles().Length);
							Assertion.AssertEquals("Listener on DeleteProfile before event",
								items.Length + 2 + 1, l_before.event_count);
							Assertion.AssertEquals("Listener on DeleteProfile info event",
								items.Length + 1, l_info.event_count);
							Assertion.AssertEquals("Listener on DeleteProfile after event",
								items.Length + 2, l_after.event_count);
							// Two listings and this delete each raised one after-operation event.
							Assertion.AssertEquals("Listener on GetProfileItems after operation",
								3, l_aop.event_count);

							// try to add user again, make sure gone
							try {
								// Re-adding succeeds only if DeleteProfile removed the account.
								UserManagement.AddUser(username, "");
							} catch (Exception) {
								Assertion.Assert("Should have also deleted user account", false);
							}

					}

				/// <summary>
				/// Linear search by exact, case-sensitive UserName; returns the first match, or
				/// null when no profile has that name.
				/// </summary>
				UserProfile GetUserProfile(string username) {

						UserProfile up = null;

						foreach (UserProfile p in lib.GetAllProfiles()) {
							if (p.UserName.Equals(username)) {
								up = p;
								break;
							}
						}

						return up;
					}

		}

}
