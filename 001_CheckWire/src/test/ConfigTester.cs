/*
 * Checks the exclusion list held by the ConfigManager singleton: adding, de-duplicating, removing
 * and clearing BaseExclusion entries, whether IsExcluded matches an ActionTarget, and that null or
 * missing entries are tolerated. Because every test shares ConfigManager.Instance, Init clears all
 * exclusions before each test so counts start at zero.
 */
using System;
using System.IO;
using NUnit.Framework;

using CheckWire.action;
using CheckWire.exclusion;

namespace CheckWire.test
{
	/// <summary>
	/// Tests various configuration management conditions including exclusions.
	/// </summary>
	[TestFixture]
	public class ConfigTester
	{
	    /*configuration manager used in all tests */
	    private ConfigManager cm = ConfigManager.Instance;
	    
	    
	    /// <summary>
	    /// Runs before each test; without it, exclusions left by one test would change the counts
	    /// in the next.
	    /// </summary>
	    [SetUp]
	    public void Init()
	    {
	        cm.ClearAllExclusions();
	    }
		
		[Test]
		public void TestConfigManagement()
		{
		    BaseExclusion excl_d = new StringExclusion("d");
		    BaseExclusion excl_de = new StringExclusion("de");
		    BaseExclusion excl_1 = new StringExclusion("1");
		    
		    Assertion.AssertEquals("Should find 0 exlusion entries",0,cm.GetExclusionList().Count);
            			
		    // Add adn justify exlusion list values
		    cm.AddExclusion(excl_d);
		    Assertion.AssertEquals("Should find 1 exlusion entry",1,cm.GetExclusionList().Count);
		    
		    // add dupl
		    cm.AddExclusion(excl_d);
		    // Adding the same object a second time leaves the count at 1.
		    Assertion.AssertEquals("Should find 1 exlusion entry after dupl add",1,cm.GetExclusionList().Count);
		    
		    cm.AddExclusion(excl_de);
		    cm.AddExclusion(excl_1);
		    Assertion.AssertEquals("Should find 3 exlusion entries",cm.GetExclusionList().Count,3);
		    Assertion.Assert("Should find exlusion num 3",cm.GetExclusionList().Contains(excl_de));
		    
		    // quality tests with double remove
		    cm.RemoveExclusion(excl_de);
		    // From 3 entries, removing de and d leaves 1. The second attempt to remove "d", via a
		    // new object, changes nothing and must not throw.
		    cm.RemoveExclusion(excl_d);
		    cm.RemoveExclusion(new StringExclusion("d"));
		    Assertion.AssertEquals("Should find 1 exlusion entry after deletions",1,cm.GetExclusionList().Count);
		    Assertion.Assert("Should NOT find exlusion num 2",!cm.GetExclusionList().Contains(excl_de));
		    Assertion.Assert("Should NOT find exlusion num 1",!cm.GetExclusionList().Contains(excl_d));

		    // add one back		    
		    cm.AddExclusion(excl_de);
		    
		    // clear and check again
		    cm.ClearAllExclusions();
		    Assertion.AssertEquals("Should find 0 exlusion entries after clear",0,cm.GetExclusionList().Count);		    
		}
		
		
		/* test exlusion evaluation */
		[Test]
		public void TestConfigEvaluation()
		{
		    // target where name containing 'l'
		    string name = "l";
		    TestUtil.CreateFile(name);
		    ActionTarget target = new ActionTarget(new FileInfo(name));
		    // not excluded as there are no exclusions
		    Assertion.Assert("check for non-excluded target, with no exclusions",!cm.IsExcluded(target));
		    
		    // marklar contains the target's name l, yet the target must not be excluded.
		    cm.AddExclusion(new StringExclusion("marklar"));
			Assertion.Assert("check for non-excluded target",!cm.IsExcluded(target));
		    
		    // An exclusion equal to the target's full path does exclude it.
		    cm.AddExclusion(new StringExclusion(new FileInfo(name).FullName));
			Assertion.Assert("check for excluded target",cm.IsExcluded(target));
		}
		
		/* test exlusion null cases */
		[Test]
		public void TestConfigManagementErrors()
		{
		    BaseExclusion excl_d = new StringExclusion("d");
		    
		    Assertion.AssertEquals("Should find 0 exlusion entries after clear",0,cm.GetExclusionList().Count);
		    
		    // Any exception fails the test, so removing a missing exclusion, removing null and
		    // adding null must all complete without throwing.
		    try {cm.RemoveExclusion(excl_d);} catch(Exception) {Assertion.Assert("Trying to remove non-existant exclusion",false);}		    
		    try {cm.RemoveExclusion(null);} catch(Exception) {Assertion.Assert("Trying to remove null exclusion",false);}
		    try {cm.AddExclusion(null);} catch(Exception) {Assertion.Assert("Trying to add null exclusion",false);}
		}
		
		
	}
}
