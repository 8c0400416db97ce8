using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using NUnit.Framework;

namespace ShellManager
{
	/// <summary>
	/// Leaves behind, before ShellManager's tests run, what a stand-in user of the browser and
	/// the shell would: a cookie, a cached page and its history entry, a recent document, a
	/// typed URL and a Run entry.
	/// </summary>
	[SetUpFixture]
	public class StandInUser
	{
		[DllImport("wininet.dll", CharSet=CharSet.Ansi)]
		private static extern bool CommitUrlCacheEntryA(string url, string local_file, long expire, long modified,
			int type, IntPtr header, int header_size, string extension, string original_url);

		[SetUp]
		public void Browse()
		{
			string profile = Environment.GetEnvironmentVariable("USERPROFILE");
			Directory.CreateDirectory(Path.Combine(profile, "Recent"));
			File.WriteAllText(Path.Combine(profile, "Recent/letter.txt"), "recent");
			LeaveTracks("www.site.example");
			Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\TypedURLs").SetValue("url1", "http://www.site.example/");
			RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
			run.SetValue("a", "notepad\\1");
			run.SetValue("MRUList", "a");
		}

		/// <summary>
		/// Puts a cookie, a cached page and its history entry of the host in the browser's cache.
		/// </summary>
		public static void LeaveTracks(string host)
		{
			string profile = Environment.GetEnvironmentVariable("USERPROFILE");
			string user = Path.GetFileName(profile);
			string site = "http://" + host + "/index.htm";
			Directory.CreateDirectory(Path.Combine(profile, "Cookies"));
			string cookie = Path.Combine(profile, "Cookies/" + user + "@" + host + "[1].txt");
			File.WriteAllText(cookie, "id\n1234\n" + host + "/\n");
			string page = Path.Combine(profile, "Local Settings/Temporary Internet Files/" + host + "[1].htm");
			File.WriteAllText(page, "<html></html>");
			CommitUrlCacheEntryA("Cookie:" + user + "@" + host + "/", cookie, 0, 0, 0, IntPtr.Zero, 0, null, null);
			CommitUrlCacheEntryA(site, page, 0, 0, 0, IntPtr.Zero, 0, null, null);
			CommitUrlCacheEntryA("Visited: " + user + "@" + site, "", 0, 0, 0, IntPtr.Zero, 0, null, null);
		}
	}
}
