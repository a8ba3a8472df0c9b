/*
 * Loads the stage layout from XML files in the current directory and turns it into container
 * locations. Construction reads StageInsertConfig.xml first, when it exists, because its current
 * insert type picks the container set from StageGeometries.xml and its slide entries are applied
 * over that set. CapDimension.xml is read last. GetLocations reads StageConfig.XML on every call
 * and applies stage offsets from the insert config, or from that file when the insert config gives
 * none. Parse failures are rethrown as a generic Exception naming the file, and methods reload any
 * serializer that is still null before using it.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace FileManager
{
	/// <summary>
	/// Summary description for FileManager.
	/// </summary>
	/// 
	public class StageGeometries
	{
		//IMP Note that the contex serializer is non-static and hence can't 
		//be accessed as such within this class... A GetSerializer() method
		//should be called each time looking for container data
		ContainerSerializer ctser;
		CapSerializer capser;
		StageInsertConfigSerializer sicser;

		/// <summary>
		/// Minimum length of the array from GetLocations; it is raised permanently when the
		/// container geometry has more entries.
		/// </summary>
		protected int _MaxLocations = 13;
		
		public StageGeometries()
		{
			GetStageInsertConfigSerializer();
			GetContainerSerializer();
			GetCapSerializer();
		}

		public int MaxLocations
		{
			get { return _MaxLocations;}
			set {_MaxLocations = value;}
		}

		private void GetStageInsertConfigSerializer()
		{
			string fName = "StageInsertConfig.xml";
			// A missing StageInsertConfig.xml is allowed and leaves sicser null, unlike the other
			// files, whose absence throws from the FileStream constructor outside the try.
			if (File.Exists(fName))
			{
				FileStream sr = new FileStream(fName, FileMode.Open);
				try
				{
					// Create a XmlSerializer to read the XML file
					XmlSerializer onClassSerializer = new XmlSerializer(typeof(StageInsertConfigSerializer));
					sicser = (StageInsertConfigSerializer)onClassSerializer.Deserialize(sr); 
					sr.Close();
				}
				catch 
				{
					sr.Close();
					string msg = "{0}: Problem reading XML file [{1}].";
					throw new Exception(string.Format(msg, "StageGeometries", fName));
				}
			}
		}

		private void GetContainerSerializer()
		{
			// Without an insert config, insert type 0 is requested; GetCurrentContainerSerializer
			// also falls back to type 0 when the requested type is absent.
			int id = 0;
			if (sicser != null)
				id = sicser.GetCurrentInsert();
			string fName = "StageGeometries.xml";
			FileStream sr = new FileStream(fName, FileMode.Open);
			try
			{
				XmlSerializer onClassSerializer = new XmlSerializer(typeof(StageInsertSerializer));
				StageInsertSerializer sti =  (StageInsertSerializer)onClassSerializer.Deserialize(sr);
				sti.GetCurrentContainerSerializer(id, out ctser);
				sr.Close();

				//Guarantee container dimensions with srotred values
				if (sicser != null)
				{
					ContainerConfig[] outg;
					// Up to three slide entries from the insert config are passed to
					// ModifyGeometry on the chosen container set, after the defaults file has been
					// read.
					if (sicser.GetSlideGeometry(out outg) > 0)
						foreach(ContainerConfig ctmpg in outg)
							ctser.ModifyGeometry(ctmpg);
				}
			}
			catch 
			{
				sr.Close();
				string msg = "{0}: Problem reading XML file [{1}].";
				throw new Exception(string.Format(msg, "StageGeometries", fName));
			}
		}

		private void GetCapSerializer()
		{
			string fName = "CapDimension.xml";
			FileStream sr = new FileStream(fName, FileMode.Open);
			try
			{
				// Create a XmlSerializer to read the XML file
				XmlSerializer onClassSerializer = new XmlSerializer(typeof(CapSerializer));
				capser = (CapSerializer)onClassSerializer.Deserialize(sr); 
				sr.Close();
			}
			catch 
			{
				sr.Close();
				string msg = "{0}: Problem reading XML file [{1}].";
				throw new Exception(string.Format(msg, "CapDimension", fName));
			}
		}

		//IMP Note that the geometry is offseted in 100th of inches and must be 
		//divide by 25400 inches to get stage coord
		public void GetLocations(out CommonTypesParms.containerLocation[] locs, bool convertToMicrons)
		{
			if (sicser == null)
				GetStageInsertConfigSerializer();
			if (ctser == null)
				GetContainerSerializer();

			string fName = "StageConfig.XML";
			FileStream sr = new FileStream(fName, FileMode.Open);
			stageSerializer stg;
			try
			{
				// Create a XmlSerializer to read the XML file
				XmlSerializer onClassSerializer = new XmlSerializer(typeof(stageSerializer));
				stg = (stageSerializer)onClassSerializer.Deserialize(sr); 
				sr.Close();
			}
			catch 
			{
				sr.Close();
				string msg = "{0}: Problem reading XML file [{1}].";
				throw new Exception(string.Format(msg, "StageGeometries", "stageconfig.xml"));
			}

			float o_x, o_y;
			// Offsets come from the current insert's entry when there is one; otherwise
			// StageConfig.XML supplies them.
			if (sicser == null || !sicser.GetStageOffsets(out o_x, out o_y))
			{
				o_x = stg.StageOffsetX;
				o_y = stg.StageOffsetY;
			}

			// Offsets are divided by 25400 to bring them into geometry units; for example, an
			// offset of 12700 becomes 0.5.
			float o_mmx = o_x/25400.0f;
			float o_mmy = o_y/25400.0f;

			if (MaxLocations < ctser.geometry.Length)
				MaxLocations = ctser.geometry.Length;

			// With convertToMicrons each value is scaled by 25400, so a position of 2 with that
			// 0.5 offset becomes 63500; otherwise values stay in geometry units.
			float multiplier = (convertToMicrons) ? 25400.0f : 1.0f;

			locs = new CommonTypesParms.containerLocation[MaxLocations];

			// The array index follows the order of entries in the geometry, not Position; entries
			// whose Position is outside 0 to 17, and slots past the last entry, stay null.
			for(int i=0; i<ctser.geometry.Length;i++)
			{
				//Excl. 50 by 75 positions 14 and 15
				if (ctser.geometry[i].Position >= 0 && ctser.geometry[i].Position <= 17)
				{
					locs[i] = new CommonTypesParms.containerLocation();
					locs[i].name = ctser.geometry[i].Name; 
					locs[i].position = (CommonTypesParms.containerPosition)ctser.geometry[i].Position;
					locs[i].type = (CommonTypesParms.containerType)ctser.geometry[i].Type; 
					// Positions 13 and 14 are placed without the stage offset.
					if (ctser.geometry[i].Position == 14 || ctser.geometry[i].Position == 13)
					{
						locs[i].locationX = (ctser.geometry[i].XPosition) * multiplier;
						locs[i].locationY = (ctser.geometry[i].YPosition) * multiplier;
					}
					else
					{
						locs[i].locationX = ((ctser.geometry[i].XPosition + o_mmx) * multiplier);
						locs[i].locationY = ((ctser.geometry[i].YPosition + o_mmy) * multiplier);
					}
					//IMP Note that current location and location are the same for each slide distance
					//They will adjust real time after each capture based on compression
					locs[i].currentLocationX = locs[i].locationX;
					locs[i].currentLocationY = locs[i].locationY;
					locs[i].radius = ctser.geometry[i].Radius*multiplier;
					locs[i].depth = ctser.geometry[i].Depth*multiplier;
					locs[i].width = ctser.geometry[i].Width*multiplier;
					locs[i].height = ctser.geometry[i].Height*multiplier;
				}
			}
		}

		/// <summary>
		/// Reloads the container set if it is still null, then delegates to it.
		/// </summary>
		public bool GetSlideOffsets(CommonTypesParms.materialType mtype, 
			out float widthTop, out float widthBottom, out float heightLeft, 
			out float heightRight, bool inMicrons)
		{
			widthTop = widthBottom = heightLeft = heightRight = 0;

			if (ctser == null)
				GetContainerSerializer();
			return ctser.GetSlideOffsets(mtype, out widthTop, out widthBottom, 
				out heightLeft, out heightRight, inMicrons);
		}

		/// <summary>
		/// Reloads the cap data if it is still null, then delegates to it.
		/// </summary>
		public  bool GetCapTypeRadius(CommonTypesParms.materialType mtype, out float radius, bool inMicrons)
		{
			radius = 0;

			if (capser == null)
				GetCapSerializer();
			return capser.GetCapTypeRadius (mtype, out radius, inMicrons);
		}

		public  StageInsertInfo GetStageInsertInfo()
		{
			StageInsertInfo sinf;
			ctser.GetInsertDetails (out sinf);
			return sinf;
		}

		//To Save stage offsets
		public bool SaveStageOffsets(float xOffset, float yOffset)
		{
			// Writes only when an insert config was loaded. The offsets in memory change before
			// the file check, so if StageInsertConfig.xml has been deleted the call returns false,
			// yet later GetLocations calls still use the new offsets.
			bool success = false;
			if (sicser != null)
			{
				sicser.SetStageOffsets(xOffset, yOffset);
				string fName = "StageInsertConfig.xml";
				if (File.Exists(fName))
				{
					XmlSerializer onClassSerializer = new XmlSerializer(typeof(StageInsertConfigSerializer));
					// The StreamWriter overwrites the file with the whole serialized config,
					// including the insert type and slide geometry.
					using(TextWriter twriter = new StreamWriter(fName)) 
					{
						onClassSerializer.Serialize(twriter, sicser);
						twriter.Close();
					}
					success = true;
				}
			}
			return success;
		}
	}
}
