using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using CheckWire;
using CheckWire.exclusion;
using CheckWire.action;

namespace CheckWire
{
	/// <summary>
	/// Will crawl a directory and process files.
	/// </summary>
	public class FileCrawler
	{
		private IList target_list = new ArrayList(); // ActionTarget
		private IList action_list = new ArrayList();  // BaseAction
		private int crawl_count=0;
		private IList exclusion_list = new ArrayList();  // BaseExlusion
		
		public void AddTarget(ActionTarget target)
		{
			// Null, invalid and duplicate targets are dropped without an error; duplicates are
			// found with ActionTarget.Equals, which compares full paths.
			if (target != null && target.IsValid() && 
				!target_list.Contains(target)) 
				target_list.Add(target);
			// else - just ignore it and move on
		}

		public void ClearAllActions()
		{
			action_list.Clear();
		}

		public void ClearAllTargets()
		{
			target_list.Clear();
		}

		public IList GetActions()
		{
			return action_list;
		}

		public IList GetTargets()
		{
			return target_list;
		}	

		/// <summary>
		/// Will cycle through all the action targets and process them.
		/// You must call this yourself to start the checking process.  This will block until
		/// completion by default.
		/// </summary>
		public void ExecuteCrawlerNoCount()
		{
			ExecuteCrawler();		
		}
			
		
		/// <summary>
		/// Will cycle through all the action targets and process them.
		/// You must call this yourself to start the checking process.  This will block until
		/// completion by default.
		/// </summary>
		/// <returns>the total number of files crawled</returns>
		public int ExecuteCrawler()
		{
			// The count is reset on every run, so repeated runs do not add up.
			crawl_count = 0;
			foreach (ActionTarget target in target_list)
			{				
				CrawlingOnTarget(target);						
			}
			return crawl_count;
		}	

		public void RegisterAction(BaseAction new_action)
		{
			if (new_action != null && !action_list.Contains(new_action)) action_list.Add(new_action);
		}

		public void RemoveAction( BaseAction new_action) 
		{
			action_list.Remove(new_action);
		}

		public void RemoveTarget(ActionTarget target) 
		{
			target_list.Remove(target);
		}

		protected void CrawlingOnTarget(ActionTarget target) 
		{		
			// An excluded directory is skipped before any recursion, so nothing below it is
			// visited or counted.
			if (target == null || target.FullName == null ||
				IsExcluded(target) || ConfigManager.Instance.IsExcluded(target)) 
			{
				Console.WriteLine("excluding " + target.FullName);
				return;
			}			
			// Every visited item is counted, whether it is a file or a directory.
			crawl_count++;
			
			// see if we have a directory
			if (Directory.Exists(target.FullName)) 
			{
				try 
				{
					DirectoryInfo dirInfo = new DirectoryInfo(target.FullName);
					// examine all child files first and then the directory itself
					foreach(FileSystemInfo fileInfo in dirInfo.GetFileSystemInfos())
					{
						// A failure on one child is reported and its siblings are still crawled.
						try 
						{
							CrawlingOnTarget(new ActionTarget(fileInfo));						
						} 
						catch (CancelException)
						{
							throw;
						}
						catch (Exception e) 
						{
							Console.WriteLine("\n\nCaught - " + e);
							Trace.WriteLine(e);
						}
					}
				} 
				catch (CancelException)
				{
					throw;
				}
				catch (Exception e) 
				{
					Console.WriteLine("\n\nCaught - " + e);
					Trace.WriteLine(e);
				}
			}

			// Children are handled before their parent, so a delete action empties a directory
			// before it reaches the directory itself.
			PlayActionsOnTarget(target);
		}		

		protected void PlayActionsOnTarget(ActionTarget target)
		{
			foreach (BaseAction action in action_list)
			{			
				action.Execute(target);								
			}
		}


		public void AddExclusion(BaseExclusion exclusion_target)
		{
			if (exclusion_target != null && !exclusion_list.Contains(exclusion_target)) 
				exclusion_list.Add(exclusion_target);						
		}

		public void ClearAllExclusions()
		{
			exclusion_list.Clear();
		}

		// check against exclusion targets
		public bool IsExcluded(ActionTarget target)
		{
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

	}
}
