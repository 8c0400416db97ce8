using System.Text;

namespace SanitizeLib.init
{
	/// <summary>
	/// Targets here are drive strings whose free space is consumed by SecureConsume.
	/// </summary>
	public class ConsumeInit : BaseInit
	{
		/// <summary>
		/// Adds a drive to be sanatized.
		/// </summary>
		/// <param name="item">Drive letter.</param>
		public void AddDrive(string item)
		{
			AddTarget(item);
		}

		/// <summary>
		/// Removes a drive.
		/// </summary>
		/// <param name="item">Drive letter.</param>
		public void RemoveDrive(string item)
		{
			RemoveTarget(item);
		}

		/// <summary>
		/// Each drive goes on its own line prefixed "Drive - ".
		/// </summary>
		public override string ToString()
		{
			StringBuilder buff = new StringBuilder("\nCosumer Init : ");
			buff.Append(ListToString(Targets, "Drive"));
			return buff.ToString();
		}
	}
}
