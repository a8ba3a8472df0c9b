/*
 * Holds an XML-serialized description of a stage insert and its container layout, and answers
 * queries against it. ContainerSerializer keeps the insert rules, the allowed heights and widths,
 * one ContainerConfig per position and the slide offsets per material. Holder positions 9, 10 and
 * 11 map to result slots 0, 1 and 2. The ChangeType and ChangeSize flags of InsertDetails decide
 * which edits ModifyGeometry applies and whether the type and size lists are returned at all. Some
 * getters return the stored objects and others return copies, so check which before changing a
 * result.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms;
using CommonTypesParms;

namespace FileManager
{
	public class ContainerSerializer
	{
        /// <summary>
        /// Position codes of the three holders whose geometry may be edited; GetDefaultDimensions
        /// stores them in slots 0, 1 and 2, in this order.
        /// </summary>
        private const int PositionOverview = 9;
        private const int PositionPrimary = 10;
        private const int PositionSecondary = 11;
        /// <summary>
        /// Size of every per-holder result array, and the number of matches after which the loops
        /// over geometry stop early.
        /// </summary>
        private const int HolderCount = 3;
        /// <summary>
        /// Capacity of the types array in GetSupportedLCMTypes: up to three holder types plus two
        /// alternates.
        /// </summary>
        private const int MaxSupportedTypes = 5;
        /// <summary>
        /// Length of the seen-flag table, which is indexed directly by container type, so the types
        /// used there must lie in 0 to 7.
        /// </summary>
        private const int TypeCheckCount = 8;
        /// <summary>
        /// MaterialType value whose offsets GetSlideOffsets falls back to when no entry matches the
        /// requested material.
        /// </summary>
        private const int DefaultOffsetsType = 6;
        /// <summary>
        /// Container types that GetSlideGeometry treats as slides; entries of any other type are
        /// skipped.
        /// </summary>
        private const int StandardSlideType = 1;
        private const int AlternateSlideType = 2;

        /// <summary>
        /// Insert rules; when this is null, ModifyGeometry does nothing and GetInsertDetails
        /// returns a fresh default object.
        /// </summary>
        [XmlElement]
        public StageInsertInfo InsertDetails;

        [XmlElement]
        public AvailableDimension[] heights;

        [XmlElement]
        public AvailableDimension[] widths;

		[XmlElement]
		public ContainerConfig[] geometry;

        [XmlElement]
        public ContainerOffsets[] slideOffsets;

        public ContainerSerializer()
        {
        }

        /// <summary>
        /// Copies the type, the placement or both from newg onto the first stored entry at the same
        /// position. Nothing changes when InsertDetails is missing, when both change flags are
        /// zero, or when newg is not at position 9, 10 or 11. Example: ChangeType 1 with ChangeSize
        /// 0 copies only Type. Name and Depth are never copied.
        /// </summary>
        public void ModifyGeometry(ContainerConfig newg)
        {
            if (InsertDetails == null)
                return;

            // No change allowed
            if ((InsertDetails.ChangeType == 0) &&
                (InsertDetails.ChangeSize == 0))
                return;

            // Only holder positions can be changed
            if ((newg.Position != PositionOverview) &&
                (newg.Position != PositionPrimary) &&
                (newg.Position != PositionSecondary))
                return;

            foreach (ContainerConfig c in geometry)
            {
                // Only the first entry at this position is updated, because the break ends the
                // search.
                if (c.Position == newg.Position)
                {
                    // Change type
                    if (InsertDetails.ChangeType != 0)
                        c.Type = newg.Type;

                    // Change size
                    if (InsertDetails.ChangeSize != 0)
                    {
                        // A size edit copies position, extent and radius together; Depth keeps its
                        // stored value.
                        c.XPosition = newg.XPosition;
                        c.YPosition = newg.YPosition;
                        c.Width = newg.Width;
                        c.Height = newg.Height;
                        c.Radius = newg.Radius;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Hands back the stored object itself, so edits made by the caller reach this serializer.
        /// When none is stored, a new default StageInsertInfo is returned but not kept, so edits to
        /// it are lost.
        /// </summary>
        public void GetInsertDetails(out StageInsertInfo InsertInfo)
        {
            if (InsertDetails == null)
            {
                InsertInfo = new StageInsertInfo();
                return;
            }
            InsertInfo = InsertDetails;
        }

        /// <summary>
        /// Fills slots 0, 1 and 2 with the width and height of the overview, primary and secondary
        /// holder entries; a slot with no matching entry stays 0. The loop stops after three
        /// matches, so if a position repeats, a later holder can be missed and the later of the
        /// repeated entries wins its slot. Always returns true.
        /// </summary>
        public bool GetDefaultDimensions(out float[] DefaultWidths,
            out float[] DefaultHeights)
        {
            bool bok = true;

            DefaultWidths = new float[HolderCount];
            DefaultHeights = new float[HolderCount];
            int found = 0;

            foreach (ContainerConfig c in geometry)
            {
                switch (c.Position)
                {
                    case PositionOverview:
                        DefaultHeights[0] = c.Height;
                        DefaultWidths[0] = c.Width;
                        found++;
                        break;

                    case PositionPrimary:
                        DefaultHeights[1] = c.Height;
                        DefaultWidths[1] = c.Width;
                        found++;
                        break;

                    case PositionSecondary:
                        DefaultHeights[2] = c.Height;
                        DefaultWidths[2] = c.Width;
                        found++;
                        break;

                }
                if (found >= HolderCount)
                    break;
            }

            return bok;
        }

        /// <summary>
        /// Returns a new array holding the stored AvailableDimension references. Returns false with
        /// null when size changes are disabled or no heights are stored. The array is a copy, but
        /// its elements are shared with this object.
        /// </summary>
        public bool GetAvailableHeights(out AvailableDimension[] height)
        {
            bool bok = false;

            height = null;

            // No change allowed
            if (InsertDetails.ChangeSize == 0)
                return false;

            if ((heights != null) && (heights.Length > 0))
            {
                height = new AvailableDimension[heights.Length];
                heights.CopyTo(height, 0);
                bok = true;
            }
            return bok;
        }

        /// <summary>
        /// Same rules as GetAvailableHeights, applied to the widths list.
        /// </summary>
        public bool GetAvailableWidths(out AvailableDimension[] width)
        {
            bool bok = false;

            width = null;

            // No change allowed
            if (InsertDetails.ChangeSize == 0)
                return false;

            if ((widths != null) && (widths.Length > 0))
            {
                width = new AvailableDimension[widths.Length];
                widths.CopyTo(width, 0);
                bok = true;
            }
            return bok;
        }

        /// <summary>
        /// Builds the list of distinct container types the user may choose: first the holder entry
        /// types in geometry order, then AlternateType1 and AlternateType2 when they are nonzero
        /// and not already listed. Example: holders typed 1, 1 and 2 with alternates 3 and 1 give
        /// types {1, 2, 3} and count 3. Returns false with count 0 when type changes are disabled
        /// or nothing was found.
        /// </summary>
        public bool GetSupportedLCMTypes(out int[] types, out int count)
        {
            bool bok = false;

            types = new int[MaxSupportedTypes];

            count = 0;

            // No change allowed
            if (InsertDetails.ChangeType == 0)
                return false;

            // Marks the types already added so that each appears only once; it is indexed by the
            // type value itself.
            bool[] check = new bool[TypeCheckCount];
            int found = 0;

            foreach (ContainerConfig c in geometry)
            {
                if (c.Position == PositionOverview ||
                    c.Position == PositionPrimary  ||
                    c.Position == PositionSecondary)
                {
                    if (check[c.Type] == false)
                    {
                        check[c.Type] = true;
                        types[count] = c.Type;
                        count++;
                    }
                    found++;
                    bok = true;
                }
                
                // Counts holder entries, not distinct types, so the loop stops after the third
                // holder entry.
                if (found >= HolderCount)
                    break;
            }

            // Add alternate types (1/2)
            if ((InsertDetails.AlternateType1 != 0) && (check[InsertDetails.AlternateType1] == false))
            {
                check[InsertDetails.AlternateType1] = true;
                types[count] = InsertDetails.AlternateType1;
                count++;
                bok = true;
            }

            // Add alternate types (2/2)
            if ((InsertDetails.AlternateType2 != 0) && (check[InsertDetails.AlternateType2] == false))
            {
                check[InsertDetails.AlternateType2] = true;
                types[count] = InsertDetails.AlternateType2;
                count++;
                bok = true;
            }


            return bok;
        }

        /// <summary>
        /// Looks up the four edge offsets for a material and returns true on an exact MaterialType
        /// match. Without a match it returns false but still fills the outputs from the type 6
        /// entry, or with zeros if there is none. With inMicrons set, values are multiplied by
        /// 25400, the number of microns in an inch; otherwise they are returned as stored. The left
        /// and right offsets come out as heightLeft and heightRight.
        /// </summary>
        public bool GetSlideOffsets(materialType mtype,
            out float widthTop, out float widthBottom, out float heightLeft, out float heightRight, bool inMicrons)
        {
            bool bok = false;

            widthTop = widthBottom = heightLeft = heightRight = 0;
            float defaultTop = 0.0f;
            float defaultBottom = 0.0f;
            float defaultLeft = 0.0f;
            float defaultRight = 0.0f;

            float convert = inMicrons ? 25400.0f : 1.0f;

            int i;
            for (i = 0; i < slideOffsets.Length; i++)
            {
                // Look for specific match
                if (slideOffsets[i].MaterialType == (int)mtype)
                {
                    widthTop = slideOffsets[i].SlideWidthOffsetTop * convert;
                    widthBottom = slideOffsets[i].SlideWidthOffsetBottom * convert;
                    heightLeft = slideOffsets[i].SlideWidthOffsetLeft * convert;
                    heightRight = slideOffsets[i].SlideWidthOffsetRight * convert;
                    bok = true;
                    break;
                }

                // Get default values
                if (slideOffsets[i].MaterialType == DefaultOffsetsType)
                {
                    // The defaults are kept unscaled here and converted once in the fallback
                    // below.
                    defaultTop = slideOffsets[i].SlideWidthOffsetTop;
                    defaultBottom = slideOffsets[i].SlideWidthOffsetBottom;
                    defaultLeft = slideOffsets[i].SlideWidthOffsetLeft;
                    defaultRight = slideOffsets[i].SlideWidthOffsetRight;
                }
            }

            // Fall back on default values
            if (bok == false)
            {
                widthTop = defaultTop * convert;
                widthBottom = defaultBottom * convert;
                heightLeft = defaultLeft * convert;
                heightRight = defaultRight * convert;
            }
            return bok;
        }

        /// <summary>
        /// Copies up to three entries of slide type 1 or 2, in geometry order, into new
        /// ContainerConfig objects, so callers can change them without touching the stored data.
        /// Returns how many were copied; unused slots of the three-element array stay null. An
        /// empty geometry gives null and 0.
        /// </summary>
        public int GetSlideGeometry(out ContainerConfig[] outg)
        {
            if (geometry.Length == 0)
            {
                outg = null;
                return 0;
            }

            outg = new ContainerConfig[HolderCount];
            int i = 0;
            foreach (ContainerConfig c in geometry)
            {
                // Slide containers only
                if ((c.Type == StandardSlideType) || (c.Type == AlternateSlideType))
                {
                    outg[i] = new ContainerConfig();
                    outg[i].Type = c.Type;
                    outg[i].Position = c.Position;
                    outg[i].XPosition = c.XPosition;
                    outg[i].YPosition = c.YPosition;
                    outg[i].Width = c.Width;
                    outg[i].Height = c.Height;
                    outg[i].Name = c.Name;
                    outg[i].Radius = c.Radius;
                    outg[i].Depth = c.Depth;
                    i++;

                    if (i >= HolderCount)
                        break;
                }
            }
            return i;
        }
	}

    /// <summary>
    /// Insert rules read from XML; the initializers are the values kept when an element is missing
    /// from the file. The change flags and alternate types control what ContainerSerializer allows.
    /// </summary>
    public class StageInsertInfo
    {
        [XmlElement]
        public int InsertType = 0; // 0=None
        // 1=Standard Slides X3

        [XmlElement]
        public string Name = "Standard Slides X3";

        [XmlElement]
        public int CapPositions = 4;

        [XmlElement]
        public string ContainerTag = "Slide"; // Container type used for this 

        [XmlElement]
        public int ChangeType = 0; // 0 = No change, 1 = Change LCMS types
        [XmlElement]
        public int ChangeSize = 0; // 0 = No change, 1 = Change size

        // LCMS Container types
        [XmlElement]
        public int Container1 = 1; // Defaults to a slide

        [XmlElement]
        public int Container2 = 1; // Defaults to a slide

        [XmlElement]
        public int Container3 = 1; // Defaults to a slide

        // Alternate container types
        [XmlElement]
        public int AlternateType1 = 0;      // 0 = None allowed

        [XmlElement]
        public int AlternateType2 = 0;      // 0 = None allowed

        // Overview image size 
        [XmlElement]
        public int OverviewWidth = 480;

        [XmlElement]
        public int OverviewHeight = 160;

        [XmlElement]
        public float PrimaryWidth = 3.156f;

        [XmlElement]
        public float PrimaryHeight = 1.078f;
    }

    /// <summary>
    /// One container slot. Position identifies the holder (only 9, 10 and 11 can be edited), and
    /// Type is used as an index into the type table in GetSupportedLCMTypes.
    /// </summary>
    public class ContainerConfig
    {
        [XmlElement]
        public string Name = "";

        [XmlElement]
        public int Position = 0;

        [XmlElement]
        public int Type = 0;

        [XmlElement]
        public float XPosition = 0;

        [XmlElement]
        public float YPosition = 0;

        [XmlElement]
        public float Radius = 0;

        [XmlElement]
        public float Depth = 0;

        [XmlElement]
        public float Width = 0;

        [XmlElement]
        public float Height = 0;
    }

    /// <summary>
    /// Edge offsets for one MaterialType; GetSlideOffsets picks the entry that matches the
    /// requested material, or else the type 6 entry.
    /// </summary>
    public class ContainerOffsets
    {
        [XmlElement]
        public int MaterialType = 1;

        [XmlElement]
        public float SlideWidthOffsetTop = 0;

        [XmlElement]
        public float SlideWidthOffsetBottom = 0;

        [XmlElement]
        public float SlideWidthOffsetLeft = 0;

        [XmlElement]
        public float SlideWidthOffsetRight = 0;
    }

    /// <summary>
    /// A selectable size value with its offset, as returned in the lists from GetAvailableHeights
    /// and GetAvailableWidths.
    /// </summary>
    public class AvailableDimension
    {
        [XmlElement]
        public float Value = 0;

        [XmlElement]
        public float Offset = 0;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances before filling in
        /// their elements.
        /// </summary>
        public AvailableDimension()
        {
        }

        public AvailableDimension(float val, float offset)
        {
            Value = val;
            Offset = offset;
        }
    }
}
