/*
 * Signals a configuration entry built with a null key or value.
 */
namespace Configuration.Exceptions 
{
	public class InvalidConfigurationEntryException : System.Exception 
	{
		public InvalidConfigurationEntryException (string msg) : base(msg) {}
	}
}
