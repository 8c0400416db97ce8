/*
 * NUnit tests for the three exclusion kinds, each checked through ExcludeMatch against
 * ActionTargets over files that TestUtil creates in the working directory: attribute flags, a
 * stored full path, and a file extension whose rule can be inverted. Building a string or type
 * exclusion from null must throw ExlusionFormatException.
 */
using System.IO;
using System.Security.Cryptography;

using NUnit.Framework;
using Microsoft.Win32;
using CheckWire;
using CheckWire.exclusion;


namespace CheckWire.test
{
	[TestFixture]
	public class ExlusionTester
	{
		/// <summary>
		/// Explicit keeps NUnit from running this unless it is chosen by name.
		/// </summary>
		[Test]
		[Explicit("Mono cannot keep the System attribute on Linux; TestReadOnlyAttrExclusion runs here")]
		public void TestAttrExclusion()
		{
			string fname = "towelly.txt";
			TestUtil.CreateFile(fname);
			FileInfo finfo = new FileInfo(fname);
			ActionTarget target = new ActionTarget(finfo);

			AttributeExclusion exc_attr = new AttributeExclusion(FileAttributes.System);

			Assertion.Assert("Should not be excluded",!exc_attr.ExcludeMatch(target));

			// The target wraps this same FileInfo, so the attribute set here is on the object the
			// exclusion is given.
			finfo.Attributes = FileAttributes.System;
			Assertion.Assert("Should now be excluded with sys attr",exc_attr.ExcludeMatch(target));

			// Extra flags beside System still match, so the check is for the flag being present,
			// not for an exact attribute set.
			finfo.Attributes = FileAttributes.System|FileAttributes.ReadOnly;
			Assertion.Assert("Should now be excluded with sys and RO attr",exc_attr.ExcludeMatch(target));
		}

		[Test]
		public void TestReadOnlyAttrExclusion()
		{
			FileInfo finfo = new FileInfo(TestUtil.CreateFile("readonly.txt"));
			AttributeExclusion exc_attr = new AttributeExclusion(FileAttributes.ReadOnly);
			// A fresh target is built for each check. The file stays read-only afterwards;
			// TestUtil.DeleteFile resets attributes so a rerun can recreate it.
			Assertion.Assert("Should not be excluded", !exc_attr.ExcludeMatch(new ActionTarget(finfo)));
			TestUtil.MakeReadOnly(finfo);
			Assertion.Assert("Should now be excluded with RO attr", exc_attr.ExcludeMatch(new ActionTarget(finfo)));
		}

		[Test]
		public void TestStringExclusion()
		{
			TestUtil.CreateDirectory("test");
			TestUtil.CreateDirectory("test/target");
			string full_name = @"test/target/test";
			string nameStored = TestUtil.CreateFile(full_name);
			// The target uses the relative path while the exclusion holds the full path CreateFile
			// returned; both resolve to the same file.
			ActionTarget target = new ActionTarget(new FileInfo(full_name));
			BaseExclusion exl = new StringExclusion(nameStored);
			Assertion.Assert("Check for exclusion match",exl.ExcludeMatch(target));		
			
		}
		
		[Test]
		[ExpectedException(typeof(CheckWire.exception.ExlusionFormatException))]
		public void TestStringExclusionInitFail()
		{
			new StringExclusion(null);							
		}

		[Test]
		public void TestStringExclusionNoMatch()
		{
			string full_name = @"smurf";
			string nameStored = TestUtil.CreateFile(full_name);
			new ActionTarget(new FileInfo(full_name));
			
			// smurfz begins with the stored name yet must not match, so a shared prefix is not
			// enough.
			string close_mismatch = "smurfz";
			TestUtil.CreateFile(close_mismatch);
			ActionTarget no_match = new ActionTarget(new FileInfo(close_mismatch));

			string close_mismatch2 = "towelly";
			TestUtil.CreateFile(close_mismatch2);
			ActionTarget no_match2 = new ActionTarget(new FileInfo(close_mismatch2));
				
			BaseExclusion exl = new StringExclusion(nameStored);
				
			Assertion.Assert("exclusion mismatch close",!exl.ExcludeMatch(no_match));		
			Assertion.Assert("exclusion mismatch not related",!exl.ExcludeMatch(no_match2));		
		}
		
		[Test]
		public void TestFileTypeExclusion()
		{
			TestUtil.CreateDirectory("target");
			string full_name = @"./target/test.mp3";
			// create the file
			TestUtil.CreateFile(full_name);
			string type = ".mp3"; 
			ActionTarget target = new ActionTarget(new FileInfo(full_name));
			
			// exclusion exists
			BaseExclusion exl = new FileTypeExclusion(type,true);
			Assertion.Assert("Check for exclusion match",exl.ExcludeMatch(target));		
			
			// contra exclusion target  check
			exl = new FileTypeExclusion(type,false);
			Assertion.Assert("Check for contra exclusion match",!exl.ExcludeMatch(target));		
			
			// contra exclustion non-matching file
			string other = "./target/test.mp33"; 
			TestUtil.CreateFile(other);
			ActionTarget other_tgt = new ActionTarget(new FileInfo(other));
			Assertion.Assert("Check for contra exclusion non-match with other type",exl.ExcludeMatch(other_tgt));		
		}		

		[Test]
		[ExpectedException(typeof(CheckWire.exception.ExlusionFormatException))]
		public void TestFileTypeExclusionInitFail()
		{
			new FileTypeExclusion(null,true);
		}

		[Test]
		public void TestFileTypeExclusionNoMatch()
		{
			string full_name = @"f1.docs";
			TestUtil.CreateFile(full_name);
			ActionTarget action_target = new ActionTarget(new FileInfo(full_name));

			string no_extension = @"noextensio";
			TestUtil.CreateFile(no_extension);
			ActionTarget no_match = new ActionTarget(new FileInfo(no_extension));

			string type = ".doc";

			BaseExclusion exl = new FileTypeExclusion(type,true);
				
			// f1.docs must not match .doc, and a name with no extension matches nothing.
			Assertion.Assert("exclusion mismatch close",!exl.ExcludeMatch(action_target));		
			Assertion.Assert("exclusion mismatch no extension",!exl.ExcludeMatch(no_match));		
		}
	}
}
