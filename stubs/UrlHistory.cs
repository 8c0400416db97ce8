// Stand-in for the browser's history COM object (UrlHistory with its IUrlHistoryStg2
// interface), which Mono cannot create here: a managed class with the members ShellManager
// calls, working on the history entries ("Visited: user@url") of the wininet stand-in's cache.
namespace ShellManager
{
	public interface IUrlHistoryStg2
	{
		void DeleteUrl(string url, int flags);
		void ClearHistory();
	}

	public class UrlHistory : IUrlHistoryStg2
	{
		public void DeleteUrl(string url, int flags)
		{
			foreach (CacheEntry entry in CacheEntry.GetEntries("Visited:"))
			{
				if (entry.SourceUrlName.EndsWith("@" + url))
					Utilities.DeleteUrlCacheEntryW(entry.SourceUrlName);
			}
		}

		public void ClearHistory()
		{
			foreach (CacheEntry entry in CacheEntry.GetEntries("Visited:"))
				Utilities.DeleteUrlCacheEntryW(entry.SourceUrlName);
		}
	}
}
