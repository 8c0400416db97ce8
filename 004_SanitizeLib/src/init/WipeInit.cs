using System.Collections;
using System.IO;
using System.Text;

namespace SanitizeLib.init
{
	/// <summary>
	/// Sanatization settings for file and directory wipe operations.
	/// </summary>
	public class WipeInit : BaseInit
	{
		/// <summary>
		/// Full paths kept as strings, so removal matches on FullName rather than on object
		/// identity.
		/// </summary>
		private IList _filterList = new ArrayList();
		private bool _wipeAll = false;

		/// <summary>
		/// Adds a file or directory to exempt from sanatization.
		/// </summary>
		/// <param name="filter">File or directory path to be exempt.</param>
		public void AddFilter(FileSystemInfo filter)
		{
			// FullName is taken once, at add time; a null filter is ignored.
			if (filter != null)
				_filterList.Add(filter.FullName);
		}

		/// <summary>
		/// Removes a file or directory from the exempt list.
		/// </summary>
		/// <param name="filter">File or directory path to be removed.</param>
		public void RemoveFilter(FileSystemInfo filter)
		{
			// Removes the first entry with the same full path, if there is one.
			if (filter != null)
				_filterList.Remove(filter.FullName);
		}

		/// <summary>
		/// Gets a list of exempt from sanatization.
		/// </summary>
		public IList Filters
		{
			get { return _filterList; }
		}

		/// <summary>
		/// Adds a root drive to be sanatized.
		/// </summary>
		/// <param name="item">Drive letter.</param>
		public void AddDrive(string item)
		{
			AddTarget(item);
		}

		/// <summary>
		/// Removes a drive from sanatized list.
		/// </summary>
		/// <param name="item">Drive letter.</param>
		public void RemoveDrive(string item)
		{
			RemoveTarget(item);
		}

		/// <summary>
		/// Indicates if the filters should be ignored.
		/// </summary>
		public bool WipeAll
		{
			// When true, SanitizeDirectories skips the system-folder and filter exclusions and
			// runs after the free-space consume.
			get { return _wipeAll;}
			set{ _wipeAll = value;}
		}

		/// <summary>
		/// Shows the drives, the WipeAll flag and then the filters, one per line.
		/// </summary>
		public override string ToString()
		{
			StringBuilder buff = new StringBuilder("\nWipe Init : ");
			buff.Append(ListToString(Targets, "Drive"));
			buff.Append("\nWipe All - " + WipeAll);
			buff.Append(ListToString(Filters, "Filter"));

			return buff.ToString();
		}
	}
}
