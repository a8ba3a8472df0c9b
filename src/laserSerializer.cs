/*
 * Holds UV laser settings as XML elements; each field keeps its initializer value when its element
 * is absent from a file.
 */
using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class laserSerializer
    {
        [XmlElement] public int uvCuttingSpeed = 100; 
        [XmlElement] public float uvPower = 8;
        [XmlElement] public int uvPulseFrequency = 1000;
        [XmlElement] public int uvSectionThickness = 8;
    }
}
