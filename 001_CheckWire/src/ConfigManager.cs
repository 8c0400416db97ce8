/*
 * Keeps one process-wide list of exclusions, reached through a single instance, that every
 * FileCrawler checks after its own list before visiting a target.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using CheckWire;
using CheckWire.exclusion;

namespace CheckWire
{
	public class ConfigManager
	{
		private static ConfigManager inst = new ConfigManager();
		private IList exclusion_list = new ArrayList();  // BaseExlusion
		
		private ConfigManager()
		{
		}

		public static ConfigManager Instance
		{
			get
			{
				return inst;
			}
		}

		public void AddExclusion(BaseExclusion exclusion_target)
		{
			// Null, and entries already held as judged by the exclusion's Equals, are skipped.
			if (exclusion_target != null && !exclusion_list.Contains(exclusion_target)) 
				exclusion_list.Add(exclusion_target);						
		}

		public void ClearAllExclusions()
		{
			exclusion_list.Clear();
		}

		public IList GetExclusionList()
		{
			return exclusion_list;
		}

		// check against exclusion targets
		public bool IsExcluded(ActionTarget target)
		{
			// Stops at the first match; an empty list excludes nothing.
			bool is_excluded = false;
			foreach(BaseExclusion exclusion in exclusion_list)
			{
				if (exclusion.ExcludeMatch(target))
				{
					is_excluded = true;
					break;
				}
			}
			return is_excluded;
		}

		public void RemoveExclusion(BaseExclusion exclusion)
		{
			exclusion_list.Remove(exclusion);
		}
	}
}
