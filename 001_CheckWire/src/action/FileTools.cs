using System.IO;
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
