using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Configuration;

namespace ShellManager
{
	public delegate void ItemLoaded(DataItem item);
	public delegate void ItemLoadComplete(DataItem[] items);
	public delegate void Message(string statusMessage);

	/// <summary>
	/// Finds, lists and deletes what a user leaves behind in the browser, the shell and the
	/// profiles folder. Each Get call raises ItemLoaded for every item that passes the date
	/// filter and ItemLoadComplete when it ends.
	/// </summary>
	public class Utilities
	{
		private const string TYPED_URLS = @"Software\Microsoft\Internet Explorer\TypedURLs";
		private const string RUN_MRU = @"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU";
		private const string PASSWORDS = @"Software\Microsoft\Internet Explorer\IntelliForms";
		private const string PROTECTED_STORAGE = @"Software\Microsoft\Protected Storage System Provider";

		public event ItemLoaded ItemLoaded;
		public event ItemLoadComplete ItemLoadComplete;

		private bool _filter = false;
		private DateTime _from;
		private DateTime _to;

		[DllImport("wininet.dll", CharSet=CharSet.Unicode, SetLastError=true)]
		public static extern bool DeleteUrlCacheEntryW(string url);

		[DllImport("shell32.dll", CharSet=CharSet.Ansi)]
		public static extern int SHEmptyRecycleBin(int hwnd, string root_path, int flags);

		/// <summary>
		/// The registered domain of the site: "www.site.com" gives "site.com"; a dotted number
		/// stays whole.
		/// </summary>
		public static string GetDomain(Uri site)
		{
			string[] parts = site.Host.Split('.');
			if (parts.Length <= 2 || Char.IsDigit(parts[parts.Length - 1], 0))
				return site.Host;
			return parts[parts.Length - 2] + "." + parts[parts.Length - 1];
		}

		/// <summary>
		/// The icon and the type name that the shell shows for a file or folder.
		/// </summary>
		public static void GetInfo(string path, out Bitmap icon, out string type)
		{
			if (Directory.Exists(path))
			{
				icon = SystemIcons.WinLogo.ToBitmap();
				type = "File Folder";
				return;
			}
			icon = Icon.ExtractAssociatedIcon(path).ToBitmap();
			string extension = Path.GetExtension(path).TrimStart('.').ToUpper();
			type = extension.Length > 0 ? extension + " File" : "File";
		}

		/// <summary>
		/// With use set, only items last used from from to to are loaded.
		/// </summary>
		public void SetFilters(bool use, DateTime from, DateTime to)
		{
			_filter = use;
			_from = from;
			_to = to;
		}

		private Array Load(IList items, Type type)
		{
			ArrayList loaded = new ArrayList();
			foreach (DataItem item in items)
			{
				if (_filter && (item.LastUsed < _from || item.LastUsed > _to))
					continue;
				loaded.Add(item);
				if (ItemLoaded != null)
					ItemLoaded(item);
			}
			if (ItemLoadComplete != null)
				ItemLoadComplete((DataItem[])loaded.ToArray(typeof(DataItem)));
			return loaded.ToArray(type);
		}

		private static string ProfileFolder(string name)
		{
			return Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), name);
		}

		public Cookie[] GetCookies()
		{
			ArrayList cookies = new ArrayList();
			foreach (CacheEntry entry in CacheEntry.GetEntries("Cookie:"))
				cookies.Add(new Cookie(entry));
			return (Cookie[])Load(cookies, typeof(Cookie));
		}

		/// <summary>
		/// One web track a site, holding its cache, cookie and history items and its typed URLs.
		/// </summary>
		public WebTrack[] GetWebTracks()
		{
			Hashtable tracks = new Hashtable();
			foreach (CacheEntry entry in CacheEntry.GetEntries(null))
			{
				string source = entry.SourceUrlName;
				CacheItem item;
				string domain;
				if (source.StartsWith("Cookie:"))
				{
					item = new Cookie(entry);
					domain = GetDomain(new Uri("http://" + source.Substring(source.IndexOf("@") + 1)));
				}
				else
				{
					item = source.StartsWith("Visited:") ? new History(entry) : new CacheItem(entry);
					domain = item.Domain;
				}
				WebTrack track = Track(tracks, domain);
				track.CacheItems.Add(item);
				track.LastUsed = item.LastUsed;
			}
			foreach (RegistryValueItem item in RegistryItems(TYPED_URLS))
				Track(tracks, GetDomain(new Uri(item.Name))).RegistryItems.Add(item);
			return (WebTrack[])Load(new ArrayList(tracks.Values), typeof(WebTrack));
		}

		private static WebTrack Track(Hashtable tracks, string domain)
		{
			if (!tracks.ContainsKey(domain))
				tracks[domain] = new WebTrack(domain);
			return (WebTrack)tracks[domain];
		}

		public void ClearHistory()
		{
			IUrlHistoryStg2 history = new UrlHistory() as IUrlHistoryStg2;
			history.ClearHistory();
		}

		/// <summary>
		/// Deletes the passwords the browser saved for sites.
		/// </summary>
		public void DeletePasswordHistory()
		{
			Registry.CurrentUser.DeleteSubKeyTree(PASSWORDS, false);
		}

		/// <summary>
		/// Deletes the form data the browser saved in protected storage.
		/// </summary>
		public void DeleteProtectedStorageHistory()
		{
			Registry.CurrentUser.DeleteSubKeyTree(PROTECTED_STORAGE, false);
		}

		/// <summary>
		/// Deletes the browser and Run histories of the user whose key in HKEY_USERS is named,
		/// or of every user for null.
		/// </summary>
		public void CleanAllUsersRegistry(string user)
		{
			string[] users = user == null ? Registry.Users.GetSubKeyNames() : new string[] { user };
			foreach (string name in users)
			{
				using (RegistryKey hive = Registry.Users.OpenSubKey(name, true))
				{
					foreach (string key in new string[] { TYPED_URLS, RUN_MRU, PASSWORDS, PROTECTED_STORAGE })
						hive.DeleteSubKeyTree(key, false);
				}
			}
		}

		public void Navigate(string url)
		{
			Process.Start("iexplore.exe", url);
		}

		public Recent[] GetRecent()
		{
			ArrayList items = new ArrayList();
			foreach (FileInfo file in new DirectoryInfo(ProfileFolder("Recent")).GetFiles())
				items.Add(new Recent(file));
			return (Recent[])Load(items, typeof(Recent));
		}

		public RegistryValueItem[] GetTypedUrls()
		{
			return (RegistryValueItem[])Load(RegistryItems(TYPED_URLS), typeof(RegistryValueItem));
		}

		public RegistryValueItem[] GetRunUrls()
		{
			return (RegistryValueItem[])Load(RegistryItems(RUN_MRU), typeof(RegistryValueItem));
		}

		/// <summary>
		/// The values of a key of the current user, but for the order list "MRUList".
		/// </summary>
		private static IList RegistryItems(string key_name)
		{
			ArrayList items = new ArrayList();
			RegistryKey key = Registry.CurrentUser.OpenSubKey(key_name, true);
			if (key != null)
			{
				foreach (string name in key.GetValueNames())
					if (name != "MRUList")
						items.Add(new RegistryValueItem(key, name));
			}
			return items;
		}

		/// <summary>
		/// Every user folder in the profiles folder (the parent of the user's profile), less
		/// those that the configuration's PROFILE_EXCLUDE lists.
		/// </summary>
		public UserProfile[] GetUsers()
		{
			IList exclude = ConfigurationManager.ParseList(ConfigurationManager.Instance[ConfigurationConsts.CONFIG_PROFILE_EXCLUDE].ToString());
			ArrayList users = new ArrayList();
			foreach (DirectoryInfo dir in Directory.GetParent(ProfileFolder("")).GetDirectories())
			{
				if (!exclude.Contains(dir.Name))
					users.Add(new UserProfile(dir.FullName, dir.Name));
			}
			return (UserProfile[])users.ToArray(typeof(UserProfile));
		}

		public UserProfileItem[] GetProfileItems(UserProfile profile)
		{
			ArrayList items = new ArrayList();
			foreach (FileSystemInfo info in new DirectoryInfo(profile.Path).GetFileSystemInfos())
				items.Add(new UserProfileItem(info));
			return (UserProfileItem[])Load(items, typeof(UserProfileItem));
		}

		/// <summary>
		/// The folders under the system drive's root that hold Windows, the programs and the
		/// profiles.
		/// </summary>
		public IList GetSystemFolders()
		{
			IList folders = new ArrayList();
			folders.Add(Path.GetFileName(Environment.GetEnvironmentVariable("SystemRoot")));
			folders.Add(Path.GetFileName(Environment.GetEnvironmentVariable("ProgramFiles")));
			folders.Add(Directory.GetParent(ProfileFolder("")).Name);
			return folders;
		}
	}
}
