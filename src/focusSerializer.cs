/*
 * Holds focus-drive, motor and autofocus parameters as a flat set of public fields for
 * XmlSerializer, with no logic of its own. Each field is written as its own element named after
 * the field. An element missing from a file leaves its field at the initializer value shown, so
 * files lacking newer fields still load with these defaults.
 */
using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class focusSerializer
    {
        /// <summary>
        /// Float fields accept fractional values in the XML, but an int field whose element holds a
        /// fraction makes deserialization throw.
        /// </summary>
        [XmlElement] public float Z60ToStage = 60000;
        [XmlElement] public float MinPositionZ = 100;
        [XmlElement] public float MaxPositionZ = 1000;
        [XmlElement] public float OffloadOffsetZ = 0;
        [XmlElement] public int PhaseCurrent = 221;
        [XmlElement] public int RunCurrent = 1;
        [XmlElement] public int AccelCurrent = 2;
        [XmlElement] public int HoldCurrent = 1;
        [XmlElement] public int StepResolution = 4;
        [XmlElement] public int VelocityMax = 500;
        [XmlElement] public int VelocityMin = 1;
        [XmlElement] public int AccelMax = 500;
        [XmlElement] public int ZeroOffset = 0;
        [XmlElement] public int StopLeft = 0;
        [XmlElement] public int StopRight = 0;
        [XmlElement] public int SoftStop = 0;
        [XmlElement] public int RefRight = 0;
        [XmlElement] public int RampDivisor = 6;
        [XmlElement] public int PulseDivisor = 2;
        [XmlElement] public int MicronPerRound = 5000;
        [XmlElement] public int FullStepsPerRound = 200;
        [XmlElement] public int FocusGearRatio = 40;
        /// <summary>
        /// The autofocus settings follow. Renaming any field changes its element name, so values
        /// stored under the old name in existing files are no longer read.
        /// </summary>
        [XmlElement] public float AFthreshold = 1.1f;
        [XmlElement] public float AFCoarseStart = -32;
        [XmlElement] public float AFFineStart = -2;
        [XmlElement] public float AFCoarseSteps = 5;
        [XmlElement] public float AFFineSteps = 12;
        [XmlElement] public float AFdofCoarse = 8.0f;
        [XmlElement] public float AFdofFine = 0.8f;
        [XmlElement] public float AFAbort = 3;
        [XmlElement] public float AFDelay = 10;
        [XmlElement] public int AFareaX0 = 200;
        [XmlElement] public int AFareaY0 = 200;
        [XmlElement] public int AFareaWidth = 600;
        [XmlElement] public int AFareaHeight = 400;
        [XmlElement] public int AFskiplines = 30;
        [XmlElement] public float AFacceptMin = 2.0f;
    }
}
