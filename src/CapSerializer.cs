using System;
using System.Xml;
using System.Xml.Serialization;
using CommonTypesParms;

namespace FileManager
{
    /// <summary>
    /// CapGeometry has no default, so it stays null if the settings file has no CapGeometry
    /// elements.
    /// </summary>
    [Serializable]
    public class CapSerializer
    {
        [XmlElement]
        public CapDimensions[] CapGeometry;

        // matches type to a cap radius, returns false if doesnt match. 
        // true if it found cap type.
        public bool GetCapTypeRadius(materialType mtype, out float radius, bool inMicrons)
        {
            bool found = false;
            radius = 0.0f;

            // Radius 3.0 with inMicrons set gives 3000.
            float mult = inMicrons ? 1000: 1;

            // A file without CapGeometry elements leaves it null: no match.
            for (int i=0; CapGeometry != null && i<CapGeometry.Length; i++)
            {
                if (CapGeometry[i].MaterialType == (int)mtype)
                {
                    radius = CapGeometry[i].radius * mult;
                    found = true;
                    break;
                }
            }

            return found;
        }

    }

    // this class is for file serialization only...public members to be
    // accessed by outside GUI.

    // (use external program like XML Sync to build a basic "dummy" default
    // file using this class... then adjust settings manually to these defaults)
    
    public class CapDimensions
    {
        [XmlElement]
        public int MaterialType = 5;  // default to what tests should use
        [XmlElement]
        public float radius = 3.0f;
        [XmlElement]
        public float height = 5.0f;
        [XmlElement]
        public float topradius = 6.0f;
        [XmlElement]
        public float topheight = 6.5f;

    }
}
