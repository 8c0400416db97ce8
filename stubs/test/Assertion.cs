// Stand-in for NUnit 2.0's Assertion class, which NUnit 2.6 no longer has: only the members the
// tests call, each handing on to NUnit's Assert.
namespace NUnit.Framework
{
	internal class Assertion
	{
		public static void Assert(bool condition)
		{
			NUnit.Framework.Assert.IsTrue(condition);
		}

		public static void Assert(string message, bool condition)
		{
			NUnit.Framework.Assert.IsTrue(condition, message);
		}

		public static void AssertEquals(object expected, object actual)
		{
			NUnit.Framework.Assert.AreEqual(expected, actual);
		}

		public static void AssertEquals(string message, object expected, object actual)
		{
			NUnit.Framework.Assert.AreEqual(expected, actual, message);
		}

		public static void AssertNull(string message, object anObject)
		{
			NUnit.Framework.Assert.IsNull(anObject, message);
		}

		public static void AssertNotNull(string message, object anObject)
		{
			NUnit.Framework.Assert.IsNotNull(anObject, message);
		}
	}
}
