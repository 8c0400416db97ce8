/*
 * Delegate signatures for a found file, a file event and a file error.
 */
namespace CheckWire.action
{
	public delegate void FileFound(System.IO.FileInfo info);
	public delegate void FileEvent(string filename);
	public delegate void FileErrorEvent(string filename, string message);
}
