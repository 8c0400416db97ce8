using System.IO;
using CheckWire.exception;

namespace CheckWire.exclusion
{
	/// <summary>
	/// A rule that keeps a target away from the crawler's actions.
	/// </summary>
	public abstract class BaseExclusion
	{
		public abstract bool ExcludeMatch(ActionTarget target);
	}

	/// <summary>
	/// Matches the one target with exactly this full name.
	/// </summary>
	public class StringExclusion : BaseExclusion
	{
		private string _full_name;

		public StringExclusion(string full_name)
		{
			if (full_name == null)
				throw new ExlusionFormatException("No name to exclude");
			_full_name = full_name;
		}

		public override bool ExcludeMatch(ActionTarget target)
		{
			return _full_name.Equals(target.FullName);
		}
	}

	/// <summary>
	/// Matches an existing target that carries the attribute.
	/// </summary>
	public class AttributeExclusion : BaseExclusion
	{
		private FileAttributes _attributes;

		public AttributeExclusion(FileAttributes attributes)
		{
			_attributes = attributes;
		}

		public override bool ExcludeMatch(ActionTarget target)
		{
			FileSystemInfo item = target.InfoItem;
			item.Refresh();
			return item.Exists && (item.Attributes & _attributes) == _attributes;
		}
	}

	/// <summary>
	/// Matches the files with this extension, or, when exclude is false, every other target.
	/// </summary>
	public class FileTypeExclusion : BaseExclusion
	{
		private string _extension;
		private bool _exclude;

		public FileTypeExclusion(string extension, bool exclude)
		{
			if (extension == null)
				throw new ExlusionFormatException("No file type to exclude");
			_extension = extension;
			_exclude = exclude;
		}

		public override bool ExcludeMatch(ActionTarget target)
		{
			return _extension.Equals(Path.GetExtension(target.FullName)) == _exclude;
		}
	}
}
