using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class savedSerializer
    {   
        //These values are the last known good values of these settings when the entire system is closed.
        //When you need to start up again, just throw these values at the computer and things shoudl be ready once again.
        [XmlElement] public float LastFocusPosition = 1200.0f;  //Position of Z pipette holder in position for full manipulation
        [XmlElement] public float LastOffloadPosition = 0.0f; //Position of Z pipette in offload position to avoid gantries
        [XmlElement] public float LastIllumination = 50.0f; //last setting of the light dial before system closes
        [XmlElement] public float LastBrightness = 102.0f; //last setting of the brightness slider bar (min for objective)

        //Copies all saved settings from microscope section into array supplied
        //Array index order specified in constants.h
        public bool GetSavedSettings(ref float[] savedSettings)
        {
            // The caller must supply at least 4 elements.
            savedSettings[0] = LastFocusPosition;
            savedSettings[1] = LastOffloadPosition;
            // Zero or negative stored values are replaced by fallbacks, for example a
            // LastIllumination of 0 is returned as 75.
            savedSettings[2] = (LastIllumination <= 0) ? 75.0f : LastIllumination; //to handle zero-ing out of this value
            savedSettings[3] = (LastBrightness <= 0) ? 50.0f : LastBrightness;
            return true;
        }

        //Takes the last saved values of these various settings and installs them into 
        //the appropriate places in the program for initialization (mostly the microscope section)
        public bool SetSavedSettings(float[] savedSettings)
        {
            // Only positive values are kept, so a 0 in the array leaves the stored value
            // unchanged; LastOffloadPosition can never be set back to 0 this way.
            if (savedSettings != null)
            {   //these array elements are in a specific order (defined in constants.h)
                if (savedSettings[0] > 0) LastFocusPosition = savedSettings[0];
                if (savedSettings[1] > 0) LastOffloadPosition = savedSettings[1];
                if (savedSettings[2] > 0) LastIllumination = savedSettings[2];
                if (savedSettings[3] > 0) LastBrightness = savedSettings[3];
            }
            return true;
        }

    }
}
