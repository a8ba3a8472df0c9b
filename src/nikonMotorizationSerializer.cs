using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class NikonMotorizationSerializer
    {
        //Main FluorescenceBlock and Condenser objects
        [XmlElement]
        public FluorescenceBlock FluorescenceTurret;
        [XmlElement]
        public CondenserBlock CondenserTurret;
        /// <summary>
        /// Turret sizes used by ResetSettings: 5 condenser positions and 6 fluorescence positions.
        /// </summary>
        public int NikonCondTurretPos = 5;
        public int NikonFluoTurretPos = 6;

        //Reset all the settings back to blank. Creates a new object if 
        //it doesn't already exist.
        public bool ResetSettings()
        {
            // The turret blocks can be null after deserializing a file that lacks them.
            if (FluorescenceTurret == null)
            {
                FluorescenceTurret = new FluorescenceBlock();
            }
            if (CondenserTurret == null)
            {
                CondenserTurret = new CondenserBlock();
            }

            //Make the right amount of turret items for the condenser and fluo turrets
            //and move on if already done
            if ((FluorescenceTurret.FilterCubes == null) || (FluorescenceTurret.FilterCubes.Length != NikonFluoTurretPos))
            {
                FluorescenceTurret.FilterCubes = new TurretItem[NikonFluoTurretPos];
            }
            for (int i = 0; i < FluorescenceTurret.FilterCubes.Length; i++)
            {
                if (FluorescenceTurret.FilterCubes[i] == null)
                {
                    FluorescenceTurret.FilterCubes[i] = new TurretItem();
                }
                // Positions are 1-based, so index 0 is turret position 1, whatever the loaded file
                // held.
                FluorescenceTurret.FilterCubes[i].TurretPosition = i + 1;
            }
            //Now the same for condensers
            if ((CondenserTurret.Condensers == null) || (CondenserTurret.Condensers.Length != NikonCondTurretPos))
            {
                CondenserTurret.Condensers = new TurretItem[NikonCondTurretPos];
            }
            for (int i = 0; i < CondenserTurret.Condensers.Length; i++)
            {
                if (CondenserTurret.Condensers[i] == null)
                {
                    CondenserTurret.Condensers[i] = new TurretItem();
                }
                CondenserTurret.Condensers[i].TurretPosition = i + 1;
            }
            return true;
        }

        //Save the cube position listings for fluorescence and condensers using an integer array
        public bool SaveFluoPositions(int[] pos)
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if (i < FluorescenceTurret.FilterCubes.Length)
                {   //Just in case an array comes in with more or less
                    FluorescenceTurret.FilterCubes[i].Type = pos[i];
                }
            }
            return true;
        }
        /// <summary>
        /// Same rules as SaveFluoPositions, for the condenser turret.
        /// </summary>
        public bool SaveCondPositions(int[] pos)
        {
            for (int i = 0; i < pos.Length; i++)
            {
                if (i < CondenserTurret.Condensers.Length)
                {   //Just in case an array comes in with more or less
                    CondenserTurret.Condensers[i].Type = pos[i];
                }
            }
            return true;
        }
        //Save the cube database ID listings for fluorescence and condensers using an integer array
        public bool SaveFluoDbIDs(int[] IDs)
        {
            for (int i = 0; i < IDs.Length; i++)
            {
                if (i < FluorescenceTurret.FilterCubes.Length)
                {   //Just in case an array comes in with more or less
                    FluorescenceTurret.FilterCubes[i].DatabaseID = IDs[i];
                }
            }
            return true;
        }
        public bool SaveCondDbIDs(int[] IDs)
        {
            for (int i = 0; i < IDs.Length; i++)
            {
                if (i < CondenserTurret.Condensers.Length)
                {   //Just in case an array comes in with more or less
                    CondenserTurret.Condensers[i].DatabaseID = IDs[i];
                }
            }
            return true;
        }
    }

    //Custom filter element for a turret position
    public class FluorescenceBlock
    {
        [XmlElement]
        public TurretItem[] FilterCubes;
    }

    public class CondenserBlock
    {
        [XmlElement]
        public TurretItem[] Condensers;
        public int PhaseContrast = 1; //obsolete, used to default vis cond num
        public int DIC = 1; //obsolete, used to default polarized cond num
    }

    public class TurretItem
    {
        [XmlElement]
        public int TurretPosition = 1;
        /// <summary>
        /// Type -1 is the value for an item with no type assigned.
        /// </summary>
        [XmlElement]
        public int Type = -1;
        [XmlElement]
        public int DatabaseID = 0;
    }
}
