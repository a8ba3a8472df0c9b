/*
 * Holds turret and per-objective settings in a form XmlSerializer can read and write, and converts
 * them to and from the flat arrays the rest of the program passes around. turretSerializer owns
 * seven ObjectiveData objects, one per objective, and each ObjectiveData owns four stage and two
 * focus MoveProfile objects. The Get methods fan out from turretSerializer to ObjectiveData to
 * MoveProfile, each writing its values into caller-allocated arrays at the row for its objective,
 * 0 for 2X through 6 for 100X. The Set methods follow the same path in reverse, return false when
 * required values are zero, and stop further updates at the first failure.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using CommonTypesParms;

namespace FileManager
{
    #region SERIALIZATION

    /// <summary>
    /// Every method here dereferences all seven ObjData fields, so each must be non-null before any
    /// call, either from the XML or set in code, or a NullReferenceException is thrown.
    /// </summary>
    [Serializable]
    public class turretSerializer
    {
        /// <summary>
        /// These seven fields map to array row 0 (2X) through row 6 (100X) in every Get and Set
        /// method below. That row order comes from the literal indices passed, not from the
        /// objectiveID enum.
        /// </summary>
        [XmlElement] public ObjectiveData ObjData2X;
        [XmlElement] public ObjectiveData ObjData4X;
        [XmlElement] public ObjectiveData ObjData10X;
        [XmlElement] public ObjectiveData ObjData20X;
        [XmlElement] public ObjectiveData ObjData40X;
        [XmlElement] public ObjectiveData ObjData60X;
        [XmlElement] public ObjectiveData ObjData100X;
        /// <summary>
        /// XmlSerializer builds the object through the parameterless constructor, so these
        /// initializers, and the ones below, stay in effect for any element missing from the XML.
        /// </summary>
        [XmlElement] public float SafePositionZ = 5000;
        [XmlElement] public int ChangeLensTime = 15000;
        [XmlElement] public float Dist2Stage = 60000;

        /// <summary>
        /// Turret position for each objective. The defaults 1 to 7 give each objective its own
        /// position, which GetObjective relies on to tell them apart.
        /// </summary>
        [XmlElement] public int objective2X = 1;
        [XmlElement] public int objective4X = 2;
        [XmlElement] public int objective10X = 3;
        [XmlElement] public int objective20X = 4;
        [XmlElement] public int objective40X = 5;
        [XmlElement] public int objective60X = 6;
        [XmlElement] public int objective100X = 7;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances during
        /// deserialization.
        /// </summary>
        public turretSerializer() {}

        /// <summary>
        /// Looks up the turret position and magnification for one objective. Both outputs are
        /// preset to 1 and 2, so an objectiveID outside the seven cases returns those values, and
        /// the method returns true in every case. Example with defaults: obj10X gives position 3
        /// and ObjData10X.Magnification, widened from int to float.
        /// </summary>
        public bool GetLensPosition(CommonTypesParms.objectiveID objID, out int position, out float mag)
        {
            mag = 2;
            position = 1;
            switch (objID)
            {
                case objectiveID.obj2X:
                    position = objective2X; mag = ObjData2X.Magnification;
                    break;
                case objectiveID.obj4X:
                    position = objective4X; mag = ObjData4X.Magnification;
                    break;
                case objectiveID.obj10X:
                    position = objective10X; mag = ObjData10X.Magnification;
                    break;
                case objectiveID.obj20X:
                    position = objective20X; mag = ObjData20X.Magnification;
                    break;
                case objectiveID.obj40X:
                    position = objective40X; mag = ObjData40X.Magnification;
                    break;
                case objectiveID.obj60X:
                    position = objective60X; mag = ObjData60X.Magnification;
                    break;
                case objectiveID.obj100X:
                    position = objective100X; mag = ObjData100X.Magnification;
                    break;
            }
            return true;
        }//GetLensPosition

        /// <summary>
        /// Reverse of the position fields: returns the row index 0 to 6 for a turret position, not
        /// an objectiveID value. The checks run from 2X upward and the first match wins, so if two
        /// objectives share a position the lower one is reported. A position that matches none
        /// leaves objID at 0, which looks the same as 2X, and the result is true either way.
        /// Example with defaults: position 5 matches objective40X and gives 4.
        /// </summary>
        public bool GetObjective(int position, out int objID)
        {
            objID = 0;

            if (position == objective2X)
                objID = 0;
            else if (position == objective4X)
                objID = 1;
            else if (position == objective10X)
                objID = 2;
            else if (position == objective20X)
                objID = 3;
            else if (position == objective40X)
                objID = 4;
            else if (position == objective60X)
                objID = 5;
            else if (position == objective100X)
                objID = 6;

            return true;
        }//GetObjective

        /// <summary>
        /// Fills the caller's arrays in place for all seven objectives and replaces none of them.
        /// They must already hold at least 7 rows, 8 columns in ParXY and 12 values in the third
        /// dimension of moveProf, with a second dimension that covers the stageMoveType values
        /// used, or an IndexOutOfRangeException is thrown partway through.
        /// </summary>
        public bool GetObjStageInfo(ref int[,,] moveProf, ref float[,] ParXY, ref float[] XYZone)
        {
            ObjData2X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 0);
            ObjData4X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 1);
            ObjData10X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 2);
            ObjData20X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 3);
            ObjData40X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 4);
            ObjData60X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 5);
            ObjData100X.GetStageProfiles(ref moveProf, ref ParXY, ref XYZone, 6);
            return true;
        }//GetObjStageInfo

        /// <summary>
        /// Follows the same pattern as GetObjStageInfo, with focusData needing 9 columns. Focus
        /// profiles go to the defLow and defHi slots, the same slots the default stage profiles
        /// use, so passing the stage moveProf array here would overwrite those stage entries.
        /// </summary>
        public bool GetObjFocusInfo(ref int[,,] moveProf, ref float[,] focusData)
        {
            ObjData2X.GetFocusProfiles(ref moveProf, ref focusData, 0);
            ObjData4X.GetFocusProfiles(ref moveProf, ref focusData, 1);
            ObjData10X.GetFocusProfiles(ref moveProf, ref focusData, 2);
            ObjData20X.GetFocusProfiles(ref moveProf, ref focusData, 3);
            ObjData40X.GetFocusProfiles(ref moveProf, ref focusData, 4);
            ObjData60X.GetFocusProfiles(ref moveProf, ref focusData, 5);
            ObjData100X.GetFocusProfiles(ref moveProf, ref focusData, 6);
            return true;
        }//GetObjFocusInfo

        /// <summary>
        /// Builds one row per objective. Column 1, the turret position, is set here; columns 0 and
        /// 2 (height and magnification) are filled by each ObjectiveData. Example with defaults:
        /// row 2 (10X) ends as height, 3, magnification.
        /// </summary>
        public bool GetObjTurretInfo(ref float[,] turretData)
        {
            turretData[0, 1] = objective2X;
            turretData[1, 1] = objective4X;
            turretData[2, 1] = objective10X;
            turretData[3, 1] = objective20X;
            turretData[4, 1] = objective40X;
            turretData[5, 1] = objective60X;
            turretData[6, 1] = objective100X;
            ObjData2X.GetObjTurretInfo(ref turretData, 0);
            ObjData4X.GetObjTurretInfo(ref turretData, 1);
            ObjData10X.GetObjTurretInfo(ref turretData, 2);
            ObjData20X.GetObjTurretInfo(ref turretData, 3);
            ObjData40X.GetObjTurretInfo(ref turretData, 4);
            ObjData60X.GetObjTurretInfo(ref turretData, 5);
            ObjData100X.GetObjTurretInfo(ref turretData, 6);
            return true;
        }//GetObjTurretInfo

        /// <summary>
        /// Applies the arrays one objective at a time. Because &amp;&amp; short-circuits, once one
        /// objective reports false the remaining objectives are skipped. For example, if 10X fails,
        /// 2X and 4X are updated, 10X is partly updated, and 20X to 100X keep their old values.
        /// </summary>
        public bool SetObjStageInfo(int[,,] moveProf, float[,] ParXY, float[] XYZone)
        {
            bool rc = true;
            rc = ObjData2X.SetStageProfiles(moveProf, ParXY, XYZone, 0);
            rc = rc && ObjData4X.SetStageProfiles(moveProf, ParXY, XYZone, 1);
            rc = rc && ObjData10X.SetStageProfiles(moveProf, ParXY, XYZone, 2);
            rc = rc && ObjData20X.SetStageProfiles(moveProf, ParXY, XYZone, 3);
            rc = rc && ObjData40X.SetStageProfiles(moveProf, ParXY, XYZone, 4);
            rc = rc && ObjData60X.SetStageProfiles(moveProf, ParXY, XYZone, 5);
            rc = rc && ObjData100X.SetStageProfiles(moveProf, ParXY, XYZone, 6);
            return rc;
        }//SetObjStageInfo

        /// <summary>
        /// Uses the same order and short-circuit as SetObjStageInfo, so a failing objective leaves
        /// every later objective unchanged.
        /// </summary>
        public bool SetObjFocusInfo(int[,,] moveProf, float[,] focusData)
        {
            bool rc = true;
            rc = ObjData2X.SetFocusProfiles(moveProf, focusData, 0);
            rc = rc && ObjData4X.SetFocusProfiles(moveProf, focusData, 1);
            rc = rc && ObjData10X.SetFocusProfiles(moveProf, focusData, 2);
            rc = rc && ObjData20X.SetFocusProfiles(moveProf, focusData, 3);
            rc = rc && ObjData40X.SetFocusProfiles(moveProf, focusData, 4);
            rc = rc && ObjData60X.SetFocusProfiles(moveProf, focusData, 5);
            rc = rc && ObjData100X.SetFocusProfiles(moveProf, focusData, 6);
            return rc;
        }//SetObjFocusInfo

        /// <summary>
        /// A null array leaves everything unchanged and returns true. The float entries are
        /// truncated to int, so 3.9 becomes position 3.
        /// </summary>
        public bool SetObjTurretInfo(float[,] turretData)
        {
            bool rc = true;
            if (turretData != null)
            {
                // All seven positions are stored before any ObjectiveData is validated, so they
                // change even when the method then returns false.
                objective2X = (int)turretData[0, 1];
                objective4X = (int)turretData[1, 1];
                objective10X = (int)turretData[2, 1];
                objective20X = (int)turretData[3, 1];
                objective40X = (int)turretData[4, 1];
                objective60X = (int)turretData[5, 1];
                objective100X = (int)turretData[6, 1];
                // The first objective with a zero height or magnification stops the chain, and
                // later objectives keep their old height and magnification.
                rc = ObjData2X.SetObjTurretInfo(turretData, 0);
                rc = rc && ObjData4X.SetObjTurretInfo(turretData, 1);
                rc = rc && ObjData10X.SetObjTurretInfo(turretData, 2);
                rc = rc && ObjData20X.SetObjTurretInfo(turretData, 3);
                rc = rc && ObjData40X.SetObjTurretInfo(turretData, 4);
                rc = rc && ObjData60X.SetObjTurretInfo(turretData, 5);
                rc = rc && ObjData100X.SetObjTurretInfo(turretData, 6);
            }
            return rc;
        }//SetObjTurretInfo
    }//turretSerializer

    /// <summary>
    /// Settings for one objective. All six MoveProfile fields must be non-null before the profile
    /// Get or Set methods run, because each is dereferenced without a check.
    /// </summary>
    public class ObjectiveData
    {
        [XmlElement] public float SafeDeltaZ = 0;
        [XmlElement] public float ObjectiveHeight = 0;
        [XmlElement] public float WorkingDistance = 7400;
        [XmlElement] public int Magnification = 1;
        [XmlElement] public float Zmin = 0;
        [XmlElement] public float Zmax = 0;
        [XmlElement] public float ParX = 0;
        [XmlElement] public float ParY = 0;
        [XmlElement] public float ParZ = 0;
        [XmlElement] public float ParXm = 0;
        [XmlElement] public float ParYm = 0;
        [XmlElement] public float ParZm = 0;
        [XmlElement] public float ParXuv = 0;
        [XmlElement] public float ParYuv = 0;
        [XmlElement] public float ParXuvm = 0;
        [XmlElement] public float ParYuvm = 0;
        [XmlElement] public float ParZlaser = 0;
        [XmlElement] public float SafeXYZone = 0;
        [XmlElement] public float DepthOfField = 1;

        /// <summary>
        /// Stage profiles go to these stageMoveType slots in moveProf: StageDefault to defLow,
        /// StageGrabby to fastHi, StageCutting to cutLo, StageFastMove to defHi.
        /// </summary>
        [XmlElement]
        public MoveProfile StageDefault;
        [XmlElement]
        public MoveProfile StageGrabby;
        [XmlElement]
        public MoveProfile StageCutting;
        [XmlElement]
        public MoveProfile StageFastMove;

        /// <summary>
        /// Focus profiles use only defLow (FocusDefault) and defHi (FocusFastMove).
        /// </summary>
        [XmlElement]
        public MoveProfile FocusDefault;
        [XmlElement]
        public MoveProfile FocusFastMove;

        /// <summary>
        /// Writes columns 0 and 2 of row iobj. Column 1, the turret position, is left to
        /// turretSerializer.GetObjTurretInfo.
        /// </summary>
        public bool GetObjTurretInfo(ref float[,] turretData, int iobj)
        {
            turretData[iobj, 0] = ObjectiveHeight;
            turretData[iobj, 2] = Magnification;
            return true;
        }//GetObjTurretInfo

        /// <summary>
        /// ParXY column layout per row: 0 ParX, 1 ParY, 2 ParXm, 3 ParYm, 4 ParXuv, 5 ParYuv, 6
        /// ParXuvm, 7 ParYuvm. SetStageProfiles reads back the same layout.
        /// </summary>
        public bool GetStageProfiles(ref int[,,] moveProf, ref float[,] ParXY, ref float[] XYZone, int iobj)
        {
            XYZone[iobj] = SafeXYZone;
            ParXY[iobj, 0] = this.ParX;
            ParXY[iobj, 1] = this.ParY;
            ParXY[iobj, 2] = this.ParXm;
            ParXY[iobj, 3] = this.ParYm;
            ParXY[iobj, 4] = this.ParXuv;
            ParXY[iobj, 5] = this.ParYuv;
            ParXY[iobj, 6] = this.ParXuvm;
            ParXY[iobj, 7] = this.ParYuvm;
            StageDefault.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.defLow);
            StageGrabby.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.fastHi);
            StageCutting.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.cutLo);
            StageFastMove.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.defHi);
            return true;
        }//GetStageProfiles

        /// <summary>
        /// focusData column layout per row: 0 height, 1 working distance, 2 Zmin, 3 Zmax, 4
        /// SafeDeltaZ, 5 ParZ, 6 ParZm, 7 ParZlaser, 8 DepthOfField. Column 4 is written out of
        /// sequence, but each column is independent, so the order has no effect.
        /// </summary>
        public bool GetFocusProfiles(ref int[,,] moveProf, ref float[,] focusData, int iobj)
        {
            focusData[iobj, 0] = ObjectiveHeight;
            focusData[iobj, 1] = WorkingDistance;
            focusData[iobj, 2] = Zmin;
            focusData[iobj, 3] = Zmax;
            focusData[iobj, 5] = ParZ;
            focusData[iobj, 6] = ParZm;
            focusData[iobj, 7] = ParZlaser;
            focusData[iobj, 4] = SafeDeltaZ;
            focusData[iobj, 8] = DepthOfField;
            FocusDefault.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.defLow);
            FocusFastMove.GetProfileData(ref moveProf, iobj, CommonTypesParms.stageMoveType.defHi);

            return true;
        }//GetFocusProfiles

        /// <summary>
        /// Both values are stored before the check, so a rejected zero stays in the object after
        /// false is returned. Magnification is truncated from float, so 0.5 becomes 0 and is
        /// rejected.
        /// </summary>
        public bool SetObjTurretInfo(float[,] turretData, int iobj)
        {
            // SetFocusProfiles also sets ObjectiveHeight, from focusData column 0, so whichever of
            // the two runs last decides the stored value.
            ObjectiveHeight = turretData[iobj, 0];
            Magnification = (int)turretData[iobj, 2];
            if (ObjectiveHeight == 0 || Magnification == 0)
                return false;
            return true;
        }//SetObjTurretInfo

        /// <summary>
        /// Each array may be null on its own, which skips that group of values. Only the move
        /// profiles are validated; ParXY and XYZone values are stored as given, so with moveProf
        /// null the result is always true.
        /// </summary>
        public bool SetStageProfiles(int[,,] moveProf, float[,] ParXY, float[] XYZone, int iobj)
        {
            bool rc = true;
            if (XYZone != null)
            {
                SafeXYZone = XYZone[iobj];
            }
            if (ParXY != null)
            {
                ParX = ParXY[iobj, 0];
                ParY = ParXY[iobj, 1];
                ParXm = ParXY[iobj, 2];
                ParYm = ParXY[iobj, 3];
                ParXuv = ParXY[iobj, 4];
                ParYuv = ParXY[iobj, 5];
                ParXuvm = ParXY[iobj, 6];
                ParYuvm = ParXY[iobj, 7];
            }
            if (moveProf != null)
            {
                // The && chain stops at the first profile with a zero required value and leaves
                // later profiles unchanged.
                rc = StageDefault.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.defLow);
                rc = rc && StageGrabby.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.fastHi);
                rc = rc && StageCutting.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.cutLo);
                rc = rc && StageFastMove.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.defHi);
            }
            return rc;
        }//SetStageProfiles

        /// <summary>
        /// A null focusData or null moveProf skips that group. A DepthOfField of 0 makes rc false,
        /// and the &amp;&amp; then skips both focus move profiles, even though the focusData
        /// values, including the zero, are already stored.
        /// </summary>
        public bool SetFocusProfiles(int[,,] moveProf, float[,] focusData, int iobj)
        {
            bool rc = true;
            if (focusData != null)
            {
                ObjectiveHeight = focusData[iobj, 0];
                WorkingDistance = focusData[iobj, 1];
                Zmin = focusData[iobj, 2];
                Zmax = focusData[iobj, 3];
                ParZ = focusData[iobj, 5];
                ParZm = focusData[iobj, 6];
                ParZlaser = focusData[iobj, 7];
                SafeDeltaZ = focusData[iobj, 4];
                DepthOfField = focusData[iobj, 8];
                if (DepthOfField == 0)
                    rc = false;
            }
            if (moveProf != null)
            {
                rc = rc && FocusDefault.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.defLow);
                rc = rc && FocusFastMove.SetProfileData(moveProf, iobj, CommonTypesParms.stageMoveType.defHi);
            }

            return rc;
        }//SetFocusProfiles
    }//ObjectiveData

    /// <summary>
    /// One motor move profile of twelve int values. GetProfileData and SetProfileData use the index
    /// order 0 PhaseCurrent, 1 RunCurrent, 2 AccelCurrent, 3 HoldCurrent, 4 StepResolution, 5
    /// VelocityMax, 6 VelocityMin, 7 AccelMax, 8 RampDivisor, 9 PulseDivisor, 10 ZeroOffset, 11
    /// RefConfigure, which differs from the declaration order here.
    /// </summary>
    public class MoveProfile
    {
        /// <summary>
        /// These initializers are the values kept for any element missing from the XML.
        /// </summary>
        [XmlElement] public int StepResolution = 4;
        [XmlElement] public int VelocityMax = 300;
        [XmlElement] public int VelocityMin = 1;
        [XmlElement] public int AccelMax = 300;
        [XmlElement] public int PhaseCurrent = 221;
        [XmlElement] public int RunCurrent = 4;
        [XmlElement] public int AccelCurrent = 4;
        [XmlElement] public int HoldCurrent = 1;
        [XmlElement] public int RampDivisor = 6;
        [XmlElement] public int PulseDivisor = 2;
        [XmlElement] public int ZeroOffset = 0;
        [XmlElement] public int RefConfigure = 0;

        /// <summary>
        /// The stageMoveType value is cast to int and used directly as the second index, so its
        /// numeric value must lie within the array's second dimension.
        /// </summary>
        public bool GetProfileData(ref int[,,] moveProf, int iobj, CommonTypesParms.stageMoveType type)
        {
            int itype = (int)type;

            moveProf[iobj, itype, 0] = this.PhaseCurrent;
            moveProf[iobj, itype, 1] = this.RunCurrent;
            moveProf[iobj, itype, 2] = this.AccelCurrent;
            moveProf[iobj, itype, 3] = this.HoldCurrent;
            moveProf[iobj, itype, 4] = this.StepResolution;
            moveProf[iobj, itype, 5] = this.VelocityMax;
            moveProf[iobj, itype, 6] = this.VelocityMin;
            moveProf[iobj, itype, 7] = this.AccelMax;
            moveProf[iobj, itype, 8] = this.RampDivisor;
            moveProf[iobj, itype, 9] = this.PulseDivisor;
            moveProf[iobj, itype, 10] = this.ZeroOffset;
            moveProf[iobj, itype, 11] = this.RefConfigure;
            return true;
        }//GetProfileData

        /// <summary>
        /// Copies all twelve values before validating, so a rejected profile still holds the new
        /// values.
        /// </summary>
        public bool SetProfileData(int[,,] moveProf, int iobj, CommonTypesParms.stageMoveType type)
        {
            int itype = (int)type;

            this.PhaseCurrent = moveProf[iobj, itype, 0];
            this.RunCurrent = moveProf[iobj, itype, 1];
            this.AccelCurrent = moveProf[iobj, itype, 2];
            this.HoldCurrent = moveProf[iobj, itype, 3];
            this.StepResolution = moveProf[iobj, itype, 4];
            this.VelocityMax = moveProf[iobj, itype, 5];
            this.VelocityMin = moveProf[iobj, itype, 6];
            this.AccelMax = moveProf[iobj, itype, 7];
            this.RampDivisor = moveProf[iobj, itype, 8];
            this.PulseDivisor = moveProf[iobj, itype, 9];
            this.ZeroOffset = moveProf[iobj, itype, 10];
            this.RefConfigure = moveProf[iobj, itype, 11];

            // Ten values must be nonzero, while ZeroOffset and RefConfigure may be 0. Only zero is
            // rejected, so negative values pass.
            if (this.PhaseCurrent == 0 || this.RunCurrent == 0 || this.AccelCurrent == 0 ||
                this.HoldCurrent == 0 || this.StepResolution == 0 || this.VelocityMax == 0 ||
                this.VelocityMin == 0 || this.AccelMax == 0 || this.RampDivisor == 0 || this.PulseDivisor == 0)
            {
                return false;
            }

            return true;
        }//SetProfileData
    }//MoveProfile

    #endregion
}//FileManager
