// Stand-in for System.DirectoryServices with Windows' WinNT provider, which Mono lacks (its
// DirectoryEntry takes LDAP paths only): the members UserManagement calls, for paths
// "WinNT://MACHINE" and "WinNT://MACHINE/name". Accounts, their passwords and the members of
// the groups are kept in the registry (HKEY_LOCAL_MACHINE), as Windows keeps its account
// database there; the groups Users and Administrators are built in.
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace System.DirectoryServices
{
	public class DirectoryEntry
	{
		internal const string USERS = @"SAM\Users";
		internal const string GROUPS = @"SAM\Groups";
		private static readonly string[] BUILT_IN_GROUPS = { "Users", "Administrators" };

		private string _path;

		public DirectoryEntry(string path)
		{
			_path = path;
		}

		public string Path
		{
			get { return _path; }
		}

		internal string Name
		{
			get { return _path.Substring(_path.LastIndexOf('/') + 1); }
		}

		public DirectoryEntries Children
		{
			get { return new DirectoryEntries(this); }
		}

		/// <summary>
		/// "SetPassword" (password) on an account, "Add" (member path) on a group.
		/// </summary>
		public object Invoke(string method_name, params object[] args)
		{
			if (method_name == "SetPassword" && DirectoryEntries.Exists(USERS, Name))
			{
				using (RegistryKey user = Registry.LocalMachine.OpenSubKey(USERS + "\\" + Name, true))
					user.SetValue("Password", args[0]);
			}
			else if (method_name == "Add" && (Array.IndexOf(BUILT_IN_GROUPS, Name) >= 0 || DirectoryEntries.Exists(GROUPS, Name)))
			{
				string member = new DirectoryEntry((string)args[0]).Name;
				if (!DirectoryEntries.Exists(USERS, member))
					throw new COMException("The member could not be found: " + member);
				using (RegistryKey group = Registry.LocalMachine.CreateSubKey(GROUPS + "\\" + Name))
					group.SetValue(member, args[0]);
			}
			else
				throw new COMException(method_name + " failed on " + _path);
			return null;
		}

		/// <summary>
		/// Changes are written at once; nothing is left to commit.
		/// </summary>
		public void CommitChanges()
		{
		}
	}

	public class DirectoryEntries
	{
		private DirectoryEntry _parent;

		internal DirectoryEntries(DirectoryEntry parent)
		{
			_parent = parent;
		}

		internal static bool Exists(string store, string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(store + "\\" + name))
				return key != null;
		}

		/// <summary>
		/// Creates the account; an account that exists is refused, as Windows does.
		/// </summary>
		public DirectoryEntry Add(string name, string schema_class_name)
		{
			if (Exists(DirectoryEntry.USERS, name))
				throw new COMException("The account already exists: " + name);
			Registry.LocalMachine.CreateSubKey(DirectoryEntry.USERS + "\\" + name).Close();
			return new DirectoryEntry(_parent.Path + "/" + name);
		}

		public DirectoryEntry Find(string name)
		{
			if (!Exists(DirectoryEntry.USERS, name))
				throw new COMException("The user name could not be found: " + name);
			return new DirectoryEntry(_parent.Path + "/" + name);
		}

		/// <summary>
		/// Deletes the account and takes it out of every group.
		/// </summary>
		public void Remove(DirectoryEntry entry)
		{
			Registry.LocalMachine.DeleteSubKeyTree(DirectoryEntry.USERS + "\\" + entry.Name);
			using (RegistryKey groups = Registry.LocalMachine.CreateSubKey(DirectoryEntry.GROUPS))
			{
				foreach (string group_name in groups.GetSubKeyNames())
				{
					using (RegistryKey group = groups.OpenSubKey(group_name, true))
						group.DeleteValue(entry.Name, false);
				}
			}
		}
	}
}
