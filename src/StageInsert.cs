using System;
using System.Xml.Serialization;

namespace FileManager
{
	/// <summary>
	/// Summary description of the Stage dimesions for different types 
	/// of insert we can have for the stage
    ///	CurrentInsertType = 0 if regular
	///	                    1 if shallow insert
	///						2 if double-decker
	/// </summary>

	[Serializable]
	public class StageInsertConfigSerializer
	{
		[XmlElementAttribute()]	 public StageInsertConfig[] StageInsert;
		[XmlElementAttribute()]	 public int CurrentInsertType = 0;

		public StageInsertConfigSerializer()
		{

		}

		public int GetCurrentInsert()
		{
			return CurrentInsertType;
		}

		public void SetCurrentInsert(int CurInsert)
		{
			CurrentInsertType = CurInsert;
		}

		public void VerifyCurrentInsert()
		{
		}

		// Returns false, with zero offsets, when the current insert has no entry.
		public bool GetStageOffsets(out float x, out float y)
		{
			x = 0;
			y = 0;
			int currTypeID = CurrentInsertType;
			// Insert type 3 shares the entries of type 0 in every lookup and update of this class.
			if (CurrentInsertType == 3)
				currTypeID = 0;
			// StageInsert must be non-null here. Only SetSlideGeometry creates it when it is
			// missing.
			foreach(StageInsertConfig sic in StageInsert)
			{
				if (sic.InsertType == currTypeID)
				{
					sic.GetStageOffsets(out x, out y);
					return true;
				}
			}
			return false;
		}

		public void SetStageOffsets(float x, float y)
		{
			int currTypeID = CurrentInsertType;
			if (CurrentInsertType == 3)
				currTypeID = 0;

			bool found = false;
			foreach(StageInsertConfig sic in StageInsert)
			{
				if (sic.InsertType == currTypeID)
				{
					sic.SetStageOffsets(x, y);
					found = true;
					break;
				}
			}
			if (!found)
			{
				//Grow stage insert by adding a new config for curr insert with set values
				int size = StageInsert.Length;
				// When the current type has no entry, a new one is appended so later lookups find
				// the saved offsets.
				StageInsertConfig[] tmp = new StageInsertConfig[size + 1];
				StageInsert.CopyTo(tmp, 0);
				StageInsertConfig newSic = new StageInsertConfig();
				newSic.InsertType = currTypeID;
				newSic.SetStageOffsets(x, y);
				tmp[size] = newSic;
				StageInsert = tmp;
			}
		}

		public int GetSlideGeometry(out ContainerConfig[] outg)
		{
			int size = 0;
			outg = null;
			int currTypeID = CurrentInsertType;
			if (CurrentInsertType == 3)
				currTypeID = 0;
			foreach(StageInsertConfig sic in StageInsert)
			{
				if (sic.InsertType == currTypeID)
				{
					size = sic.GetSlideGeometry(out outg);
					break;
				}
			}
			return size;
		}

		public void SetSlideGeometry(ContainerConfig[] ing)
		{
			int currTypeID = CurrentInsertType;
			if (CurrentInsertType == 3)
				currTypeID = 0;

			if (StageInsert == null)
			{
				StageInsert = new StageInsertConfig[1];
				StageInsertConfig sic = new StageInsertConfig();
				sic.InsertType = currTypeID;
				sic.SetSlideGeometry(ing);
				StageInsert[0] = sic;
				return;
			}

			bool found = false;
			foreach(StageInsertConfig sic in StageInsert)
			{
				if (sic.InsertType == currTypeID)
				{
					found = true;
					sic.SetSlideGeometry(ing);
					break;
				}
			}
			if (!found)
			{
				//Grow stage insert by adding a new config for curr insert with set values
				int size = StageInsert.Length;
				StageInsertConfig[] tmp = new StageInsertConfig[size + 1];
				StageInsert.CopyTo(tmp, 0);

				StageInsertConfig newSic = new StageInsertConfig();
				newSic.InsertType = currTypeID;
				newSic.SetSlideGeometry(ing);
				tmp[size] = newSic;
				StageInsert = tmp;
			}
		}
	}

	public class StageInsertConfig
	{
		//InsertType - Maps to the following types of insert 
		//as of 06.24.04 for Auto reagent loading
		//		0	No special insert, regular stage version
		//		1	Shall insert for 400 and AD
		//		2	Double-decker insert for HE
		//		3	The insert meant for dual-scan slides (same as regular)
		[XmlElementAttribute()]	 public ContainerConfig[] geometry;
		[XmlElementAttribute()]	 public int InsertType = 0;

        [XmlElementAttribute()]	 public float StageOffsetX = 0;
		[XmlElementAttribute()]	 public float StageOffsetY = 0;

		public StageInsertConfig()
		{
		}

		public void GetStageOffsets(out float x, out float y)
		{
			x = StageOffsetX;
			y = StageOffsetY;
		}

		public void SetStageOffsets(float x, float y)
		{
			StageOffsetX = x;
			StageOffsetY = y;
		}

		public int GetSlideGeometry(out ContainerConfig[] outg)
		{
			outg = null;
			// With no geometry, outg stays null and 0 is returned, so no override is applied.
			if (geometry == null || geometry.Length == 0)
				return 0;
			outg = new ContainerConfig[geometry.Length];
			int i = 0;//Count the real size of config
			foreach(ContainerConfig cg in geometry)
			{
				outg[i] = new ContainerConfig();
				outg[i].Type = cg.Type;
				outg[i].Position = cg.Position;
				outg[i].XPosition = cg.XPosition;
				outg[i].YPosition = cg.YPosition;
				outg[i].Width = cg.Width;
				outg[i].Height = cg.Height;
				outg[i].Name = cg.Name;
				outg[i].Radius = cg.Radius;
				outg[i].Depth = cg.Depth;
				i++;
				// At most three entries are copied, each into a new object, so callers cannot
				// alter the stored geometry.
				if (i >= 3)//We have upto 3 slides
					break;
			}
			return i;
		}

		public void SetSlideGeometry(ContainerConfig[] ing)
		{
			// There are always three slots, filled from positions 9, 10 and 11. Other positions
			// are ignored, a repeated position overwrites its slot, and a slot with no input stays
			// null.
			geometry = new ContainerConfig[3];

			int g_index;
			foreach(ContainerConfig cg in ing)
			{
				g_index = -1;
				if (cg.Position == 9)
					g_index = 0;
				else if (cg.Position == 10)
					g_index = 1;
				else if (cg.Position == 11)
					g_index = 2;

				if (g_index >= 0)
				{
					if ( geometry[g_index] == null )
					{
						geometry[g_index] = new ContainerConfig();
					}
					geometry[g_index].Type = cg.Type;
					geometry[g_index].Position = cg.Position;
					geometry[g_index].XPosition = cg.XPosition;
					geometry[g_index].YPosition = cg.YPosition;
					geometry[g_index].Height = cg.Height;
					geometry[g_index].Width = cg.Width;
					geometry[g_index].Depth = cg.Depth;
					geometry[g_index].Radius = cg.Radius;
					geometry[g_index].Name = cg.Name;
				}
			}
		}
	}

	/// <summary>
	/// Summary description of the Stage dimesions for different types 
	/// of insert we can have for the stage
	/// </summary>
	[Serializable]
	public class StageInsertSerializer
	{
		//The one element in this array represents one type of insert
		[XmlElementAttribute()]	 public ContainerSerializer[] StageInsert;

		public StageInsertSerializer()
		{

		}
		public bool GetStageInsertName(int typeID, out string insertName)
		{
			bool p_retValue = false;
			insertName = "";
			if (StageInsert != null)
			{
				int kount = StageInsert.Length;
				for(int i=0; i<kount; i++)
				{
					// The first entry with a matching type wins.
					if (StageInsert[i].InsertDetails.InsertType == typeID)
					{
						insertName = StageInsert[i].InsertDetails.Name;
						p_retValue = true;
						break;
					}
				}
			}
			return p_retValue;
		}

		public int GetStageInsertNames(out string[] insertNames)
		{
			// Unlike the other lookups, this one requires StageInsert to be non-null.
			int size = StageInsert.Length;
			insertNames = new string[size];
			for(int i=0; i<size; i++)
				insertNames[i] = StageInsert[i].InsertDetails.Name;
			return size;
		}

		public int GetStageInsertType(string insertName)
		{
			// An unknown name returns 0, the same as the regular insert.
			int typeID = 0;
			if (StageInsert != null)
			{
				int kount = StageInsert.Length;
				for(int i=0; i<kount; i++)
				{
					if (StageInsert[i].InsertDetails.Name == insertName)
					{
						typeID = StageInsert[i].InsertDetails.InsertType ;
						break;
					}
				}
			}
			return typeID;
		}

		public bool GetCurrentContainerSerializer(int typeID, out ContainerSerializer CSer)
		{
			int i=0;
			bool success = false;
			CSer = null;

			//First search for type required
			for(i=0; i<StageInsert.Length; i++)
			{
				// The exact insert type is searched first, then type 0. If neither exists, CSer is
				// null and false is returned.
				if (StageInsert[i].InsertDetails.InsertType == typeID)
				{
					CSer = StageInsert[i];
					success = true;
					break;
				}
			}

			//2. If not found use default 
			if (!success) 
			if (StageInsert.Length > 0)
			{
				for(i=0; i<StageInsert.Length; i++)
				{
					if (StageInsert[i].InsertDetails.InsertType == 0)
					{
						CSer = StageInsert[i];
						success = true;
						break;
					}
				}
			}
			return success;
		}

		public int GetSlideGeometry(int typeID, out ContainerConfig[] outg)
		{
			int size = 0;

			outg = null;
			foreach(ContainerSerializer c in StageInsert)
			{
				if (c.InsertDetails.InsertType == typeID)
				{
					size = c.GetSlideGeometry(out outg);
					break;
				}
			}
			return size;
		}
	}
}
