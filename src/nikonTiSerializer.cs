using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class NikonTiSerializer
    {
        //Main Objective data for each installed objective
        [XmlElement]
        public TiObjectiveData ObjData2X;
        [XmlElement]
        public TiObjectiveData ObjData4X;
        [XmlElement]
        public TiObjectiveData ObjData10X;
        [XmlElement]
        public TiObjectiveData ObjData20X;
        [XmlElement]
        public TiObjectiveData ObjData40X;
        [XmlElement]
        public TiObjectiveData ObjData60X;
        [XmlElement]
        public TiObjectiveData ObjData100X;

        //Positioning and Timing parameters
        [XmlElement]
        public float SafePositionZ = 5000.0f;
        [XmlElement]
        public float FocusMoveTimeout = 1000.0f;
        [XmlElement]
        public int MinimumZ = 10;
        [XmlElement]
        public int MaximumZ = 400000;

        //Offset for the transfer using a gantry rotation
        [XmlElement]
        public float DrasazoOffset = 10000.0f;

        //Copies all profile data from microscope section into array supplied
        //Array index order specified in constants.h (int _focusZ = 0, _focusFastMoveZ = 1, _stageX and _stageY = 2)
        //Then array index order specified in constants.h (_default = 0, _grabby = 1, _cutting = 2, _fastMove = 3)
        //Then the data index order within each profile is the speed (0) and tolerance (1). There's a bit
        //of a hack for backup Z positions around focus data, but those are supplied at run-time
        public bool GetFocusInfo(ref int[,,] FocusProf)
        {
            // The objective index follows magnification order, 2X = 0 up to 100X = 6.
            ObjData2X.GetFocusProfiles(ref FocusProf, 0);
            ObjData4X.GetFocusProfiles(ref FocusProf, 1);
            ObjData10X.GetFocusProfiles(ref FocusProf, 2);
            ObjData20X.GetFocusProfiles(ref FocusProf, 3);
            ObjData40X.GetFocusProfiles(ref FocusProf, 4);
            ObjData60X.GetFocusProfiles(ref FocusProf, 5);
            ObjData100X.GetFocusProfiles(ref FocusProf, 6);
            return true;
        }

        //Read and set profile values based on whether the data is protected or not.
        public bool SetFocusInfo(int[,,] FocusProf)
        {   //Feed each profile the array for just one objective
            // The && chain stops at the first objective that reports a zero value, so later
            // objectives keep their old profiles.
            bool successful = true;
            successful = ObjData2X.SetFocusProfiles(FocusProf, 0);
            successful = successful && ObjData4X.SetFocusProfiles(FocusProf, 1);
            successful = successful && ObjData10X.SetFocusProfiles(FocusProf, 2);
            successful = successful && ObjData20X.SetFocusProfiles(FocusProf, 3);
            successful = successful && ObjData40X.SetFocusProfiles(FocusProf, 4);
            successful = successful && ObjData60X.SetFocusProfiles(FocusProf, 5);
            successful = successful && ObjData100X.SetFocusProfiles(FocusProf, 6);
            return successful;
        }
    }

    public class TiObjectiveData
    {
        //Standard TI moves - stage and focus
        [XmlElement]
        public TiMoveProfile StageDefault;
        [XmlElement]
        public TiMoveProfile StageGrabby;
        [XmlElement]
        public TiMoveProfile StageCutting;
        [XmlElement]
        public TiMoveProfile StageFastMove;
        [XmlElement]
        public TiMoveProfile FocusDefault;
        [XmlElement]
        public TiMoveProfile FocusFastMove;

        //This reads a specific int buffer from the external float buffer that is being 
        //passed around to various other aspects of the system...
        public bool GetFocusProfiles(ref int[,,] FocusProf, int iobj)
        {   //Default move type from array space is zero, fastmove move type from array space is 1
            // The enum value is used directly as the second array index, so DefaultMove and
            // FastMove must stay 0 and 1 for these writes to land in the right slots.
            FocusDefault.GetProfileData(ref FocusProf, iobj, CommonTypesParms.stageMoveType.DefaultMove);
            FocusFastMove.GetProfileData(ref FocusProf, iobj, CommonTypesParms.stageMoveType.FastMove);
            return true;
        }

        //This takes that same array and stores it into all the internal variables so that
        //the instrument and all it's session experiences the save data...
        public bool SetFocusProfiles(int[,,] FocusProf, int iobj)
        {   //if the profiles weren't deserialized, this'll be null
            // A null array leaves the profiles unchanged and counts as success.
            bool successful = true;
            if (FocusProf != null)
            {   //The internal data returns false if a bad value (0) shows up.  Return true
                // only if all the data in the arrays was used and the XML had no bad (0) vals
                //Default move type to array space zero, fastmove move type to array space 1
                successful = successful && FocusDefault.SetProfileData(FocusProf, iobj,
                CommonTypesParms.stageMoveType.DefaultMove);
                successful = successful && FocusFastMove.SetProfileData(FocusProf, iobj,
                CommonTypesParms.stageMoveType.FastMove);
            }

            return successful;
        }
    }

    public class TiMoveProfile
    {
        //Speed and tolerance is set initially to defaults...
        [XmlElement]
        public int Speed = 300;
        [XmlElement]
        public int Tolerance = 1;
               
        //These two are the two biggest pieces of the code.  One is for the internal
        //serializer and one is for the external communication profile
        //The internal communication profile is split based on objective, type
        //of move, and which axis you want to move on.
        public bool GetProfileData(ref int[,,] FocusProf, int iobj, CommonTypesParms.stageMoveType type)
        {   //This is the hack to convert between the stageMoveType enum (0 - default, 1 - fastmove)
            //to the profile array index defined in constants.h.
            int k = (int)type; // forget the cast.. hardconvert it
            // Index 0 of the last dimension holds speed and index 1 holds tolerance.
            FocusProf[iobj, k, 0] = Speed;
            FocusProf[iobj, k, 1] = Tolerance;

            return true;
        }

        public bool SetProfileData(int[,,] FocusProf, int iobj, CommonTypesParms.stageMoveType type)
        {   //This is the hack to convert between the stageMoveType enum (0 - default, 1 - fastmove)
            //to the profile array index defined in constants.h.
            int k = (int)type; // forget the cast.. hardconvert it
            // Zero values are stored before the check, so a failed set still overwrites Speed and
            // Tolerance.
            Speed = FocusProf[iobj, k, 0];
            Tolerance = FocusProf[iobj, k, 1];

            // The non-short-circuit & evaluates both sides; the result is false if either value is
            // zero.
            return ((Speed != 0) & (Tolerance != 0));
        }
    }
}
