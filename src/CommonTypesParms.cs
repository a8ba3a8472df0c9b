using System.Collections;
using System.Diagnostics;
using System.Xml.Serialization;

namespace CommonTypesParms
{
    /// <summary>
    /// The instrument's common types, with only the members that this library uses.
    /// </summary>
    public enum yesnoType
    {
        NO,
        YES
    }//yesnoType

    public enum imageFileExtensions
    {
        TIFF,
        JPEG
    }//imageFileExtensions

    /// <summary>
    /// Row order 0..6 of the turret arrays: 2X, 4X, 10X, 20X, 40X, 60X, 100X.
    /// </summary>
    public enum objectiveID
    {
        obj2X,
        obj4X,
        obj10X,
        obj20X,
        obj40X,
        obj60X,
        obj100X
    }//objectiveID

    /// <summary>
    /// Move-type planes of the profile arrays (_default, _grabby, _cutting, _fastMove); the Nikon
    /// Ti focus profiles use DefaultMove and FastMove, which must stay 0 and 1.
    /// </summary>
    public enum stageMoveType
    {
        defLow = 0,
        fastHi = 1,
        cutLo = 2,
        defHi = 3,
        DefaultMove = 0,
        FastMove = 1
    }//stageMoveType

    // Stored numbers are cast to these types; no member is named here.
    public enum materialType
    {
    }//materialType

    public enum containerPosition
    {
    }//containerPosition

    public enum containerType
    {
    }//containerType

    /// <summary>
    /// Same order as the drawObjNames of fileManager.WriteDrawingItems.
    /// </summary>
    public enum drawObjType
    {
        Unknown,
        Freehand,
        Circle,
        Rectangle,
        IRSpot,
        LCMLine
    }//drawObjType

    public class containerLocation
    {
        [XmlElement]
        public string name = "";
        [XmlElement]
        public containerPosition position;
        [XmlElement]
        public containerType type;
        [XmlElement]
        public float locationX = 0;
        [XmlElement]
        public float locationY = 0;
        [XmlElement]
        public float currentLocationX = 0;
        [XmlElement]
        public float currentLocationY = 0;
        [XmlElement]
        public float radius = 0;
        [XmlElement]
        public float depth = 0;
        [XmlElement]
        public float width = 0;
        [XmlElement]
        public float height = 0;
    }

    public class DrawItemInfo
    {
        [XmlElement]
        public string Status = "";
        [XmlElement]
        public int GroupIndex = 0;
        [XmlElement]
        public int ID = 0;
        [XmlElement]
        public int TotalLaserSpots = 0;
        [XmlElement]
        public float CutArea = 0;
        [XmlElement]
        public float CaptureArea = 0;
        [XmlElement]
        public drawObjType ItemType = drawObjType.Unknown;
    }

    public class ContainerReportInfo
    {
        [XmlElement]
        public string LoadMap = "";
        [XmlElement]
        public string CapPosition = "";
        [XmlElement]
        public string ContainerName = "";
        [XmlElement]
        public string ContainerType = "";
        [XmlElement]
        public string ContainerNotes = "";
        // SlideDetails items
        [XmlElement]
        public ArrayList CaptureOnSlides = new ArrayList();
        // CaptureGroupDetails items
        [XmlElement]
        public ArrayList CaptureGroups = new ArrayList();
    }

    public class SlideDetails
    {
        [XmlElement]
        public string SlideName = "";
        [XmlElement]
        public string SlideType = "";
        [XmlElement]
        public string SlideNotes = "";
    }

    public class CaptureGroupDetails
    {
        [XmlElement]
        public string CaptureGroupName = "";
        [XmlElement]
        public int NumberOfItems = 0;
        [XmlElement]
        public float CapturedArea = 0;
    }

    /// <summary>
    /// Measures the seconds since the last Start.
    /// </summary>
    public class TestTimer
    {
        private Stopwatch watch = new Stopwatch();

        public void Start()
        {
            watch.Restart();
        }

        public double GetElapsedTime()
        {
            return watch.Elapsed.TotalSeconds;
        }
    }
}
