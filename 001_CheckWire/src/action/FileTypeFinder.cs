using System.IO;
using System.Collections;
using CheckWire.exception;

namespace CheckWire.action
{
	/// <summary>
	/// Collects the full name of every file whose extension is in the list, each time it is
	/// run on one.
	/// </summary>
	public class FileTypeFinder : BaseAction
	{
		private IList _extensions;
		private IList _files_found = new ArrayList();

		public FileTypeFinder(IList extensions)
		{
			if (extensions == null || extensions.Count == 0)
				throw new ActionFormatException("No file types to find");
			_extensions = extensions;
		}

		public IList FilesFound
		{
			get { return _files_found; }
		}

		protected override void DoAction(ActionTarget target)
		{
			if (File.Exists(target.FullName) && _extensions.Contains(Path.GetExtension(target.FullName)))
			{
				OnInfo(target, "File type found");
				_files_found.Add(target.FullName);
			}
		}
	}

	/// <summary>
	/// Collects the target of every file and directory it is run on.
	/// </summary>
	public class FileSystemListAction : BaseAction
	{
		private IList _entries_found = new ArrayList();

		public IList EntriesFound
		{
			get { return _entries_found; }
		}

		protected override void DoAction(ActionTarget target)
		{
			if (File.Exists(target.FullName) || Directory.Exists(target.FullName))
			{
				OnInfo(target, "Entry found");
				_entries_found.Add(target);
			}
		}
	}
}
