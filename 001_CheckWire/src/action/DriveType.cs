namespace CheckWire.action
{
	/// <summary>
	/// The numeric values are set explicitly, so changing them alters what each value means
	/// wherever these numbers are used or stored.
	/// </summary>
	public enum DriveType
	{
		Unknown         = 0,  // The drive type cannot be determined. 
		NoRootDirectory = 1,  // The root path is invalid; for example, there is no volume mounted at the specified path. 
		RemovableDisk   = 2,  // The drive is a type that has removable media, for example, a floppy drive or removable hard disk. 
		LocalDisk       = 3,  // The drive is a type that cannot be removed, for example, a fixed hard drive. 
		NetworkDrive    = 4,  // The drive is a network drive. 
		CompactDisc     = 5,  // The drive is an optical disc device, such as a CD or DVD-ROM. 
		RAMDisk         = 6   // The drive is a RAM disk.
	}

}
