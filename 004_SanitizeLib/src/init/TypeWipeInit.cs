using System.Text;
using System.Collections;

namespace SanitizeLib.init
{
	/// <summary>
	/// Targets hold the extensions; the drives to search are kept apart in DriveList.
	/// </summary>
	public class TypeWipeInit : BaseInit
	{
		private bool _defTypes = false;
		/// <summary>
		/// Unlike AddTarget, AddDrive below adds null values and duplicates as given.
		/// </summary>
		private ArrayList _drives = new ArrayList();

		/// <summary>
		/// Indicates if the predefined initial types should be included.
		/// </summary>
		public bool UsePredefinedTypes
		{
			get { return _defTypes; }
			set { _defTypes = value; }
		}

		/// <summary>
		/// Adds an extension to be sanatized.
		/// </summary>
		/// <param name="item">The extension to be removed including the period.</param>
		public void AddExtension(string item)
		{
			AddTarget(item);
		}

		/// <summary>
		/// Adds a list of extensions to be sanatized.
		/// </summary>
		/// <param name="items">IList of strings to be added to the remove list.</param>
		public void AddExtensionList(IList items)
		{
			// Each entry goes through AddExtension, so null entries are skipped as well.
			foreach(string ext in items)
				AddExtension(ext);
		}

		/// <summary>
		/// Removes an extension from the remove list.
		/// </summary>
		/// <param name="item">Extension to be removed including the period.</param>
		public void RemoveExtension(string item)
		{
			RemoveTarget(item);
		}

		/// <summary>
		/// Add a drive to search for matched extensions.
		/// </summary>
		/// <param name="item">The drive letter including the colon i.e. c:</param>
		public void AddDrive(string item)
		{
			_drives.Add(item);
		}

		/// <summary>
		/// Removes a drive from the search list.
		/// </summary>
		/// <param name="item">The drive letter including the colon i.e. c:</param>
		public void RemoveDrive(string item)
		{
			_drives.Remove(item);
		}

		/// <summary>
		/// Returns the live list, so callers can change it without going through AddDrive.
		/// </summary>
		public IList DriveList
		{
			get { return _drives; }
		}

		/// <summary>
		/// Extensions and drives are listed one per line, each prefixed with its label.
		/// </summary>
		public override string ToString()
		{
			StringBuilder buff = new StringBuilder("\nType Init : ");
			buff.Append(ListToString(Targets, "extension"));
			buff.Append(ListToString(DriveList, "drives"));

			return buff.ToString();
		}
	}
}
