/*
 * Runs a sequence of machine-cleaning steps, each driven by its own init object: emptying the
 * recycle bin, deleting user profiles, cleaning registry references, securely deleting drive
 * contents or files with chosen extensions, and consuming free space. Every step reports progress
 * through OnEvent, which raises one of the public events and throws CancelException when a
 * subscriber's response withholds approval. Consume progress goes through OnConsumeEvent in the
 * same way. RegisterAction wires crawler actions back into the item events, so subscribers can
 * stop a crawl part way through. The profile, directory and type steps share the singleton
 * ConfigManager exclusion list, and each clears it before use.
 */
using System;
using System.IO;
using System.Collections;
using CheckWire;
using CheckWire.exclusion;
using CheckWire.action;
using FileDelete;
using ProfileLib;
using ShellManager;
using SanitizeLib.init;

namespace SanitizeLib
{
	public class SanitizeManager
	{
		public event ActionEventDelegate BeforeItem;
		public event ActionEventDelegate InfoItem;
		public event ActionEventDelegate AfterItem;
		public event ConsumerEventDelegate InfoConsume;
		public event ActionEventDelegate BeforeOperation;
		public event ActionEventDelegate AfterOperation;
		public event ActionEventDelegate BeforeSanitize;
		public event ActionEventDelegate AfterSanitize;

		/// <summary>
		/// ResetAdmin compares profile names against this exactly and case-sensitively with Equals.
		/// </summary>
		public const string ADMIN_UNAME = "Administrator";
		public const string ADMIN_GROUP = "Administrators";

		/// <summary>
		/// Runs the steps in a fixed order; a null init makes its step return at once without
		/// raising any event. Any exception stops the remaining steps and is reported through
		/// AfterSanitize rather than thrown, so callers learn the outcome only from that event.
		/// </summary>
		public void CompleteSanitize(
			ConsumeInit consume_init, WipeInit dir_init, 
			ProfileInit profile_init, 
			TypeWipeInit type_init)
		{
			try
			{
				OnEvent(new ActionEventInfo("Starting", "", "Sanitize", ActionStatus.RUNNING) , BeforeSanitize);

				// clean out old news (agent recycles only the primary drive,
				// but, new space may have been comsumed)
				SanitizeTrashCan();

				// cleanse profiles
				SanitizeProfiles(profile_init);

				// cleanse registry references
				if (profile_init != null && !profile_init.IsEmpty())
					SanitizeRegistry();

				// sanitize directories here if we are NOT wiping the entire drive!
				// (this is a bit of logical shortcut...)
				if (dir_init == null || !dir_init.WipeAll)
					SanitizeDirectories(dir_init);

				// clear out temp types (like *.bak)
				SanitizeType(type_init);

				// consume all free space
				SanitizeConsumeDrives(consume_init);

				// wipe the entire drive after we consume the free-space
				if (dir_init != null && dir_init.WipeAll)
					SanitizeDirectories(dir_init);

				OnEvent(new ActionEventInfo("Complete", "", "Sanitize", ActionStatus.COMPLETED) , AfterSanitize);
			}
			catch (CancelException)
			{
				// A subscriber that declined an event anywhere in the run ends up here, reported
				// with ERROR status and the text Canceled.
				OnEvent(new ActionEventInfo("Canceled", "", "Sanitize", ActionStatus.ERROR) , AfterSanitize);
			}
			catch (Exception exc)
			{	
				OnEvent(new ActionEventInfo(exc.ToString(), "", "Sanitize", ActionStatus.ERROR) , AfterSanitize);
			}
		}

		/// <summary>
		/// Each listed drive gets a fresh SecureConsume in list order. Its progress is relayed to
		/// InfoConsume, where a Cancel response throws CancelException from inside the handler.
		/// </summary>
		public void SanitizeConsumeDrives(ConsumeInit init)
		{
			if (init == null)
				return;

			OnEvent(new ActionEventInfo("Starting", "", "Sanitize Free Space", ActionStatus.RUNNING) , BeforeOperation);

			if (init != null)
			{
				foreach (String drv in init.Targets)
				{
					SecureConsume s_agent = new SecureConsume(drv);
					s_agent.ConsumeEvent += new ConsumerEventDelegate(InfoConsumeEvent);
					s_agent.Execute();
				}
			}

			OnEvent(new ActionEventInfo("Completed", "", "Sanitize Free Space", ActionStatus.COMPLETED) , AfterOperation);
		}

		public void SanitizeDirectories(WipeInit init)
		{
			if (init == null)
				return;

			OnEvent(new ActionEventInfo("Starting", "", "Sanitize Directories", ActionStatus.RUNNING) , BeforeOperation);

			if (init != null)
			{
				// Clearing first drops exclusions left by earlier steps; in WipeAll mode nothing
				// is added back, so every file on the drive is a candidate.
				ConfigManager.Instance.ClearAllExclusions();
	
				if (!init.WipeAll)
				{
					// Probably should not bury these here, but, maybe
					// easier for client code
					Utilities util = new Utilities();
					// Each system folder name is treated as relative to C:\ whatever drives are
					// targeted; an entry such as X becomes C:\X.
					IList exc = util.GetSystemFolders();

					foreach(string entry in exc)
					{
						Console.WriteLine("Exclude - C:\\" + entry);
						ConfigManager.Instance.AddExclusion(new StringExclusion("C:\\" + entry));
					}

					foreach(string item in init.Filters)
					{
						Console.WriteLine("Filter - " + item);
						ConfigManager.Instance.AddExclusion(new StringExclusion(item));
					}

					// Also skips any file carrying the System attribute, in addition to the path
					// exclusions above.
					ConfigManager.Instance.AddExclusion(new AttributeExclusion(FileAttributes.System));
				}

				FileCrawler crawler = new FileCrawler();

				// The same action instance is hooked to this manager's item events and to the
				// crawler, so per-file events reach BeforeItem, InfoItem and AfterItem.
				SecureDeleteAction sd = new SecureDeleteAction();
				RegisterAction(sd);
				crawler.RegisterAction(sd);

				// Only the root of each target is kept, so a target such as e:\some\dir still
				// crawls the whole of E:.
				foreach(string drive in init.Targets)
					crawler.AddTarget(new ActionTarget(new DirectoryInfo(drive).Root));

				crawler.ExecuteCrawler();
			}
			OnEvent(new ActionEventInfo("Completed", "", "Sanitize Directories", ActionStatus.COMPLETED) , AfterOperation);
		}
		public void SanitizeProfiles(ProfileInit init)
		{
			if (init == null)
				return;
			
			OnEvent(new ActionEventInfo("Starting", "", "Sanitize Profiles", ActionStatus.RUNNING) , BeforeOperation);
			
			if (init != null)
			{
				ConfigManager cmgr = ConfigManager.Instance;
				// Profile deletion runs with no exclusions at all.
				cmgr.ClearAllExclusions();

				ProfileManager prof_man = new ProfileManager();
				prof_man.InfoItem += new ActionEventDelegate(InfoEvent);

				foreach(UserProfile profile in init.Targets)
				{
					// Raised once per profile with the user name as message, letting a subscriber
					// cancel before that profile is deleted.
					OnEvent(new ActionEventInfo(profile.UserName, "", "Sanitize Profiles", ActionStatus.RUNNING) , BeforeOperation);	
					prof_man.DeleteProfile(profile.UserName,
						prof_man.GetProfileItems(profile),true);
				}
			}
			OnEvent(new ActionEventInfo("Complete", "", "Sanitize Profiles", ActionStatus.COMPLETED) , AfterOperation);	
		}

		/// <summary>
		/// profile_init is read without a null check, and an unset ResetAdmin flag returns before
		/// the password is validated or any event fires.
		/// </summary>
		public void ResetAdmin(ProfileInit profile_init)
		{
			if (! profile_init.ResetAdmin)
				return;
			// An administrator with an empty password would be open to anyone.
			if (profile_init.AdminPassword == null || profile_init.AdminPassword.Length == 0)
				throw new ArgumentException("Reset Administrator needs a password", "profile_init");
			
			OnEvent(new ActionEventInfo("Starting", "", "Reset Administrator", ActionStatus.RUNNING) , BeforeOperation);	

			ProfileManager prof_man = new ProfileManager();
			prof_man.InfoItem += new ActionEventDelegate(InfoEvent);

			// find all user profiles to check for admin
			bool found = false;
			// Looks only for an existing profile named exactly Administrator; the search stops at
			// the first match.
			foreach(UserProfile profile in prof_man.GetAllProfiles())
			{
				if (profile.UserName.Equals(ADMIN_UNAME))
				{
					found = true;
					break;
				}
			}

			if (found)
			{
				OnEvent(new ActionEventInfo(ADMIN_UNAME, ADMIN_UNAME, "Set Password", ActionStatus.RUNNING) , InfoItem);	
				// An existing Administrator gets the password the user chose.
				UserManagement.ChangeUserPasswd(ADMIN_UNAME, profile_init.AdminPassword);
			}
			else
			{
				OnEvent(new ActionEventInfo(ADMIN_UNAME, ADMIN_UNAME, "Create Administer account", ActionStatus.RUNNING) , InfoItem);	
				// Otherwise the account is created with that password and put in the
				// Administrators group.
				UserManagement.AddUser(ADMIN_UNAME, profile_init.AdminPassword);
				UserManagement.AddUserToGroup(ADMIN_UNAME, ADMIN_GROUP);
			}
			OnEvent(new ActionEventInfo("Completed", "", "Reset Administrator", ActionStatus.COMPLETED) , AfterOperation);	
		}

		/// <summary>
		/// Has no init object and always runs, raising its Before and After operation events around
		/// the call.
		/// </summary>
		public void SanitizeTrashCan()
		{
			OnEvent(new ActionEventInfo("Starting", "All", "Sanitize Recycle Bin", ActionStatus.RUNNING) , BeforeOperation);

			OnEvent(new ActionEventInfo("TrashCan", "TrashCan", "Clear out trash", ActionStatus.RUNNING) , InfoItem);	
			// Empty Recycle Bin
			Utilities.SHEmptyRecycleBin(0x00000000, null, 0x00000001);

			OnEvent(new ActionEventInfo("Completed", "All", "Sanitize Recycle Bin", ActionStatus.COMPLETED) , AfterOperation);	
		}

		/// <summary>
		/// BeforeEvent, InfoEvent and AfterEvent forward crawler and profile events to the matching
		/// public item event, so a refusal there cancels the running operation.
		/// </summary>
		public ActionResponse BeforeEvent(object sender, ActionEventInfo e)
		{
			return OnEvent(e, BeforeItem);
		}

		public ActionResponse InfoEvent(object sender, ActionEventInfo e)
		{
			return OnEvent(e, InfoItem);
		}

		/// <summary>
		/// Runs only when the profile init holds at least one target.
		/// </summary>
		protected void SanitizeRegistry()
		{
			Utilities util = new Utilities();
			util.CleanAllUsersRegistry(null);
		}

		public ActionResponse AfterEvent(object sender, ActionEventInfo e)
		{
			return OnEvent(e, AfterItem);
		}


		/// <summary>
		/// Works in two crawls: the first walks the roots of DriveList and collects files whose
		/// extension is in Targets; the second deletes only those collected files. Targets are
		/// checked after predefined types are merged, so UsePredefinedTypes alone can make the list
		/// non-empty.
		/// </summary>
		public void SanitizeType(TypeWipeInit init)
		{
			if (init == null)
				return;

			OnEvent(new ActionEventInfo("Starting", "", "Sanitize Types", ActionStatus.RUNNING) , BeforeOperation);

			// The configured extensions join type_init before the search.
			UpdateWithConfigTypes(init);

			// First find all file types undernearth the targets
			if (init != null && init.Targets != null && init.Targets.Count > 0)
			{
				FileCrawler crawler = new FileCrawler ();
				ConfigManager.Instance.ClearAllExclusions();

				FileTypeFinder search = new FileTypeFinder(init.Targets);
					
				RegisterAction(search);
				crawler.RegisterAction (search);
				foreach(string drive in init.DriveList)
					crawler.AddTarget(new ActionTarget(new DirectoryInfo(drive).Root));

				crawler.ExecuteCrawler();

				// We need to clear the targets first of all (do not rebuild target list)
				crawler.ClearAllTargets();
				// The finder is removed so the second crawl only deletes and does not search the
				// file targets again.
				crawler.ClearAllActions();

				// Next delete all files from the list
				foreach(string file_name in search.FilesFound)
					crawler.AddTarget(new ActionTarget(new FileInfo(file_name)));
				
				// A new delete action is registered for the second pass; the finder's registration
				// on this manager's events stays in place.
				SecureDeleteAction sd = new SecureDeleteAction();
				RegisterAction(sd);
				crawler.RegisterAction(sd);

				crawler.ExecuteCrawler();
			}
			OnEvent(new ActionEventInfo("Completed", "", "Sanitize Types", ActionStatus.COMPLETED) , AfterOperation);
		}

		/// <summary>
		/// Appends the configured FINANCIAL_TYPES list to the caller's Targets, changing the init
		/// in place. AddTarget does not remove duplicates, so each call with UsePredefinedTypes set
		/// appends the list again.
		/// </summary>
		public void UpdateWithConfigTypes(TypeWipeInit init)
		{
			if (init == null)
				return;
			
			if (! init.UsePredefinedTypes)
				return;

			Configuration.ConfigurationManager cnf = Configuration.ConfigurationManager.Instance;

			// Build the Configuration lists into the core lists
			OnEvent(new ActionEventInfo("Searching drives " + BaseInit.ListToString(init.DriveList, ""), "", "Sanitize Types", ActionStatus.RUNNING) , BeforeOperation);

			init.AddExtensionList(Configuration.ConfigurationManager.ParseList(cnf["FINANCIAL_TYPES"].ToString()));

			OnEvent(new ActionEventInfo("Searching for data files " + BaseInit.ListToString(init.Targets, ""), "", "Sanitize Types", ActionStatus.RUNNING) , BeforeOperation);
		}

		/// <summary>
		/// Base event handler, generic code goes in here...
		/// </summary>
		protected ActionResponse OnEvent(ActionEventInfo e, ActionEventDelegate my_event)
		{
			// With no subscriber the response is an approval, so operations run uninterrupted.
			ActionResponse resp = new ActionResponse(true);

			if (my_event != null)
			{
				resp = my_event(this, e);
				// A null response counts as approval; only an explicit false Approve cancels.
				if (resp != null && resp.Approve == false)
				{
					throw new CancelException("Cancel received for target - " +
						e.target);
				}
			}
			return resp;
		}
		
		/// <summary>
		/// Hooks all three action events to this manager; handlers are added without being removed
		/// later.
		/// </summary>
		private void RegisterAction(BaseAction act)
		{	
			act.BeforeAction += new ActionEventDelegate(BeforeEvent);
			act.InfoAction += new ActionEventDelegate(InfoEvent);
			act.AfterAction += new ActionEventDelegate(AfterEvent);
		}

		public ConsumerEventResponse InfoConsumeEvent(object sender, ConsumerEventInfo e)
		{
			return OnConsumeEvent(e);
		}

		protected ConsumerEventResponse OnConsumeEvent(ConsumerEventInfo e)
		{
			// The default response means continue; cancelling requires a subscriber that sets
			// Cancel.
			ConsumerEventResponse resp = new ConsumerEventResponse(false);

			if (InfoConsume != null)
			{
				resp = InfoConsume(this, e);
				if (resp != null && resp.Cancel == true)
				{
					throw new CancelException("Cancel received for target - " +
						e._target_drive);
				}
			}
			return resp;
		}
	}
}
