/*
 * Unit tests for the settings serializers. Each test builds a serializer from an inline XML string
 * with Read, calls its array-based get and set methods, and often writes it out and reads it again
 * with RoundTrip to see what is actually stored. PerLens expands one format per lens in the Lenses
 * order, so the first index of every per-lens array follows that order: 0 is 2X, 6 is 100X. Only
 * InstrumentSettingsTests touches files, so it alone runs in the WorkingFolder collection, which
 * moves the process working folder to a temporary copy of the shipped XML files.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
    /// <summary>
    /// Kept in the collection with parallel runs turned off, since WorkingFolder changes the
    /// working folder of the whole process.
    /// </summary>
    [Collection("WorkingFolder")]
    public class InstrumentSettingsTests
    {
        [Fact]
        public void ReadsTheGivenFileElseTheWorkingFolderOneElseDefaults()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                // Neither mine.xml nor InstrumentSettings.xml is among the copied files, so these
                // values are the built-in defaults.
                InstrumentSettings settings = new InstrumentSettings("mine.xml");
                Assert.Equal(3, settings.Values.DefaultSpotSizes.Length);
                Assert.Equal(2, settings.Values.DefaultSpotSizes[2].SpotSizeID);
                Assert.Equal(82, settings.Values.DefaultSpotSizes[1].Bias);
                Assert.Equal(180, settings.Values.CameraDefaults.Hue);

                settings.Values.InstrumentDefaults.AutoBrightness = 99;
                // Write stores to the file named in the constructor, so reading mine.xml again
                // gives 99.
                Assert.True(settings.Write());
                Assert.Equal(99f, new InstrumentSettings("mine.xml").Values.InstrumentDefaults.AutoBrightness);

                // Once mine.xml is renamed to InstrumentSettings.xml, a missing other.xml falls
                // back to that working-folder file, so 99 comes back instead of the default.
                File.Move("mine.xml", "InstrumentSettings.xml");
                Assert.Equal(99f, new InstrumentSettings("other.xml").Values.InstrumentDefaults.AutoBrightness);
            }
        }
    }

    public class SettingsTests
    {
        /// <summary>
        /// Elements missing from the XML keep the values the type sets when constructed, which the
        /// default checks below rely on. StageTests calls this too, hence internal.
        /// </summary>
        internal static T Read<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        // Writes the settings back to XML and reads them again.
        private static T RoundTrip<T>(T settings)
        {
            // A value survives this only if a serialized member holds it; anything kept only in
            // memory comes back at its constructed default.
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, settings);
            return Read<T>(writer.ToString());
        }

        /// <summary>
        /// The lens order for the first index of the per-lens arrays below: 1 is 4X, 3 is 20X, 6 is
        /// 100X, as the asserts show.
        /// </summary>
        private static readonly string[] Lenses = { "2X", "4X", "10X", "20X", "40X", "60X", "100X" };

        // One element per lens, from the given text for lens i.
        private static string PerLens(string format)
        {
            StringBuilder xml = new StringBuilder();
            // In the format, {0} becomes the lens name and {1} the 1-based lens number. For i = 2,
            // "<ObjectiveHeight>{1}00</ObjectiveHeight>" becomes 300 inside <ObjData10X>. Any
            // other brace in the format would make AppendFormat throw.
            for (int i = 0; i < Lenses.Length; i++)
                xml.AppendFormat("<ObjData{0}>" + format + "</ObjData{0}>", Lenses[i], i + 1);
            return xml.ToString();
        }

        [Fact]
        public void TurretLensesProfilesAndZeroRefusal()
        {
            // Each lens gets height {1}00, StageGrabby VelocityMax 5{1} and FocusFastMove AccelMax
            // 7{1}, so every value shows which lens it came from. The Replace drops the X so 60X
            // reads as magnification 60, and only 60X is placed at turret position 9.
            turretSerializer turret = Read<turretSerializer>("<turretSerializer>" + PerLens(
                "<ObjectiveHeight>{1}00</ObjectiveHeight><Magnification>{0}</Magnification><ParX>{1}</ParX><SafeXYZone>{1}</SafeXYZone><DepthOfField>{1}</DepthOfField>" +
                "<StageDefault/><StageGrabby><VelocityMax>5{1}</VelocityMax></StageGrabby><StageCutting/><StageFastMove/><FocusDefault/><FocusFastMove><AccelMax>7{1}</AccelMax></FocusFastMove>")
                .Replace("X</Magnification>", "</Magnification>") + "<objective60X>9</objective60X></turretSerializer>");

            int position, id;
            float mag;
            // 60X reports position 9 from the objective60X element and magnification 60 from its
            // ObjData60X element.
            Assert.True(turret.GetLensPosition(objectiveID.obj60X, out position, out mag));
            Assert.Equal(9, position);
            Assert.Equal(60f, mag);
            // GetObjective maps a turret position back to an index in Lenses order: position 9
            // holds 60X, index 5. Position 4, not set in the XML, gives 3.
            turret.GetObjective(9, out id);
            Assert.Equal(5, id);
            turret.GetObjective(4, out id);
            Assert.Equal(3, id);

            // Stage and focus profiles are indexed [lens, stageMoveType, value]; the float arrays
            // hold one row per lens.
            int[,,] stageProf = new int[7, 4, 12], focusProf = new int[7, 4, 12];
            float[,] parXY = new float[7, 8], focus = new float[7, 9], turretData = new float[7, 3];
            float[] zones = new float[7];
            Assert.True(turret.GetObjStageInfo(ref stageProf, ref parXY, ref zones));
            // 4X is lens number 2, so its Grabby VelocityMax is 52: fastHi reads StageGrabby, and
            // value 5 is VelocityMax. The empty StageCutting element gives the default 300 for
            // cutLo.
            Assert.Equal(52, stageProf[1, (int)stageMoveType.fastHi, 5]);
            Assert.Equal(300, stageProf[1, (int)stageMoveType.cutLo, 5]);
            Assert.Equal(221, stageProf[6, (int)stageMoveType.defHi, 0]);
            // parXY column 0 is ParX and zones hold SafeXYZone: 20X is lens 4 and 100X is lens 7.
            Assert.Equal(4f, parXY[3, 0]);
            Assert.Equal(7f, zones[6]);
            Assert.True(turret.GetObjFocusInfo(ref focusProf, ref focus));
            // In the focus profile, defHi reads FocusFastMove (10X is lens 3, so AccelMax is 73),
            // while defLow reads the empty FocusDefault and gives 300.
            Assert.Equal(73, focusProf[2, (int)stageMoveType.defHi, 7]);
            Assert.Equal(300, focusProf[2, (int)stageMoveType.defLow, 7]);
            // Focus column 0 is the objective height (40X is lens 5, so 500) and column 8 is the
            // depth of field.
            Assert.Equal(500f, focus[4, 0]);
            Assert.Equal(5f, focus[4, 8]);
            Assert.True(turret.GetObjTurretInfo(ref turretData));
            // A turret row is height, position and magnification; the position for 10X is 3.
            Assert.Equal(new[] { 300f, 3f, 10f }, new[] { turretData[2, 0], turretData[2, 1], turretData[2, 2] });

            // Setting the 2X position to 8 and round-tripping shows that SetObjTurretInfo writes
            // positions into serialized members.
            turretData[0, 1] = 8;
            Assert.True(turret.SetObjTurretInfo(turretData));
            turret = RoundTrip(turret);
            turret.GetLensPosition(objectiveID.obj2X, out position, out mag);
            Assert.Equal(8, position);

            // Setters write back through the same mapping: fastHi value 5 of 4X lands in
            // StageGrabby.VelocityMax, and parXY column 7 lands in ParYuvm.
            stageProf[1, (int)stageMoveType.fastHi, 5] = 66;
            parXY[0, 7] = 1.5f;
            Assert.True(turret.SetObjStageInfo(stageProf, parXY, zones));
            Assert.Equal(66, turret.ObjData4X.StageGrabby.VelocityMax);
            Assert.Equal(1.5f, turret.ObjData2X.ParYuvm);

            // A single zero in the stage profile makes the setter return false, and the 99 given
            // for 20X defLow is not stored: StageDefault.VelocityMax stays 300.
            stageProf[2, (int)stageMoveType.cutLo, 3] = 0;
            stageProf[3, (int)stageMoveType.defLow, 5] = 99;
            Assert.False(turret.SetObjStageInfo(stageProf, null, null));
            Assert.Equal(300, turret.ObjData20X.StageDefault.VelocityMax);
            // Focus data behaves the same way: a zero depth of field for 4X leaves the 10X height
            // at 300 despite the 123.
            focus[1, 8] = 0;
            focus[2, 0] = 123;
            Assert.False(turret.SetObjFocusInfo(focusProf, focus));
            Assert.Equal(300f, turret.ObjData10X.ObjectiveHeight);
            // A zero magnification makes SetObjTurretInfo fail as well.
            turretData[6, 2] = 0;
            Assert.False(turret.SetObjTurretInfo(turretData));
        }

        [Fact]
        public void NikonTiFocusProfilesRefuseZero()
        {
            // Each lens gets default speed {1}0, fast speed {1}00 and fast tolerance {1}. The
            // default profile has no tolerance in the XML.
            NikonTiSerializer ti = Read<NikonTiSerializer>("<NikonTiSerializer>" +
                PerLens("<FocusDefault><Speed>{1}0</Speed></FocusDefault><FocusFastMove><Speed>{1}00</Speed><Tolerance>{1}</Tolerance></FocusFastMove>") +
                "</NikonTiSerializer>");
            // Indexed [lens, profile, item]: profile 0 is FocusDefault and 1 is FocusFastMove;
            // item 0 is Speed and 1 is Tolerance.
            int[,,] prof = new int[7, 2, 2];
            Assert.True(ti.GetFocusInfo(ref prof));
            // 10X is lens 3, giving speeds 30 and 300, fast tolerance 3, and a default tolerance
            // of 1 that the XML leaves out.
            Assert.Equal(new[] { 30, 1, 300, 3 }, new[] { prof[2, 0, 0], prof[2, 0, 1], prof[2, 1, 0], prof[2, 1, 1] });

            prof[0, 1, 1] = 9;
            Assert.True(ti.SetFocusInfo(prof));
            Assert.Equal(9, RoundTrip(ti).ObjData2X.FocusFastMove.Tolerance);
            // A zero tolerance for 4X makes the set fail, and the 77 for 10X is not stored.
            prof[1, 0, 1] = 0;
            prof[2, 0, 0] = 77;
            Assert.False(ti.SetFocusInfo(prof));
            Assert.Equal(30, ti.ObjData10X.FocusDefault.Speed);
            // A null array is accepted and reported as success.
            Assert.True(ti.SetFocusInfo(null));
        }

        [Fact]
        public void NikonMotorisedTurretsResetAndSave()
        {
            // Starts from one filter cube at position 9 with Type 2 and no condenser turret.
            NikonMotorizationSerializer motor = Read<NikonMotorizationSerializer>(
                "<NikonMotorizationSerializer><FluorescenceTurret><FilterCubes><TurretPosition>9</TurretPosition><Type>2</Type></FilterCubes></FluorescenceTurret></NikonMotorizationSerializer>");
            // Reset leaves six filter cubes at positions 1 to 6 and five condensers at 1 to 5, all
            // with Type -1; the Type 2 of the single cube is not kept.
            Assert.True(motor.ResetSettings());
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, System.Array.ConvertAll(motor.FluorescenceTurret.FilterCubes, c => c.TurretPosition));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, System.Array.ConvertAll(motor.CondenserTurret.Condensers, c => c.TurretPosition));
            Assert.Equal(-1, motor.FluorescenceTurret.FilterCubes[0].Type);

            // Array lengths may differ from the turrets: eight values for six cubes, two for five
            // condensers, and six ids for five condensers all return true. Value i goes to entry
            // i, so cube 5 gets Type 5 and cube 1 gets DatabaseID 12. Condenser 2, given no value,
            // keeps -1.
            Assert.True(motor.SaveFluoPositions(new[] { 4, 3, 2, 1, 0, 5, 7, 8 }));
            Assert.True(motor.SaveCondPositions(new[] { 2, 1 }));
            Assert.True(motor.SaveFluoDbIDs(new[] { 11, 12 }));
            Assert.True(motor.SaveCondDbIDs(new[] { 21, 22, 23, 24, 25, 26 }));
            motor = RoundTrip(motor);
            Assert.Equal(5, motor.FluorescenceTurret.FilterCubes[5].Type);
            Assert.Equal(12, motor.FluorescenceTurret.FilterCubes[1].DatabaseID);
            Assert.Equal(-1, motor.CondenserTurret.Condensers[2].Type);
            Assert.Equal(25, motor.CondenserTurret.Condensers[4].DatabaseID);
            // A second reset on full turrets keeps the saved data: condenser 0 still has the Type
            // 2 saved above.
            motor.ResetSettings();
            Assert.Equal(6, motor.FluorescenceTurret.FilterCubes.Length);
            Assert.Equal(2, motor.CondenserTurret.Condensers[0].Type);
        }

        [Fact]
        public void LampBrightnessValuesInBrightnessIdOrder()
        {
            // Only one element is present; the 11-entry array is indexed by brightnessID.
            lampSerializer lamp = Read<lampSerializer>("<lampSerializer><BrightnessObjective15Xm>2.5</BrightnessObjective15Xm></lampSerializer>");
            float[] read = new float[11];
            Assert.True(lamp.GetBrightnessValues(ref read));
            Assert.Equal(2.5f, read[(int)brightnessID.brightnessObj15Xm]);

            float[] values = new float[11];
            for (int i = 0; i < values.Length; i++)
                values[i] = i + 0.5f;
            // Values are i + 0.5, so the 8.5 in BrightnessDiffuserBottom shows it is entry 8, and
            // reading back returns all 11 values unchanged.
            Assert.True(lamp.SetBrightnessValues(values));
            lamp = RoundTrip(lamp);
            Assert.Equal(8.5f, lamp.BrightnessDiffuserBottom);
            lamp.GetBrightnessValues(ref read);
            Assert.Equal(values, read);
        }

        [Fact]
        public void SavedValuesFallBackAndOnlyPositivesAreStored()
        {
            // Array order is last focus position, offload position, illumination and brightness.
            savedSerializer saved = Read<savedSerializer>("<savedSerializer><LastIllumination>0</LastIllumination><LastBrightness>-1</LastBrightness></savedSerializer>");
            float[] values = new float[4];
            Assert.True(saved.GetSavedSettings(ref values));
            // The stored illumination of 0 and brightness of -1 come back as 75 and 50. The
            // offload position of 0 is returned as is, and focus gives its default 1200.
            Assert.Equal(new[] { 1200f, 0f, 75f, 50f }, values);

            // Only positive values are stored: the 0 for focus and the -2 for illumination leave
            // 1200 and the 0 from the XML, while 5 and 80 are kept.
            Assert.True(saved.SetSavedSettings(new[] { 0f, 5f, -2f, 80f }));
            saved = RoundTrip(saved);
            Assert.Equal(new[] { 1200f, 5f, 0f, 80f }, new[] { saved.LastFocusPosition, saved.LastOffloadPosition, saved.LastIllumination, saved.LastBrightness });
        }

        [Fact]
        public void StagePixelsPerMicronAutomaticAndManual()
        {
            // Column 0 holds the objective coefficient and column 1 the one with the m suffix,
            // with rows in Lenses order.
            stageSerializer stage = Read<stageSerializer>("<stageSerializer><CoefficientObjective20X>1.5</CoefficientObjective20X><CoefficientObjective100Xm>2.5</CoefficientObjective100Xm></stageSerializer>");
            float[,] ppm = new float[7, 2];
            Assert.True(stage.GetPixelsPerMicron(ref ppm));
            // 20X reads 1.5 from the XML and 100Xm reads 2.5; 20Xm is absent and reads its default
            // -10.8.
            Assert.Equal(new[] { 1.5f, 2.5f, -10.8f }, new[] { ppm[3, 0], ppm[6, 1], ppm[3, 1] });

            for (int i = 0; i < 7; i++)
                for (int j = 0; j < 2; j++)
                    ppm[i, j] = i * 10 + j;
            // Each entry is i * 10 + j, so 40Xm (4, 1) is stored as 41 and 100X (6, 0) as 60.
            Assert.True(stage.SetPixelsPerMicron(ppm));
            stage = RoundTrip(stage);
            Assert.Equal(new[] { 0f, 41f, 51f, 60f }, new[] { stage.CoefficientObjective2X, stage.CoefficientObjective40Xm, stage.CoefficientObjective60Xm, stage.CoefficientObjective100X });
        }

        [Fact]
        public void TiledAutoScanProgressIsSavedAndResumed()
        {
            // A 3 by 2 grid of unit tiles. TileData is row-major, with index col + row * 3.
            TiledAutoScanSerializer scan = new TiledAutoScanSerializer { TileCols = 3, TileRows = 2, TileWidth = 1, TileHeight = 1 };
            scan.TileData = new AutoScanTileInfo[6];
            for (int row = 0; row < 2; row++)
                for (int col = 0; col < 3; col++)
                {
                    scan.TileData[col + row * 3] = new AutoScanTileInfo();
                    scan.TileData[col + row * 3].SetTileLocations(col, row, col, row, "scan");
                }
            // The cap at (1.5, 1) with radius 1.2 marks only the middle column for auto scan,
            // indices 1 and 4, and ScanTotal counts those two.
            scan.SetCapPosition(1, new PointF(1.5f, 1f), 1.2f);
            Assert.Equal(2, scan.ScanTotal);
            Assert.Equal(new[] { 0, 1, 0, 0, 1, 0 }, System.Array.ConvertAll(scan.TileData, t => t.AutoScan));

            Assert.True(scan.SetTileScanDetails(1, 0, 1, 5, 3, 2.5f, 10f));
            Assert.True(scan.SetTileScanDetails(0, 0, 1, 8, 4, 1f, 10f));
            // Tile (4, 4) lies outside the 3 by 2 grid, so only this call fails.
            Assert.False(scan.SetTileScanDetails(4, 4, 1, 0, 0, 0f, 0f));
            Assert.True(scan.SetTileSelectedRegions(1, 1, 4));
            scan = RoundTrip(scan);

            int from, to, selected;
            // Tile (1, 0) was given 5 and 3 and reads back from 5 to 7, that is 5 + 3 - 1.
            Assert.True(scan.GetTileScanDetails(1, 0, out from, out to, out selected));
            Assert.Equal(new[] { 5, 7, 0 }, new[] { from, to, selected });
            Assert.Equal(new[] { 2, 1 }, new[] { scan.CurrentCol, scan.CurrentRow });
            // Tile (0, 0), which is not marked for auto scan, returns false even though its
            // details were set. Tile (1, 1) returns false while still giving its 4 selected
            // regions.
            Assert.False(scan.GetTileScanDetails(0, 0, out from, out to, out selected));
            Assert.False(scan.GetTileScanDetails(1, 1, out from, out to, out selected));
            Assert.Equal(4, selected);

            ArrayList tiles;
            // Three tiles are listed, including (1, 1) with its 4 regions, and that is the only
            // tile with selected regions.
            Assert.True(scan.GetTilesViewedAndSelected(out tiles));
            Assert.Equal(3, tiles.Count);
            Assert.Contains(new TileInfo(1, 1, true, 4), tiles.ToArray());
            Assert.Equal(1, scan.GetTilesWithSelectedRegions());

            bool toScan;
            int done, scansLeft, tilesLeft;
            // The name is the prefix from SetTileLocations plus the 1-based column and row, so
            // tile (1, 1) becomes c2r2.
            Assert.Equal("scan-c2r2.jpeg", scan.GetTileFilename(1, 1, out toScan, out done, out scansLeft, out tilesLeft));
            Assert.True(toScan);
            Assert.Equal(new[] { 1, 1, 3 }, new[] { done, scansLeft, tilesLeft });
            // A negative column gives an empty name and nothing to scan.
            Assert.Equal("", scan.GetTileFilename(-1, 0, out toScan, out done, out scansLeft, out tilesLeft));
            Assert.False(toScan);
        }

        [Fact]
        public void MessageLookupsFillBothTexts()
        {
            // Id 2001 appears twice, and the first entry has only a log text. The 2002 texts hold
            // backslash-t and backslash-n as two characters each.
            messageSerializer messages = Read<messageSerializer>("<messageSerializer>" +
                "<MessageString><Id>2001</Id><Severity>-1</Severity><LogMessage>no file {0}</LogMessage></MessageString>" +
                "<MessageString><Id>2001</Id><Message>second</Message></MessageString>" +
                "<MessageString><Id>2002</Id><Message>a\\tb\\nc</Message><LogMessage>d\\te</LogMessage></MessageString></messageSerializer>");
            // ReplaceLFs turns those pairs into a tab and a newline in the message text only; the
            // log text keeps them.
            messages.ReplaceLFs();
            string text, log;
            int level;
            // The first 2001 entry is used, and its log text fills the missing message; both carry
            // the [2001] prefix. The second entry's text is not returned.
            Assert.True(messages.GetMessage(msgID.FIL_ErrCreateFile_1, out text, out log, out level));
            Assert.Equal(new[] { "[2001] no file {0}", "[2001] no file {0}" }, new[] { text, log });
            Assert.Equal(-1, level);
            Assert.True(messages.GetMessage(msgID.FIL_ErrLoadFile_1, out text, out log, out level));
            Assert.Equal(new[] { "a\tb\nc", "d\\te" }, new[] { text, log });
            // An id with no entry returns false, and the log text comes back empty.
            Assert.False(messages.GetMessage(msgID.FIL_ErrLoadStage, out text, out log, out level));
            Assert.False(messages.GetLogMessage(msgID.FIL_ErrLoadStage, out log, out level));
            Assert.Equal("", log);
        }

        [Fact]
        public void PlainSettingsKeepDefaultsForMissingElementsAndAreWrittenBack()
        {
            // Each check reads a few elements and round-trips. Given values are kept, and missing
            // ones come back at their defaults, such as 90 and 1270 here.
            caprobotSerializer robot = RoundTrip(Read<caprobotSerializer>("<caprobotSerializer><Speed>5</Speed><ForkLength>1.5</ForkLength></caprobotSerializer>"));
            Assert.Equal(new[] { 5f, 1.5f, 90f, 1270f }, new[] { robot.Speed, robot.ForkLength, robot.DriveCurrent, robot.SpindlePitch });

            commPortSerializer port = RoundTrip(Read<commPortSerializer>("<commPortSerializer><port>COM3</port><simulate>1</simulate></commPortSerializer>"));
            Assert.Equal(new object[] { "COM3", 1, 2400, "" }, new object[] { port.port, port.simulate, port.baudRate, port.checksum });

            Assert.Equal(33f, RoundTrip(Read<ehLaserThresholdSerializer>("<ehLaserThresholdSerializer/>")).uvEmitThreshold);
            Assert.Equal(12.5f, RoundTrip(Read<ehLaserThresholdSerializer>("<ehLaserThresholdSerializer><uvEmitThreshold>12.5</uvEmitThreshold></ehLaserThresholdSerializer>")).uvEmitThreshold);

            focusSerializer focus = RoundTrip(Read<focusSerializer>("<focusSerializer><AFareaWidth>300</AFareaWidth><AFthreshold>2</AFthreshold></focusSerializer>"));
            Assert.Equal(new[] { 300f, 2f, 400f, 5000f }, new[] { focus.AFareaWidth, focus.AFthreshold, focus.AFareaHeight, focus.MicronPerRound });

            laserSerializer laser = RoundTrip(Read<laserSerializer>("<laserSerializer><uvPower>3.5</uvPower></laserSerializer>"));
            Assert.Equal(new[] { 3.5f, 100f, 1000f, 8f }, new[] { laser.uvPower, laser.uvCuttingSpeed, laser.uvPulseFrequency, laser.uvSectionThickness });

            Assert.Equal(4, RoundTrip(Read<SoftwareParameters>("<SoftwareParameters><pixelDistanceMinimumFilter>4</pixelDistanceMinimumFilter></SoftwareParameters>")).pixelDistanceMinimumFilter);

            // Repeated Commandstrings elements form one array. Previous is not in the XML and
            // stays null.
            HardwareOperations operations = RoundTrip(Read<HardwareOperations>("<HardwareOperations><Commands><Commandstrings>A</Commandstrings><Commandstrings>B</Commandstrings>" +
                "<CommandName>home</CommandName><CommandID>3</CommandID></Commands></HardwareOperations>"));
            Assert.Equal(new[] { "A", "B" }, operations.Commands[0].Commandstrings);
            Assert.Equal(new object[] { "home", 3, null }, new object[] { operations.Commands[0].CommandName, operations.Commands[0].CommandID, operations.Commands[0].Previous });
            // With no Commands element, the list stays null after a round trip.
            Assert.Null(RoundTrip(Read<HardwareOperations>("<HardwareOperations/>")).Commands);

            // The second CapGeometry is empty and so carries the defaults.
            CapSerializer caps = RoundTrip(Read<CapSerializer>("<CapSerializer><CapGeometry><MaterialType>2</MaterialType><radius>4</radius></CapGeometry><CapGeometry/></CapSerializer>"));
            float radius;
            // With false, the radius for type 2 comes back as stored, 4.
            Assert.True(caps.GetCapTypeRadius((materialType)2, out radius, false));
            Assert.Equal(4f, radius);
            // Type 5 is found only through the defaulted second entry, since with no entries at
            // all the lookup fails. With true its radius reads 3000.
            Assert.True(caps.GetCapTypeRadius((materialType)5, out radius, true));
            Assert.Equal(3000f, radius);
            Assert.Equal(6.5f, caps.CapGeometry[1].topheight);
            // An unknown type returns false with radius 0.
            Assert.False(caps.GetCapTypeRadius((materialType)7, out radius, true));
            Assert.Equal(0f, radius);
            Assert.False(Read<CapSerializer>("<CapSerializer/>").GetCapTypeRadius((materialType)5, out radius, true));
        }
    }
}
