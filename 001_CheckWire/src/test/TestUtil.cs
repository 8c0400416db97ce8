/*
 * Static helpers that give tests files and directories with known content, removing any earlier
 * copy before making a new one.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using CheckWire.utility;

namespace CheckWire.test
{
	public class TestUtil
	{
		public static void AppendToFile(string name)
		{
			if (!File.Exists(name))
				throw new FileNotFoundException();
			// Append mode adds to the end, so the file's size and checksum change.
			using (StreamWriter sw = new StreamWriter(name,true)) 
			{
				sw.WriteLine("\nmoe \ngold\n\t");
				sw.Flush();
			}
		}

		public static void CreateDirectory(string name)
		{
			DeleteDirectory(name);
			Directory.CreateDirectory(name);			
		}

		public static string CreateFile(string name)
		{
			DeleteFile(name);
			FileInfo info = new FileInfo(name);

			using (StreamWriter sw = new StreamWriter(info.Create()))
			{
				sw.WriteLine("towely");
				sw.Flush();
			}
			return info.FullName;
		}

		public static void MakeReadOnly(FileSystemInfo info)
		{
			// This replaces all attributes with ReadOnly rather than adding the flag.
			info.Attributes = FileAttributes.ReadOnly;
		}

		public static string ConvertBytes(byte[] byte_data)
		{
			return System.Convert.ToBase64String(byte_data,0,byte_data.Length);
		}

		public static void DeleteFile(string name)
		{
			FileInfo old_file;
		
			old_file = new FileInfo(name);
			if (old_file.Exists) 
			{
				// Attributes are reset to Normal first because File.Delete fails on a read-only
				// file.
				old_file.Attributes = FileAttributes.Normal;
				File.Delete(name);	
			}
		}

		public static void DeleteDirectory(string name)
		{
			if (Directory.Exists(name))
			{
				Directory.Delete(name,true);
			}
		}

	}
}
