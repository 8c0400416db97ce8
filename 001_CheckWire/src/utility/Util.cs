/*
 * String helpers that treat null safely: trimming returns null for null, and null or
 * whitespace-only text counts as empty.
 */
using System;

namespace CheckWire.utility
{
	public class Util
	{
		public static string SafeStringClean(string target)
		{
			string answer = null;
			if (target != null)
				answer = target.Trim();		
			return answer;
		}

		public static bool SafeIsStringEmpty(string target)
		{
			bool answer = false;
			if (target == null || target.Trim().Length == 0)
				answer = true;
			return answer;
		}

	}
}
