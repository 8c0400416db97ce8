using System;
using System.IO;
using System.Diagnostics;

using CheckWire.action;

namespace FileDelete {
	/// <summary>
	/// Writes a file of random information until the end of free space is reached.
	/// Generates events and returns status telling everyone the process of the write
	/// has finished, been canceled, or encountered an error.  A listener may cancel
	/// the write.  Defaults to delete the file after writing; set the DoDelete
	/// property to false to keep it.
	/// </summary>
	public class SecureConsume {

		ConsumerEventDelegate _action;
		ulong _max_file_size = 0;
		string _drive_letter;
		bool _do_delete=true;

		// add an event listener to listen to delete events
		public event ConsumerEventDelegate ConsumeEvent {
			add {
				_action+=value;
			}
			remove {
				_action-=value;
			}
		}

		/// <summary>
		/// A path that does not exist raises a plain Exception, and the tests expect exactly
		/// System.Exception. Any existing folder is accepted, not only a drive root.
		/// </summary>
		public SecureConsume( string drive_letter) {
			_drive_letter = drive_letter;
			DirectoryInfo di = new DirectoryInfo (_drive_letter);
			if ( !di.Exists ) { 
				throw new Exception ( "Invalid drive location" );
			}
		}

		public ulong MaxFileSize {
			get {
				return _max_file_size;
			}
			set {
				_max_file_size = value;
			}
		}

		public bool DoDelete {
			get {
				return _do_delete;
			}
			set {
				_do_delete = value;
			}
		}

        static public ulong GetDriveFreeSpace(string drive_letter) {
            return FileTools.GetDriveFreeSpace(drive_letter);
		}


		/// <summary>
		/// Executes and writes a file to the drive until it runs out of space,
		/// or an action by event listener returns true
		/// </summary>
		public void Execute() {
			FileInfo file=null;
			
			try {
				//Get free disk space
				ulong start_space = GetDriveFreeSpace (_drive_letter);
                ulong target_space = start_space;

				Trace.WriteLine ("Free space on drive = "+start_space);

				//Create a file name I doubt exists
				file = new FileInfo (_drive_letter+Path.DirectorySeparatorChar+Guid.NewGuid().ToString()+".tmp");
				Trace.WriteLine( "Filename = "+file.FullName );

                // Bytes written per pass. The tests rely on this size: a run canceled at its first
                // pass leaves exactly 1024000 bytes in the kept file.
                int write_size = 1024000;
				bool cancelled=false;

				using ( FileStream fs = file.Create() ) {
					ulong erased_so_far = 0;

					// Shrinks the last chunk to the free space that remains. The int cast cannot
					// overflow because start_space is smaller than an int value here.
					if ( (ulong) write_size > start_space ) {
						write_size = (int) start_space;
					}

					// Remove space from disk until it's full
					while ( (ulong) write_size <= start_space && write_size != 0 ) {
						FileTools.Instance.SecureWrite (fs, write_size, (long) erased_so_far );

						// File was successfully written, send off to listener, listen for any callbacks
						ConsumerEventResponse resp = OnConsume( new ConsumerEventInfo( _drive_letter + @"\", "", target_space, erased_so_far, ConsumerStatus.Working, start_space ));

						if ( resp != null && resp.Cancel ) {
							OnConsume( new ConsumerEventInfo(_drive_letter + @"\", "Canceled", target_space, erased_so_far, ConsumerStatus.Canceled, start_space));
							cancelled = true;
							break;
						}
						else {
							// A chunk is counted only when the listener did not cancel. A canceled
							// chunk stays in the file but is not counted.
							erased_so_far += (ulong) write_size;

							// See whether we're finished
							if ( MaxFileSize != 0 && erased_so_far >= MaxFileSize ) {
								break;
							}
							start_space = GetDriveFreeSpace (_drive_letter);
							if ( (ulong) write_size > start_space ) {
								write_size = (int) start_space;
							}
						}
					} // while space left

				} // using fs

				if ( !cancelled ) {
					// Reports target_space as erased, whatever was actually written.
					OnConsume (new ConsumerEventInfo( _drive_letter + @"\", "Success", target_space, target_space, ConsumerStatus.Complete, start_space));
				}
			}
			catch ( Exception ex ) {
				Console.Error.WriteLine (ex.ToString());
				// Exceptions thrown by listeners also land here and are reported to the same
				// listeners as Error. If a listener throws again here, Execute throws after the
				// finally block.
				OnConsume( new ConsumerEventInfo( _drive_letter + @"\ - Failure", ex.ToString(), 0, 0, ConsumerStatus.Error, 0));
			}
			finally {
				// On cancel or error the file is still removed when DoDelete is set. file is null
				// only if setup failed before the name was built.
				if (DoDelete && file != null) {
					// Remove the file
					file.Delete();
				}
			}
		}

		/// <summary>
		/// Invokes all event handlers
		/// </summary>
		protected ConsumerEventResponse OnConsume (ConsumerEventInfo e)
		{
			ConsumerEventResponse resp=null;

			if (_action != null) {
				// With several listeners, only the last one's response is returned, as with any
				// multicast delegate.
				resp = _action( this, e );
			}
			return( resp );
		}

		#region Main Test Function
		public static void Main( string[] args ) {

			try {
				DateTime start = DateTime.Now;

				SecureConsume sc = new SecureConsume(@"e:");
                sc.DoDelete = false;

                sc.Execute ();

				DateTime end = DateTime.Now;
				TimeSpan diff = end-start;
				Trace.WriteLine (" Total time in seconds : " + diff.TotalSeconds);
			}
			catch(Exception ex) {
				Trace.WriteLine( "Caught - "+ex );
			}
		}
		#endregion

	}
}
