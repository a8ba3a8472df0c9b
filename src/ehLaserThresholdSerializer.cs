/*
 * Holds one threshold, serialized as an XML element, defaulting to 33.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class ehLaserThresholdSerializer
    {
        [XmlElement]
        public float uvEmitThreshold = 33.0f;
    }
}
