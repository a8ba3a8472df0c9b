/*
 * Declares enumerations shared across the FileManager namespace: kinds of XML and binary settings
 * file, slide insert types, focus parameters, condenser and fluorescence settings, and numeric
 * message codes. None has behavior. Where values are not written out, C# numbers members from 0 in
 * declaration order, so those enums change meaning if members are reordered.
 */
using System.IO;
using System.Xml.Serialization;
using CommonTypesParms;

namespace FileManager
{
    /// <summary>
    /// Twenty-four members numbered 0 to 23 in declaration order, from AddSoftwareKeys at 0 to
    /// EnhLaserThrehold at 23. Inserting or moving a member renumbers every member after it, so any
    /// value stored or compared as an int would then name a different file.
    /// </summary>
    public enum XMLFile
    {
        AddSoftwareKeys,
        CameraLoad,
        CapDimension,
        CapRobotConfig,
        ContainerConfig,
        FocusConfig,
        HardwareLoad,
        HardwareOperations,
        HardwareSettings,
        InstrumentSettings,
        MessageStrings,
        NikonTiConfig,
        NikonMotorConfig,
        ScopeLampConfig,
        SerialComm,
        SoftwareKeys,
        SoftwareLoad,
        SoftwareParameters,
        StageConfig,
        StageGeometries,
        StageInsertConfig,
        TurretConfig,
        LaserSettings,
        EnhLaserThrehold
    } // XMLFile

    /// <summary>
    /// Values are written out, so they stay fixed if members are reordered. They run 0 to 3 without
    /// gaps and can serve as zero-based indexes.
    /// </summary>
    public enum InsertType
    {
        StandardSlidesX3 = 0,
        WideSlidesX2     = 1,
        PetriDish        = 2,
        OldInsert100x    = 3
    }//InsertType

    /// <summary>
    /// Explicit values 0 to 7 with no gaps, so a count of eight covers every member.
    /// </summary>
    public enum BinaryFile
    {
        FileSettings     = 0,
        ObserveSettings  = 1,
        Containers       = 2,
        ImageSettings    = 3,
        DrawingItems     = 4,
        CaptureGroupAttr = 5,
        CutAndCapture    = 6,
        EnhCutAndCapture = 7
    } // BinaryFile

    /// <summary>
    /// Two explicit values, 0 and 1.
    /// </summary>
    public enum TiFocus
    {
        Speed = 0,
        Tolerance = 1
    }//TiFocus

    /// <summary>
    /// Only Ph1 through DICN1 fall in 0 to 3. Unknown and A are negative, so code that indexes by
    /// this value must exclude them first. default(CondenserType) is Ph1, not Unknown, because Ph1
    /// is 0.
    /// </summary>
    public enum CondenserType
    {
        Unknown = -2,
        A = -1,
        Ph1 = 0,
        Ph2 = 1,
        PhL = 2,
        DICN1 = 3
    }//CondenserType

    /// <summary>
    /// BrightField is -1 and the others run 0 to 6, so default(FluorescenceType) is Red, not
    /// BrightField.
    /// </summary>
    public enum FluorescenceType
    {
        BrightField = -1,
        Red = 0,
        Green = 1,
        Blue = 2,
        UV = 3,
        TriplePass = 4,
        DIC = 5,
        UserDefined = 6
    }//FluorescenceType

    /// <summary>
    /// Each message category has its own block of thousands: 1 to 6, then blocks starting at 1001,
    /// 2001, 3001, 4001, 5001, 6001, 8001 and 9001, with no members in the 7000s. Values are
    /// explicit, so adding a member never shifts existing codes, but a new value must not collide
    /// with one already in its block.
    /// </summary>
    public enum msgID
    {
        /// <summary>
        /// As the member with value 0, MSG_Undefined is what an uninitialized msgID field or
        /// default(msgID) holds.
        /// </summary>
        MSG_Undefined = 0,
        APP_Err2ndInst = 1,
        APP_ErrShutdown_1 = 2,
        APP_ErrCommMaxTO = 3,
        APP_ErrCommCCU = 4,
        APP_ErrCommHardware = 5,
        APP_ErrCommMaxOffline = 6,
        //General Messages
        GEN_Password = 1001,
        GEN_LoadOptions = 1002,
        GEN_UserAbort = 1003,
        GEN_ExcMessage_2 = 1004,
        GEN_ShutdownStart = 1005,
        GEN_ShutdownDone = 1006,
        GEN_MaxCircleDiam_1 = 1007,
        GEN_1008 = 1008,
        //File Messages
        FIL_ErrCreateFile_1 = 2001,
        FIL_ErrLoadFile_1 = 2002,

        FIL_ErrLoadStage = 2003,
        FIL_ErrLoadIR = 2004,
        FIL_ErrLoadFocus = 2005,
        FIL_ErrLoadCRobot = 2006,
        FIL_CriticalGet = 2007,
        FIL_ErrCriticalNoGet = 2008,
        FIL_CriticalSav = 2009,
        FIL_ErrCriticalNoSav = 2010,
        FIL_ErrReadXML_2 = 2011,
        FIL_ErrWriteXML_2 = 2012,
        FIL_ErrReadFile_1 = 2013,
        FIL_UGNotFound_1 = 2014,
        FIL_ImageTooBig_1 = 2015,
        //Video Messages
        VID_ErrStart = 3001,
        VID_ErrControl_1 = 3002,
        VID_NotValid = 3003,
        VID_TiledImg_1 = 3004,
        VID_TiledImg_2 = 3005,
        VID_FrameSlide = 3006,
        VID_FrameSlide_1 = 3007,
        VID_AviCaptureOn_1 = 3008,
        VID_TiledCaptureOn_1 = 3009,
        //Hardware Messages
        HW_ErrInst_1 = 4001,
        HW_Homing = 4002,
        HW_StageMoved = 4003,
        HW_StageHomed = 4004,
        HW_StageMoveAbort = 4005,
        HW_ErrStage_1 = 4006,
        HW_ErrStagePos_1 = 4007,
        HW_ErrUV = 4008,
        HW_Change100X = 4009,
        HW_ErrFocusRange_1 = 4010,
        HW_ErrChangeLens_2 = 4011,
        HW_ErrStageMove = 4012,
        HW_ErrUVpower = 4013,
        HW_ErrIRpower = 4014,
        HW_ErrFLStatus = 4015,
        HW_ErrStageMove_3 = 4016,
        HW_ErrHardware = 4017,
        HW_ErrTrackball = 4018,
        HW_ErrStageBump = 4019,
        HW_ErrCRLimit = 4020,
        HW_ErrFullstop = 4021,
        HW_TowerTiltNoLaser = 4022,
        HW_TowerTilt = 4023,
        HW_CWIntlk = 4024,
        HW_HwSwBypass = 4025,
        HW_ErrInstFirmware = 4026,
        HW_ErrStageBumpB = 4027,
        HW_ErrCRLimitB = 4028,
        HW_ErrFullstopB = 4029,
        HW_UVCutting = 4030,
        HW_UVCutDone = 4031,
        HW_IRCapDone = 4032,
        HW_ErrStageBusy = 4033,
        HW_CommPortTO = 4034,
        HW_WrongState_2 = 4035,
        HW_UnknownCmd_1 = 4036,
        HW_StageMoveTO = 4037,
        HW_ErrInstBusy_1 = 4038,
        HW_LastError = 4039,
        HW_ErrStepInit = 4040,
        HW_ErrInstExe_3 = 4041,
        HW_ErrNoInst_1 = 4042,
        HW_TurretTO = 4043,
        HW_FLState_1 = 4044,
        HW_FLNotOn = 4045,
        HW_FLShOpen = 4046,
        HW_ErrInstNull_2 = 4047,
        HW_ErrInstTO_2 = 4048,
        HW_ErrInstSend_2 = 4049,
        HW_Lens15Mult = 4050,
        HW_LensNoRead = 4051,
        HW_LensNoRead_1 = 4052,
        HW_LensSel100X = 4053,
        HW_UnknownLoc_1 = 4054,
        HW_CommPortOffline = 4055,

        HW_TrackingAF = 4056,
        HW_RemoveCaps = 4057,
        HW_FlDeviceOFF= 4058,
        //API Messages
        API_SelSlide = 5001,
        API_CapOnSlideA = 5002,
        API_ErrGetCapSlide = 5003,
        API_ErrGetCap = 5004,
        API_NoCapToOffload = 5005,
        API_CapOnSlideA_1 = 5006,
        API_CapOnSlideB_1 = 5007,
        API_SelActSlide = 5008,
        API_CapOnSlideB = 5009,
        API_CapExist = 5010,
        API_OffloadPosA = 5011,
        API_OffloadPosB = 5012,
        API_ObjNotAllow = 5013,
        API_PickCapWtNot = 5014,
        API_NoCapAtPos = 5015,
        API_NoCapWeight = 5016,
        API_NoCapToPlace = 5017,
        API_PlaceCancel = 5018,
        API_NoCutPoints = 5019,
        API_NoCapture = 5020,
        API_NoCapOnSlide = 5021,
        API_NoActCap = 5022,
        API_NoActSlide = 5023,
        API_NoCapOnActSlide = 5024,
        API_ErrIRLOcate = 5025,
        API_SystemInit = 5026,
        API_OffloadCapOnExit = 5027,
        API_Capturing_1 = 5028,
        API_PickCapWtMsg = 5029,
        API_MosaicMsg = 5030,
        API_TooManyFrames_1 = 5031,
        API_TileOutOfMemory = 5032,
        //Container and CapGroup messages
        CON_ErrNotFound = 6001,
        CG_WrongItem = 6002,
        CG_WrongIndex = 6003,
        CON_ErrGetConInfo = 6004,
        CG_ItemStatusChg_3 = 6005,
        DP_TypeUnknown = 6006,
        CON_ErrNotFound_1 = 6007,
        CAP_CleanSlate = 6008,
        CAP_NotExist = 6009,
        CAP_FailChangeType = 6010,
        CAP_CapOnSlide_1 = 6011,

        //Calibration Messages
        CAL_BRObjRef = 8001,
        CAL_BRObjNext = 8002,
        CAL_BR15XStart = 8003,
        CAL_BR15XNext = 8004,
        CAL_BRDiffBot = 8005,
        CAL_BRDiffNext = 8006,
        CAL_ParXYRef = 8007,
        CAL_ParXYNext = 8008,
        CAL_ParXYRepeat = 8009,
        CAL_ParZRef = 8010,
        CAL_ParZNext = 8011,
        CAL_P2MRef = 8012,
        CAL_P2MNext = 8013,
        CAL_P2MRepeat = 8014,
        CAL_SOStart = 8015,
        CAL_SOCalc = 8016,

        CAL_8017 = 8017,
        CAL_8018 = 8018,
        CAL_8019 = 8019,

        //Log Book Messages
        LOG_CamLoadXml = 9001,
        LOG_VidLoaded = 9002,
        LOG_MainFormInit = 9003,
        LOG_MainFormLoad = 9004,
        LOG_KillCmdThr = 9005,
        LOG_CapturePtExc_2 = 9006,
        LOG_IRSpotErr_2 = 9007,
        LOG_IRSpotFound_3 = 9008,
        LOG_GetInst_1 = 9101,
        LOG_HMgrInitStart = 9102,
        LOG_HMgrInitDone = 9103,
        LOG_KillCurOp = 9104,
        LOG_CurOpKilled = 9105,
        LOG_HaltInst_1 = 9106,
        LOG_KillPrThr = 9107,
        LOG_PrThrKilled = 9108,
        LOG_ErrInitPort_2 = 9109,
        LOG_HBeatStart = 9110,
        LOG_HBeatRestart = 9111,
        LOG_HBeatStop = 9112,
        LOG_ErrMissHbeat_1 = 9113,
        LOG_ErrHBeatFullstop = 9114,
        LOG_SavHwSetting = 9115,
        LOG_ResHwSetting = 9116,
        LOG_HomeLensStart = 9117,
        LOG_HomeLensDone = 9118,
        LOG_ChangeLensStart = 9119,
        LOG_TRMoveKillCmd = 9120,
        LOG_CRCfgStart = 9501,
        LOG_CRCfgDone = 9502,
        LOG_CRHomeStart = 9503,
        LOG_CRHomeDone = 9504,

        LOG_FCStopImme = 9505,
        LOG_FCInitStart = 9506,
        LOG_FCInitDone = 9507,
        LOG_FCShutdown = 9508,
        LOG_FCCurObj_1 = 9509,
        LOG_FCCfgStart = 9510,
        LOG_FCCfgDone = 9511,
        LOG_FCParmStart = 9512,
        LOG_FCParmDone = 9513,
        LOG_FCHomeStart = 9514,
        LOG_FCHomeDone = 9515,
        LOG_STStopImme = 9516,
        LOG_STInitStart = 9517,
        LOG_STInitDone = 9518,
        LOG_STWriteXml = 9519,
        LOG_STShutdown = 9520,
        LOG_STCfgStart = 9521,
        LOG_STCfgDone = 9522,

        LOG_STCutting_1 = 9523,

        LOG_STCutDone = 9524,
        LOG_STOffLaser = 9525,

        LOG_STParmStart = 9526,
        LOG_STParmDone = 9527,
        LOG_STSteps_2 = 9528,
        LOG_STHomeStart = 9529,
        LOG_STHomeDone = 9530,
        LOG_STPInitStart = 9531,
        LOG_STPInitDone = 9532,
        LOG_TBQryFail = 9533,
        LOG_TBQryObj_2 = 9534,

        LOG_TBObjEvent_1 = 9535,
        LOG_TRStopImme = 9536,
        LOG_FLInitStart = 9537,
        LOG_FLInitDone = 9538,
        LOG_FLInitExc_1 = 9539,
        LOG_ErrFLStatus_1 = 9540,
        LOG_ErrSendCmd_2 = 9541,
        LOG_STTurret0_2 = 9542,
        LOG_ErrGetObjData_1 = 9543,

        LOG_FCMoveLo_1 = 9544,
        LOG_FCMoveHi_1 = 9545,
        LOG_NoReply_1 = 9546,
        LOG_STPAtLimit_2 = 9547,
        LOG_STPAtLimitFatal_2 = 9548,

        LOG_CPSimAns = 9901,
        LOG_CPSimSend_1 = 9902,
        LOG_CPSimSend_2 = 9903,
        LOG_ErrCPTalk0_1 = 9904,
        LOG_CPTalk0SndRec_2 = 9905,
        LOG_ErrCPSndFast_1 = 9906,
        LOG_ErrCPSndFast_2 = 9907,

        LOG_ErrCPSndFast_3 = 9908,
        LOG_ErrCPSendRec_3 = 9909
    }//msgID
}//FileManager
