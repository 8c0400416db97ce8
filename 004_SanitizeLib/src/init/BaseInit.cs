using System.Collections;
using System.Text;
using SanitizeLib;

namespace SanitizeLib.init
{
	/// <summary>
	/// Base for the init settings: an ordered list of targets that the manager walks in insertion
	/// order.
	/// </summary>
	public class BaseInit
	{
		private IList _targetList = new ArrayList();

		/// <summary>
		/// Gets the list of targets to be sanatized.
		/// </summary>
		public IList Targets
		{
			get { return _targetList; }
		}

		/// <summary>
		/// Adds target to be sanatized.
		/// </summary>
		/// <param name="item">Drive to be sanatized.</param>
		public void AddTarget(object item)
		{
			// Null items are dropped silently, so Targets never holds null; duplicates are kept.
			if (item != null)
				_targetList.Add(item);
		}

		/// <summary>
		/// Removes a target to be sanatized.
		/// </summary>
		/// <param name="item">Drive to be removed.</param>
		public void RemoveTarget(object item)
		{
			// ArrayList.Remove takes out only the first equal item and does nothing if none
			// matches.
			_targetList.Remove(item);
		}

		public bool IsEmpty()
		{
			return (Targets == null || Targets.Count == 0);
		}

		/// <summary>
		/// Every entry must be a string, or the foreach cast throws; an empty list gives an empty
		/// string.
		/// </summary>
		public static string ListToString(IList entry_list, string entry_name)
		{
			StringBuilder buff = new StringBuilder();
			foreach(string item in entry_list)
			{
				buff.Append("\n" + entry_name + " - " + item);
			}
			return buff.ToString();
		}
	}
}
