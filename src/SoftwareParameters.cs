using System;
using System.Xml.Serialization;

namespace FileManager
{
	/// <summary>
	/// Summary description for SoftwareParameters.
	/// </summary>
	
	[Serializable()]
	public class SoftwareParameters 
	{
		/// <summary>
		/// Serialized as an element named after the field, so renaming it breaks existing files.
		/// </summary>
		[XmlElementAttribute()]	public int pixelDistanceMinimumFilter;

		public SoftwareParameters()
		{
			
		}
	}
}
