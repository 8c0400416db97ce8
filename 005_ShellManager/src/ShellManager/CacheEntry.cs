/*
 * Lists the browser cache through WinINet's URL cache enumeration. GetEntries walks the entries
 * into one unmanaged buffer. The private constructor copies each entry's URL, local file and last
 * access time out of that buffer before the next call overwrites it.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ShellManager
{
	/// <summary>
	/// An entry of the browser's cache: a cookie, a history entry or a cached page.
	/// </summary>
	public class CacheEntry
	{
		/// <summary>
		/// Bytes in the one buffer that is reused for every entry, its strings included.
		/// </summary>
		private const int BUFFER_SIZE = 16384;

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		private struct INTERNET_CACHE_ENTRY_INFO
		{
			public int dwStructSize;
			public string lpszSourceUrlName;
			public string lpszLocalFileName;
			public int CacheEntryType;
			public int dwUseCount;
			public int dwHitRate;
			public int dwSizeLow;
			public int dwSizeHigh;
			public FILETIME LastModifiedTime;
			public FILETIME ExpireTime;
			public FILETIME LastAccessTime;
		}

		[DllImport("wininet.dll", SetLastError=true, CharSet=CharSet.Ansi)]
		private static extern IntPtr FindFirstUrlCacheEntryA(string pattern, IntPtr entry_info, ref int size);

		[DllImport("wininet.dll", SetLastError=true)]
		private static extern bool FindNextUrlCacheEntryA(IntPtr handle, IntPtr entry_info, ref int size);

		[DllImport("wininet.dll")]
		private static extern bool FindCloseUrlCache(IntPtr handle);

		public string SourceUrlName;
		public string LocalFileName;
		public DateTime LastAccessDate;

		private CacheEntry(IntPtr buffer)
		{
			INTERNET_CACHE_ENTRY_INFO info = (INTERNET_CACHE_ENTRY_INFO)Marshal.PtrToStructure(buffer, typeof(INTERNET_CACHE_ENTRY_INFO));
			SourceUrlName = info.lpszSourceUrlName;
			LocalFileName = info.lpszLocalFileName;
			// The FILETIME halves are joined as high << 32 | low. The low half goes through uint
			// so a negative int cannot sign-extend over the high half; for example, high 1 and low
			// -1 give 0x1FFFFFFFF.
			LastAccessDate = DateTime.FromFileTime(((long)info.LastAccessTime.dwHighDateTime << 32) | (uint)info.LastAccessTime.dwLowDateTime);
		}

		/// <summary>
		/// The entries whose source starts with pattern ("Cookie:", "Visited:"), or all for null.
		/// </summary>
		public static CacheEntry[] GetEntries(string pattern)
		{
			ArrayList entries = new ArrayList();
			IntPtr buffer = Marshal.AllocHGlobal(BUFFER_SIZE);
			int size = BUFFER_SIZE;
			IntPtr handle = FindFirstUrlCacheEntryA(pattern, buffer, ref size);
			if (handle != IntPtr.Zero)
			{
				do
				{
					entries.Add(new CacheEntry(buffer));
					// Each call writes the entry's size back into size, so it is reset to the full
					// buffer before the next call.
					size = BUFFER_SIZE;
				} while (FindNextUrlCacheEntryA(handle, buffer, ref size));
				FindCloseUrlCache(handle);
			}
			Marshal.FreeHGlobal(buffer);
			return (CacheEntry[])entries.ToArray(typeof(CacheEntry));
		}
	}
}
