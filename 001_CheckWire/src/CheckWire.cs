/*
 * Runs one sample crawl, applying a checksum action to a fresh testcrawl directory with one file,
 * then prints how many entries the shared store holds.
 */
using System;
using System.IO;
using Microsoft.Win32;
using CheckWire;
using CheckWire.action;
using CheckWire.exclusion;
using CheckWire.exception;
using CheckWire.test;


namespace CheckWire
{
	class CheckWire
	{
		[STAThread]
		static void Main(string[] args)
		{
			// simple test
			FileCrawler crawler = new FileCrawler();
			BaseAction action1 = new ChecksumAction();
			crawler.RegisterAction(action1);
			// Both singletons keep state for the whole process, so emptying them makes the count
			// reflect only this crawl.
			Lothar.Instance.Clear();
			ConfigManager.Instance.ClearAllExclusions();

			string t1dir = "testcrawl";
			TestUtil.CreateDirectory(t1dir);
			string t1 = "f1.txt";
			string t2 = "f2.txt";
			string full_t1 = t1dir + "\\" + t1;
			string full_t2 = t1dir + "\\" + t2;
			TestUtil.CreateFile(full_t1);

			crawler.AddTarget(new ActionTarget(new DirectoryInfo(t1dir)));
			crawler.ExecuteCrawler();
			System.Console.WriteLine("Persist count = 1 for new test dir = " + Lothar.Instance.GetObjectCount());
		}
	}
}
