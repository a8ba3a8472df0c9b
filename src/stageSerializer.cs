/*
 * Holds stage and motion settings loaded from XML; the field initializers are the defaults for any
 * missing element. Its only logic moves the fourteen per-objective coefficients between named
 * fields and a two-dimensional array. The array is indexed by objective (rows 0 to 6, for 2x
 * through 100x) and by the MagAuto or MagManual column.
 */
using System;
using System.Management;

using System.Xml.Serialization;

namespace FileManager
{
    [Serializable()]
    public class stageSerializer
    {
        /// <summary>
        /// Row index of each objective in the coefficient array; the caller's array needs at least
        /// seven rows.
        /// </summary>
        private const int Objective2x = 0;
        private const int Objective4x = 1;
        private const int Objective10x = 2;
        private const int Objective20x = 3;
        private const int Objective40x = 4;
        private const int Objective60x = 5;
        private const int Objective100x = 6;
        /// <summary>
        /// Column indexes: 0 holds the fields without a suffix and 1 the fields ending in m, so the
        /// array needs at least two columns.
        /// </summary>
        private const int MagAuto = 0;
        private const int MagManual = 1;

        [XmlElement]
        public float StageOffsetX = 0;

        [XmlElement]
        public float StageOffsetY = 0;

        [XmlElement]
        public float IROffsetX = 0;

        [XmlElement]
        public float IROffsetY = 0;

        // Distance in mm between the stage & lens
        [XmlElement]
        public float StageLensOffsetX = 1000;
        [XmlElement]
        public float StageLensOffsetY = 1000;

        [XmlElement]
        public float MinPositionX = 0;

        [XmlElement]
        public float MaxPositionX = 160000;

        [XmlElement]
        public float MinPositionY = 0;

        [XmlElement]
        public float MaxPositionY = 120000;

        // Distance to overcut
        [XmlElement]
        public float UVOvercutLength = 10;

        // Loading position
        [XmlElement]
        public float LoadX = 0;

        [XmlElement]
        public float LoadY = 0;

        [XmlElement]
        public float PixelMoveByKey = 50;

        [XmlElement]
        public int StepResolution = 1;

        /// Max Min speeds 
        [XmlElement]
        public int VelocityMax = 100;

        [XmlElement]
        public int VelocityMin = 1;

        [XmlElement]
        public int AccelMax = 1024;

        [XmlElement]
        public int PhaseCurrent = 129;

        [XmlElement]
        public int RunCurrent = 3;

        [XmlElement]
        public int AccelCurrent = 3;

        [XmlElement]
        public int HoldCurrent = 1;

        [XmlElement]
        public int RampDivisor = 6;

        [XmlElement]
        public int PulseDivisor = 2;

        [XmlElement]
        public int ZeroOffset = 0;

        [XmlElement]
        public int StopLeft = 0;

        [XmlElement]
        public int StopRight = 0;

        [XmlElement]
        public int SoftStop = 0;

        [XmlElement]
        public int RefRight = 0;

        [XmlElement]
        public int MicronPerRound = 1000;

        [XmlElement]
        public int FullStepsPerRound = 200;
        
        [XmlElement]
        public float DisplayMicronPerPixel = -290f;

        /// <summary>
        /// This is the default for every objective until the XML supplies a value;
        /// GetPixelsPerMicron returns these fields in column 0.
        /// </summary>
        [XmlElement]
        public float CoefficientObjective2X = -10.8f;

        [XmlElement]
        public float CoefficientObjective4X = -10.8f;

        [XmlElement]
        public float CoefficientObjective10X = -10.8f;

        [XmlElement]
        public float CoefficientObjective20X = -10.8f;

        [XmlElement]
        public float CoefficientObjective40X = -10.8f;

        [XmlElement]
        public float CoefficientObjective60X = -10.8f;

        [XmlElement]
        public float CoefficientObjective100X = -10.8f;

        // Manual
        [XmlElement]
        public float CoefficientObjective2Xm = -10.8f;
        /// <summary>
        /// The fields ending in m fill column 1 of the coefficient array.
        /// </summary>
        [XmlElement]
        public float CoefficientObjective4Xm = -10.8f;

        [XmlElement]
        public float CoefficientObjective10Xm = -10.8f;

        [XmlElement]
        public float CoefficientObjective20Xm = -10.8f;

        [XmlElement]
        public float CoefficientObjective40Xm = -10.8f;

        [XmlElement]
        public float CoefficientObjective60Xm = -10.8f;

        [XmlElement]
        public float CoefficientObjective100Xm = -10.8f;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create the object before it fills
        /// in the elements.
        /// </summary>
        public stageSerializer()
        {
        }

        /// <summary>
        /// Writes all fourteen coefficients into the caller's existing array rather than creating a
        /// new one, so the array must be allocated beforehand, at least 7 by 2. Example:
        /// CoefficientObjective20Xm lands at [3, 1]. Always returns true.
        /// </summary>
        public bool GetPixelsPerMicron(ref float[,] pixelsPerMicron)
        {
            pixelsPerMicron[Objective2x, MagAuto] = CoefficientObjective2X;
            pixelsPerMicron[Objective4x, MagAuto] = CoefficientObjective4X;
            pixelsPerMicron[Objective10x, MagAuto] = CoefficientObjective10X;
            pixelsPerMicron[Objective20x, MagAuto] = CoefficientObjective20X;
            pixelsPerMicron[Objective40x, MagAuto] = CoefficientObjective40X;
            pixelsPerMicron[Objective60x, MagAuto] = CoefficientObjective60X;
            pixelsPerMicron[Objective100x, MagAuto] = CoefficientObjective100X;

            pixelsPerMicron[Objective2x, MagManual] = CoefficientObjective2Xm;
            pixelsPerMicron[Objective4x, MagManual] = CoefficientObjective4Xm;
            pixelsPerMicron[Objective10x, MagManual] = CoefficientObjective10Xm;
            pixelsPerMicron[Objective20x, MagManual] = CoefficientObjective20Xm;
            pixelsPerMicron[Objective40x, MagManual] = CoefficientObjective40Xm;
            pixelsPerMicron[Objective60x, MagManual] = CoefficientObjective60Xm;
            pixelsPerMicron[Objective100x, MagManual] = CoefficientObjective100Xm;
            return true;
        }

        /// <summary>
        /// Reverse of GetPixelsPerMicron: reads the same fourteen cells back into the fields, so a
        /// Get followed by a Set leaves every value unchanged. Always returns true.
        /// </summary>
        public bool SetPixelsPerMicron(float[,] pixelsPerMicron)
        {
            CoefficientObjective2X = pixelsPerMicron[Objective2x, MagAuto];
            CoefficientObjective4X = pixelsPerMicron[Objective4x, MagAuto];
            CoefficientObjective10X = pixelsPerMicron[Objective10x, MagAuto];
            CoefficientObjective20X = pixelsPerMicron[Objective20x, MagAuto];
            CoefficientObjective40X = pixelsPerMicron[Objective40x, MagAuto];
            CoefficientObjective60X = pixelsPerMicron[Objective60x, MagAuto];
            CoefficientObjective100X = pixelsPerMicron[Objective100x, MagAuto];

            CoefficientObjective2Xm = pixelsPerMicron[Objective2x, MagManual];
            CoefficientObjective4Xm = pixelsPerMicron[Objective4x, MagManual];
            CoefficientObjective10Xm = pixelsPerMicron[Objective10x, MagManual];
            CoefficientObjective20Xm = pixelsPerMicron[Objective20x, MagManual];
            CoefficientObjective40Xm = pixelsPerMicron[Objective40x, MagManual];
            CoefficientObjective60Xm = pixelsPerMicron[Objective60x, MagManual];
            CoefficientObjective100Xm = pixelsPerMicron[Objective100x, MagManual];
            return true;
        }
    }
}
