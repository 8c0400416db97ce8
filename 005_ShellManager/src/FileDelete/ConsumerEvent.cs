/*
 * Carries the progress reports of a drive fill: ConsumerEventInfo holds the drive, message, status
 * and byte counts of one report, and ConsumerEventResponse holds the listener's answer.
 */
using System;

namespace FileDelete
{
	public enum ConsumerStatus
	{
		Working,
		Canceled,
		Complete,
		Error
	}

	/// <summary>
	/// A listener of SecureConsume answers each event; a Cancel response stops the write.
	/// </summary>
	public delegate ConsumerEventResponse ConsumerEventDelegate(Object sender, ConsumerEventInfo e);

	public class ConsumerEventInfo
	{
		/// <summary>
		/// Fields are public and written once by the constructor, in the same order as its
		/// parameters.
		/// </summary>
		public string _target_drive;
		public string _message;
		public ulong _target_space;
		public ulong _erased;
		public ConsumerStatus _status;
		public ulong _start_space;

		public ConsumerEventInfo(string target_drive, string message, ulong target_space, ulong erased, ConsumerStatus status, ulong start_space)
		{
			_target_drive = target_drive;
			_message = message;
			_target_space = target_space;
			_erased = erased;
			_status = status;
			_start_space = start_space;
		}
	}

	public class ConsumerEventResponse
	{
		private bool _cancel;

		public ConsumerEventResponse(bool cancel)
		{
			_cancel = cancel;
		}

		public bool Cancel
		{
			get { return _cancel; }
		}
	}
}
