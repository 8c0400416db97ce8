using System.IO;

namespace CheckWire.action
{
	/// <summary>
	/// Overwrites a file with random data and deletes it, read-only or not. A directory is
	/// removed only when it is empty.
	/// </summary>
	public class SecureDeleteAction : BaseAction
	{
		protected override void DoAction(ActionTarget target)
		{
			string name = target.FullName;
			if (File.Exists(name))
			{
				OnInfo(target, "Deleting file");
				File.SetAttributes(name, FileAttributes.Normal);
				using (FileStream fs = new FileStream(name, FileMode.Open, FileAccess.Write))
				{
					FileTools.Instance.SecureWrite(fs, (int)fs.Length, 0);
				}
				File.Delete(name);
			}
			else if (Directory.Exists(name))
			{
				OnInfo(target, "Deleting directory");
				DirectoryInfo dir = new DirectoryInfo(name);
				if (dir.GetFileSystemInfos().Length > 0)
				{
					OnInfo(target, "Directory not empty");
					return;
				}
				dir.Attributes &= ~FileAttributes.ReadOnly;
				dir.Delete();
			}
		}
	}
}
