/*
 * Describes a list of hardware commands for XML storage. Each CommandOperation becomes a repeated
 * Commands element, and its Commandstrings array likewise becomes repeated elements with no
 * wrapper.
 */
using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class HardwareOperations
    {
        [XmlElement]
        public CommandOperation[] Commands;
    }

    public class CommandOperation
    {
        [XmlElement]
        public string[] Commandstrings;
        [XmlElement]
        public string Previous;
        [XmlElement]
        public string HardwareName;
        [XmlElement]
        public string CommandName;
        [XmlElement]
        public int CommandID;
        [XmlElement]
        public int HardwareType;
    }
}
