using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace CheckWire.action
{
	/// <summary>
	/// File and drive helpers shared by the delete and consume code.
	/// </summary>
	public class FileTools
	{
		private static FileTools inst = new FileTools();
		private RandomNumberGenerator _random = new RNGCryptoServiceProvider();

		private FileTools()
		{
		}

		public static FileTools Instance
		{
			get { return inst; }
		}

		[DllImport("kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern bool GetDiskFreeSpaceEx(string directory, out ulong free_bytes_available, out ulong total_bytes, out ulong total_free_bytes);

		[DllImport("kernel32.dll")]
		private static extern uint GetLogicalDrives();

		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern uint GetDriveType(string root_path);

		/// <summary>
		/// The bytes free to the caller on the drive, 0 when the drive cannot be read.
		/// </summary>
		public static ulong GetDriveFreeSpace(string drive)
		{
			ulong free_bytes, total_bytes, total_free;
			if (!GetDiskFreeSpaceEx(drive, out free_bytes, out total_bytes, out total_free))
				return 0;
			return free_bytes;
		}

		/// <summary>
		/// The local fixed drives, as "C:"-style strings.
		/// </summary>
		public static IList GetHardDriveList()
		{
			IList drives = new ArrayList();
			uint mask = GetLogicalDrives();
			for (int i = 0; i < 26; i++)
			{
				string drive = (char)('A' + i) + ":";
				if ((mask & (1u << i)) != 0 && GetDriveType(drive + "\\") == (uint)DriveType.LocalDisk)
					drives.Add(drive);
			}
			return drives;
		}

		/// <summary>
		/// Writes count random bytes at offset and flushes them to the file.
		/// </summary>
		public void SecureWrite(FileStream fs, int count, long offset)
		{
			byte[] buffer = new byte[count];
			lock (_random)
			{
				_random.GetBytes(buffer);
			}
			fs.Seek(offset, SeekOrigin.Begin);
			fs.Write(buffer, 0, count);
			fs.Flush();
		}
	}
}
