/*
 * Keeps lamp and brightness settings for XmlSerializer and converts the brightness fields to and
 * from a fixed-order array of eleven floats. GetBrightnessValues and SetBrightnessValues use the
 * same index mapping, so an array read out and passed back restores the same values.
 */
using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class lampSerializer
    {
        [XmlElement] public int NoDiffuser = 0; 
        [XmlElement] public int TopDiffuser = 100;
        [XmlElement] public int BottomDiffuser = 200;
        [XmlElement] public float BrightnessObjective2X = 1.0f;
        [XmlElement] public float BrightnessObjective4X = 1.0f;
        [XmlElement] public float BrightnessObjective10X = 1.0f;
        [XmlElement] public float BrightnessObjective20X = 1.0f;
        [XmlElement] public float BrightnessObjective40X = 1.0f;
        [XmlElement] public float BrightnessObjective60X = 1.0f;
        [XmlElement] public float BrightnessObjective100X = 1.0f;
        [XmlElement] public float BrightnessObjective15Xm = 1.0f;
        [XmlElement] public float BrightnessDiffuserBottom = 1.0f;
        [XmlElement] public float BrightnessDiffuserTop = 1.0f;
        [XmlElement] public float BrightnessDiffuserNone = 1.0f;

        /// <summary>
        /// Fills the caller's array in place, so it must already hold at least 11 elements; a
        /// shorter array throws IndexOutOfRangeException after the earlier slots are written.
        /// </summary>
        public bool GetBrightnessValues(ref float[] brightnessData)
        {
            brightnessData[0] = BrightnessObjective2X;
            brightnessData[1] = BrightnessObjective4X;
            brightnessData[2] = BrightnessObjective10X;
            brightnessData[3] = BrightnessObjective20X;
            brightnessData[4] = BrightnessObjective40X;
            brightnessData[5] = BrightnessObjective60X;
            brightnessData[6] = BrightnessObjective100X;
            brightnessData[7] = BrightnessObjective15Xm;
            // Indices 8 to 10 run bottom, top, none, the reverse of the order of the diffuser
            // position fields above.
            brightnessData[8] = BrightnessDiffuserBottom;
            brightnessData[9] = BrightnessDiffuserTop;
            brightnessData[10] = BrightnessDiffuserNone;
            return true;
        }

        public bool SetBrightnessValues(float[] brightnessData)
        {
            // A null array leaves every value unchanged and still returns true; a short array
            // throws partway through, keeping the fields already assigned.
            if (brightnessData != null)
            {
                BrightnessObjective2X = brightnessData[0];
                BrightnessObjective4X = brightnessData[1];
                BrightnessObjective10X = brightnessData[2];
                BrightnessObjective20X = brightnessData[3];
                BrightnessObjective40X = brightnessData[4];
                BrightnessObjective60X = brightnessData[5];
                BrightnessObjective100X = brightnessData[6];
                BrightnessObjective15Xm = brightnessData[7];
                BrightnessDiffuserBottom = brightnessData[8];
                BrightnessDiffuserTop = brightnessData[9];
                BrightnessDiffuserNone = brightnessData[10];
            }

            return true;
        }
    }

}
