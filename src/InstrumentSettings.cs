/*
 * Loads, holds and saves instrument defaults as XML through XmlSerializer, with the nested
 * InstrumentSerializer types defining the document's shape. The constructor calls ReadXMLFile,
 * which fills Values from the requested file, or from InstrumentSettings.xml in the working
 * directory, or from coded defaults when neither exists. Write later serializes Values back to the
 * path that was requested. Callers read and edit settings through Values, then call Write to save
 * them.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace FileManager
{
    public class InstrumentSettings
    {
        /// <summary>
        /// Every successful ReadXMLFile call replaces this with a new object, so references taken
        /// from it earlier keep pointing at the old settings.
        /// </summary>
        public InstrumentSerializer Values;
        private string filename = "InstrumentSettings.xml";

        public InstrumentSettings(string xmlfile)
        {
            ReadXMLFile(xmlfile);
        }

        public bool ReadXMLFile(string xmlfile)
        {
            // The requested path stays the Write target even when the read falls back to another
            // file or to defaults, so a later Write creates or overwrites the requested file.
            filename = xmlfile;
            string searchfilename = filename;
            if (!File.Exists(filename))
            {   // default search has failed
                // This fallback name is resolved against the current working directory.
                if (File.Exists("InstrumentSettings.xml"))
                {
                    searchfilename = "InstrumentSettings.xml";
                }
                else
                {   // load defaults as hardcoded parameters
                    // Nothing is written to disk here; these defaults exist only in memory until
                    // Write is called.
                    Values = new InstrumentSerializer();
                    Values.InstrumentDefaults = new InstrumentSerializer.InstrumentParams();
                    Values.OverviewDefaults = new InstrumentSerializer.OverviewSettings();
                    Values.IRLocateDefaults = new InstrumentSerializer.IRLocateSettings();
                    Values.CameraDefaults = new InstrumentSerializer.CameraDefaultsValues();
                    // There are three spot entries, one per index. Each Set call below takes id,
                    // radius, bias, duration and power in that order, so entry 1 becomes
                    // SpotSizeID 1, Radius 60, Bias 82, Duration 35, Power 10.
                    Values.DefaultSpotSizes = new InstrumentSerializer.Spot[3];

                    Values.DefaultSpotSizes[0] = new InstrumentSerializer.Spot();
                    Values.DefaultSpotSizes[1] = new InstrumentSerializer.Spot();
                    Values.DefaultSpotSizes[2] = new InstrumentSerializer.Spot();

                    Values.DefaultSpotSizes[0].Set(0, 25, 45, 5, 10);
                    Values.DefaultSpotSizes[1].Set(1, 60, 82, 35, 10);
                    Values.DefaultSpotSizes[2].Set(2, 95, 99, 49, 10);
                    return true;
                }
            }
            FileStream FS = new FileStream(searchfilename, FileMode.Open);
            // Deserialization errors are rethrown, so a malformed file makes ReadXMLFile, and
            // therefore the constructor, fail instead of falling back to defaults.
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(InstrumentSerializer));
                // Child elements missing from the XML keep the nested classes' initializer values,
                // but a missing nested element leaves its field null: a file with no
                // CameraDefaults element gives Values.CameraDefaults == null.
                Values = (InstrumentSerializer)x.Deserialize(FS);
            }
            catch (Exception exep)
            {
                // This is a model for an exception handler.
                throw (exep);
            }
            finally
            {
                if (FS != null)
                    FS.Close();
            }
            // Every path that returns gives true; failures show up only as exceptions.
            return true;
        }

        public bool Write()
        {
            // Any exception while creating the writer or serializing makes Write return false
            // instead of throwing.
            try
            {
                TextWriter writer = new StreamWriter(filename);
                XmlSerializer x = new XmlSerializer(typeof(InstrumentSerializer));
                x.Serialize(writer, Values);
                writer.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        [Serializable]
        public class InstrumentSerializer
        {
            [XmlElement]
            public InstrumentParams InstrumentDefaults;
            [XmlElement]
            public Spot[] DefaultSpotSizes;
            [XmlElement]
            public OverviewSettings OverviewDefaults;
            [XmlElement]
            public IRLocateSettings IRLocateDefaults;
            [XmlElement]
            public CameraDefaultsValues CameraDefaults;
            public class InstrumentParams
            {
                [XmlElement]
                public float AutoBrightness = 150.0f;
            }

            public class Spot
            {
                [XmlElement]
                public int SpotSizeID = 0;
                [XmlElement]
                public int Radius = 25;
                [XmlElement]
                public int Bias = 45;
                [XmlElement]
                public int Duration = 5;
                [XmlElement]
                public int Power = 10;

                public void Set(int id, int radius, int bias, int duration, int power)
                {
                    SpotSizeID = id;
                    Radius = radius;
                    Bias = bias;
                    Duration = duration;
                    Power = power;
                }
            }

            public class OverviewSettings
            {
                [XmlElement]
                public int CameraGain = 300;
                [XmlElement]
                public float BrightnessForObj2X = 0.05f;
                [XmlElement]
                public int DiffuserPosition = 0;
                public void Set(int cameraGain, float brightnessForObj2X, int diffpos)
                {
                    CameraGain = cameraGain;
                    BrightnessForObj2X = brightnessForObj2X;
                    DiffuserPosition = diffpos;
                }
                /// <summary>
                /// This overload leaves DiffuserPosition at its current value.
                /// </summary>
                public void Set(int cameraGain, float brightnessForObj2X)
                {
                    CameraGain = cameraGain;
                    BrightnessForObj2X = brightnessForObj2X;
                }
            }

            public class IRLocateSettings
            {
                [XmlElement]
                public int CameraGain = 300;
                [XmlElement]
                public float BrightnessForObj2X = 0.05f;
                [XmlElement]
                public int IRBias = 45;
                public void Set(int cameraGain, float brightnessForObj2X, int irBias)
                {
                    CameraGain = cameraGain;
                    BrightnessForObj2X = brightnessForObj2X;
                    IRBias = irBias;
                }
            }

            // Ints added for Camera settings
            public class CameraDefaultsValues
            {
                [XmlElement]
                public int Hue = 180;
                [XmlElement]
                public int Saturation = 127;
                [XmlElement]
                public int WhiteBalBlue = 65;
                [XmlElement]
                public int WhiteBalRed = 53;
                [XmlElement]
                public int CameraGain = 300;
            }
        }
    }
}
