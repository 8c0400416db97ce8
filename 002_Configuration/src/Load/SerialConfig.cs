/*
 * Deserializes the XML config file into key/value entries held in an ArrayList, which
 * ConfigurationManager reads through LoadedConfig. XmlInclude lets the serializer recognise
 * SerialConfigEntry items inside the untyped list.
 */
namespace Configuration.Load
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Xml.Serialization;

	[Serializable]

	[XmlInclude (typeof(SerialConfigEntry))]

	public class SerialConfig 
	{
		/// <summary>
		/// The public field and parameterless constructor are what XmlSerializer needs in order to
		/// fill this object.
		/// </summary>
		public ArrayList _configs = new ArrayList();

		public SerialConfig ()
		{}
		
		public IList LoadedConfig
		{
			get { return _configs; }
		}

		public static SerialConfig LoadConfig (string fname)
		{
			SerialConfig sconfig = null;
			XmlSerializer xmlser =
				new XmlSerializer(typeof(SerialConfig));
			
			// FileMode.Open throws if the file is absent, and the using block closes the stream
			// even when deserialization fails.
			using (FileStream fs =
					new FileStream(fname, FileMode.Open, FileAccess.Read))
			{
				sconfig = (SerialConfig)xmlser.Deserialize (fs);
			}

			return sconfig;
		}
	}
}
