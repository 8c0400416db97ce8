using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace ShellManager
{
	public delegate void ProcessEndedEvent(DateTime start, DateTime end);
	public delegate void SiteVisitedEvent(SiteBlock site);

	/// <summary>
	/// Watches the processes of one name and raises ProcessEnded when one of them ends.
	/// </summary>
	public class ProcessWatcher
	{
		private const int POLL_MILLISECONDS = 250;

		public event ProcessEndedEvent ProcessEnded;

		private string _process_name;
		private Hashtable _running = new Hashtable();  // process id to start time

		public ProcessWatcher(string process_name)
		{
			_process_name = process_name;
			Thread watch = new Thread(new ThreadStart(Watch));
			watch.IsBackground = true;
			watch.Start();
		}

		private void Watch()
		{
			while (true)
			{
				Hashtable running = new Hashtable();
				foreach (Process p in Process.GetProcessesByName(_process_name))
					running[p.Id] = _running.ContainsKey(p.Id) ? _running[p.Id] : p.StartTime;
				foreach (int id in _running.Keys)
				{
					if (!running.ContainsKey(id) && ProcessEnded != null)
						ProcessEnded((DateTime)_running[id], DateTime.Now);
				}
				_running = running;
				Thread.Sleep(POLL_MILLISECONDS);
			}
		}
	}

	/// <summary>
	/// The user's settings; tells its listeners of every site visited.
	/// </summary>
	public class PersonalSettings
	{
		public static event SiteVisitedEvent SiteVisited;

		public static void OnSiteVisited(SiteBlock site)
		{
			if (SiteVisited != null)
				SiteVisited(site);
		}
	}
}
