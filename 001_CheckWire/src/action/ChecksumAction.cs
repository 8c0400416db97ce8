using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;

namespace CheckWire.action
{
	/// <summary>
	/// Takes the checksum of a file and keeps it in Lothar under the file's full name, so the
	/// history of a file's checksums can be compared between crawls.
	/// </summary>
	public class ChecksumAction : BaseAction
	{
		private byte[] _checksum = null;

		/// <summary>
		/// The last file's checksum; null after a missing file or a directory.
		/// </summary>
		public byte[] Checksum
		{
			get { return _checksum; }
		}

		public string ChecksumString
		{
			get { return _checksum == null ? null : Convert.ToBase64String(_checksum); }
		}

		protected override void DoAction(ActionTarget target)
		{
			_checksum = null;
			if (!File.Exists(target.FullName))
				return;

			OnInfo(target, "Checksum");
			using (FileStream fs = new FileStream(target.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				_checksum = new MD5CryptoServiceProvider().ComputeHash(fs);
			}

			ChecksumTarget.ChecksumSnapshot snap = new ChecksumTarget.ChecksumSnapshot(ChecksumString, File.GetLastWriteTime(target.FullName));
			if (Lothar.Instance.ContainsKey(target.FullName))
				((ChecksumTarget)Lothar.Instance.GetObject(target.FullName)).Push(snap);
			else
				Lothar.Instance.PutObject(target.FullName, new ChecksumTarget(snap));
		}
	}

	/// <summary>
	/// The checksum history of one file, newest first.
	/// </summary>
	public class ChecksumTarget
	{
		public class ChecksumSnapshot
		{
			public string Checksum;
			public DateTime LastModified;

			public ChecksumSnapshot(string checksum, DateTime last_modified)
			{
				Checksum = checksum;
				LastModified = last_modified;
			}
		}

		private Stack _history = new Stack();

		public ChecksumTarget(ChecksumSnapshot first)
		{
			Push(first);
		}

		public void Push(ChecksumSnapshot snap)
		{
			_history.Push(snap);
		}

		public ChecksumSnapshot PeekAtHead()
		{
			return (ChecksumSnapshot)_history.Peek();
		}
	}
}
