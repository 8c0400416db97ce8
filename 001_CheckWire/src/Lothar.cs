using System.Collections;
using System.Security.Cryptography;
using CheckWire;
using CheckWire.exclusion;

namespace CheckWire
{
	/// <summary>
	/// This stores all the various objects that are around for the life of the application.
	/// Like the simpleson service
	/// </summary>
	public class Lothar
	{
		private static Lothar inst = new Lothar();
		private Hashtable obj_store = new Hashtable();
		
		private Lothar()
		{
		}

		public static Lothar Instance
		{
			get
			{
				return inst;
			}
		}

		public void Clear()
		{
			obj_store.Clear();
		}

		public bool ContainsKey(object key)
		{
			return obj_store.ContainsKey(key);
		}

		public object GetObject(object key)
		{
			return obj_store[key];
		}

		public int GetObjectCount()
		{
			return obj_store.Count;
		}

		/// <summary>
		/// Hashtable.Add throws if the key is already present, so callers must check ContainsKey
		/// before adding.
		/// </summary>
		public void PutObject(object key, object value)
		{
			obj_store.Add(key,value);
		}

	}
}
