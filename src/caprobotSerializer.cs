/*
 * Holds drive current, speed, velocity limits, capture offsets, stepping geometry and position
 * settings as public fields. XmlSerializer reads and writes these fields as elements of the same
 * names. Any element that is missing from a file keeps the default value given here.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class caprobotSerializer
    {
        [XmlElement]
        public int DriveCurrent = 90;
        [XmlElement]
        public int HoldCurrent = 10;
        [XmlElement]
        public int SwitchRelSpeed = 300;
        [XmlElement]
        public int Speed = 300;
        [XmlElement]
        public int VelocityMax = 1000;
        [XmlElement]
        public int VelocityMin = 1;
        [XmlElement]
        public float CaptureOffsetX = 0.0f;
        [XmlElement]
        public float CaptureOffsetY = 0.0f;

        [XmlElement]
        public float StepSpinGearRatio = 1.4667f;   // numerator/4;    20/24 = 0.8333;	2x	=1.6666;	normally 1.5
        [XmlElement]
        public float SpindlePitch = 1270;           // microns		1.27mm
        /// <summary>
        /// Together with StepResolution and StepSpinGearRatio, this describes how motor steps
        /// relate to spindle travel.
        /// </summary>
        [XmlElement]
        public int FullStepsPerRound = 200;
        [XmlElement]
        public int StepResolution = 1;					// it will be extrapolated into the unit
        [XmlElement]
        public float TopPosition = 100.0f;
        [XmlElement]
        public float MidPosition = 100.0f;
        [XmlElement]
        public float BottomPosition = 100.0f;
        [XmlElement]
        public float ForkLength = 4000.0f;
        [XmlElement]
        public float ParkPosition = 0.0f;
 

    }
}
