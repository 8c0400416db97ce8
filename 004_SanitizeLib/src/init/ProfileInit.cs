using System.Text;
using ShellManager;

namespace SanitizeLib.init
{
	/// <summary>
	/// Targets are UserProfile objects; ResetAdmin and AdminPassword are read only by
	/// SanitizeManager.ResetAdmin.
	/// </summary>
	public class ProfileInit : BaseInit
	{
		private bool _reset_admin = false;
		private string _admin_password = null;

		public bool ResetAdmin
		{
			get{ return _reset_admin; }
			set{ _reset_admin = value; }
		}

		/// <summary>
		/// The password ResetAdmin gives the Administrator account; it may not be empty.
		/// </summary>
		public string AdminPassword
		{
			get{ return _admin_password; }
			set{ _admin_password = value; }
		}

		/// <summary>
		/// Adds a user profile to the clean list.
		/// </summary>
		/// <param name="item">Profile to be removed.</param>
		public void AddProfile(UserProfile item)
		{
			AddTarget(item);
		}

		/// <summary>
		/// Removes a profile from the clean list.
		/// </summary>
		/// <param name="item">Profile to be removed.</param>
		public void RemoveProfile(UserProfile item)
		{
			RemoveTarget(item);
		}

		public override string ToString()
		{
			StringBuilder buff = new StringBuilder("\nProfile Init : ");
			buff.Append("\nReset Admin - " + ResetAdmin);
			// Profiles cannot be passed to ListToString, which casts every entry to string.
			foreach(UserProfile prof in Targets)
			{
				buff.Append("\nProfile - " + prof.ShortName);
			}

			return buff.ToString();
		}
	}
}
