/*
 * Holds serial-port settings as public fields that XmlSerializer maps to elements. These are port
 * names kept as strings, baud rates, a simulate flag, a checksum string, and command, query and
 * per-device delays. Absent elements keep these defaults.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class commPortSerializer
    {
        [XmlElement]
        public string port = "1";
        [XmlElement]
        public int baudRate = 2400;
        [XmlElement]
        public int simulate = 0;
        [XmlElement]
        public string checksum = "";

        [XmlElement]
        public string exfoPort = "0";
        [XmlElement]
        public int exfoBaudRate = 0;

        [XmlElement]
        public int SendCommandDelay = 50;
        [XmlElement]
        public int SendQueryDelay = 50;

        [XmlElement]
        public int CCUDelay = 10;
        [XmlElement]
        public int StepperDelay = 10;
    }   // end of class


}
