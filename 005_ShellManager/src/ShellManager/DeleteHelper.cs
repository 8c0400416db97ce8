using System.IO;
using System.Text;
using Microsoft.Win32;
using CheckWire;
using CheckWire.action;

namespace ShellManager
{
	/// <summary>
	/// Deletes files, folders and registry values, overwriting them first. Made with recurse, it
	/// deletes a folder with its contents; else only an empty folder.
	/// </summary>
	public class DeleteHelper
	{
		private bool _recurse;

		public DeleteHelper() : this(false)
		{
		}

		public DeleteHelper(bool recurse)
		{
			_recurse = recurse;
		}

		/// <summary>
		/// Deletes a file, overwriting it first when wipe is set.
		/// </summary>
		public void DeleteFile(string path, bool wipe)
		{
			if (wipe)
				WipeDelete(path);
			else if (File.Exists(path))
			{
				File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
			}
		}

		public void WipeDelete(string path)
		{
			FileSystemInfo info = new FileInfo(path);
			if (Directory.Exists(path))
			{
				info = new DirectoryInfo(path);
				if (_recurse)
					foreach (FileSystemInfo child in ((DirectoryInfo)info).GetFileSystemInfos())
						WipeDelete(child.FullName);
			}
			new SecureDeleteAction().Execute(new ActionTarget(info));
		}

		/// <summary>
		/// Overwrites the value with as many random characters, then deletes it.
		/// </summary>
		public void WipeDelete(RegistryKey key, string value_name)
		{
			object value = key.GetValue(value_name);
			if (value == null)
				return;
			StringBuilder noise = new StringBuilder();
			System.Random random = new System.Random();
			for (int i = 0; i < value.ToString().Length; i++)
				noise.Append((char)random.Next('0', 'z'));
			key.SetValue(value_name, noise.ToString());
			key.DeleteValue(value_name);
		}
	}
}
