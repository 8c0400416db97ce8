/*
 * Wraps a file or directory as the unit the crawler visits, identified by its full path, which is
 * read once and then cached.
 */
using System;
using System.IO;

namespace CheckWire
{
	public class ActionTarget
	{
		private FileSystemInfo _item;
		private string _fullnamecache=null;

		public ActionTarget(FileSystemInfo item)
		{
			_item = item;					
		}

		public FileSystemInfo InfoItem
		{
			get { return _item; }
		}

		public string FullName
		{
			get 
			{ 
				if (_fullnamecache != null) return _fullnamecache;
				_fullnamecache = _item.FullName;
				return _fullnamecache;
			}
		}

		public override bool Equals(object obj)
		{
			bool answer = false;
			// Targets of the same runtime type are equal when their full paths match, which is how
			// the crawler's target list spots duplicates.
			if (obj != null && GetType().Equals(obj.GetType()))
			{
				if ((FullName == null && ((ActionTarget)obj).FullName == null) ||
					FullName.Equals(((ActionTarget)obj).FullName))
				{
					answer = true;
				}
			}
			return answer;
		}


		public bool IsValid()
		{
			bool ok = true;
			if (InfoItem == null || FullName == null) 
			{
				ok = false;
			}
			return ok;
		}

		public override string ToString()
		{
			return FullName;
		}
	}
}
