/*
 * Tests of stage geometry. StageGeometries is built in a fresh working folder from the shipped
 * StageGeometries.xml, StageInsertConfig.xml and StageConfig.XML; stage offsets saved in microns
 * are read back by the next StageGeometries. The insert catalogue and per-insert configuration
 * serializers are read from inline XML. Lengths in the files are inches, and GetLocations and
 * GetSlideOffsets given true return microns at 25400 per inch, so an offset of 2540 moves a
 * location by 0.1. The file tests rewrite copies in the temporary folder, which is deleted
 * afterwards.
 */
using System.IO;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
    /// <summary>
    /// Kept out of parallel runs because WorkingFolder changes the working folder for the whole
    /// process.
    /// </summary>
    [Collection("WorkingFolder")]
    public class StageTests
    {
        [Fact]
        public void ShippedFilesGiveThreeHoldersAndSavedOffsetsAreReadBack()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                new fileManager();
                StageGeometries stage = new StageGeometries();
                containerLocation[] locs;
                // With true, locations are in microns. The array has 13 slots: the shipped file
                // fills the first three, for positions 9, 10 and 11, and the rest stay null.
                stage.GetLocations(out locs, true);
                Assert.Equal(13, locs.Length);
                Assert.Equal(new[] { 9, 10, 11 }, new[] { (int)locs[0].position, (int)locs[1].position, (int)locs[2].position });
                Assert.Null(locs[3]);
                // 1 inch gives 25400, and 1.75 inches and a 3 inch width scale the same way. The
                // current Y starts equal to the location Y.
                Assert.Equal(25400f, locs[0].locationX);
                Assert.Equal(1.75f * 25400, locs[1].locationY);
                Assert.Equal(3f * 25400, locs[2].width);
                Assert.Equal(locs[2].locationY, locs[2].currentLocationY);

                // Offsets in microns are kept for the next StageGeometries. 2540 is 0.1 inch,
                // moving the unscaled X from 1 to 1.1; 1270 moves Y from 0.5 to 0.55. The height
                // is unchanged.
                Assert.True(stage.SaveStageOffsets(2540, 1270));
                new StageGeometries().GetLocations(out locs, false);
                Assert.Equal(1.1f, locs[0].locationX, 4);
                Assert.Equal(0.55f, locs[0].locationY, 4);
                Assert.Equal(1f, locs[0].height);

                float top, bottom, left, right, radius;
                // The call returns false for material 1, yet top and right come back as the saved
                // Y and X offsets, 1270 and 2540.
                Assert.False(stage.GetSlideOffsets((materialType)1, out top, out bottom, out left, out right, true));
                Assert.Equal(1270f, top, 2);
                Assert.Equal(2540f, right, 2);
                Assert.True(stage.GetCapTypeRadius((materialType)5, out radius, true));
                Assert.Equal(3000f, radius);
                Assert.Equal("Standard Slides X3", stage.GetStageInsertInfo().Name);

                // An insert config without the current insert: the slides of StageGeometries.xml,
                // and the offsets saved for it are read back on the next start.
                File.WriteAllText("StageInsertConfig.xml", File.ReadAllText("StageInsertConfig.xml").Replace(
                    "<CurrentInsertType>0</CurrentInsertType>", "<CurrentInsertType>1</CurrentInsertType>"));
                // Built again so that the rewritten config file is the one read.
                stage = new StageGeometries();
                Assert.True(stage.SaveStageOffsets(2540, 0));
                new StageGeometries().GetLocations(out locs, false);
                Assert.Equal(1.1f, locs[0].locationX, 4);
            }
        }

        [Fact]
        public void StageConfigOffsetsApplyWithoutAnInsertConfigButNotToPositions13And14()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                // With no insert config, offsets come from StageConfig.XML: 2540 and -2540 are
                // +0.1 and -0.1 inch, giving 1.1 and 0.4. An extra geometry for position 13 is
                // added to the shipped file.
                File.Delete("StageInsertConfig.xml");
                File.WriteAllText("StageConfig.XML", "<stageSerializer><StageOffsetX>2540</StageOffsetX><StageOffsetY>-2540</StageOffsetY></stageSerializer>");
                string geometries = File.ReadAllText("StageGeometries.xml").Replace("<slideOffsets>",
                    "<geometry><Position>13</Position><Type>1</Type><XPosition>2</XPosition><YPosition>2</YPosition></geometry><slideOffsets>");
                File.WriteAllText("StageGeometries.xml", geometries);

                StageGeometries stage = new StageGeometries();
                containerLocation[] locs;
                stage.GetLocations(out locs, false);
                Assert.Equal(1.1f, locs[0].locationX, 4);
                Assert.Equal(0.4f, locs[0].locationY, 4);
                // The position 13 entry lands in slot 3 at its raw 2 and 2, with no offset added.
                Assert.Equal(2f, locs[3].locationX);
                Assert.Equal(2f, locs[3].currentLocationY);
                // Without StageInsertConfig.xml, saving offsets returns false.
                Assert.False(stage.SaveStageOffsets(1, 1));
            }
        }

        /// <summary>
        /// Two inserts. Standard (type 0) has slides at 9, 10 and 11, a type 5 entry at position 4,
        /// and offsets for materials 6 and 2. Petri (type 2) allows type and size changes, lists
        /// alternate type 3 and available sizes, and holds two type 4 containers.
        /// </summary>
        private const string Inserts = "<StageInsertSerializer>" +
            "<StageInsert><InsertDetails><InsertType>0</InsertType><Name>Standard</Name></InsertDetails>" +
            "<geometry><Position>9</Position><Type>1</Type><Width>3</Width><Height>1</Height></geometry>" +
            "<geometry><Position>4</Position><Type>5</Type></geometry>" +
            "<geometry><Position>10</Position><Type>2</Type><Width>3</Width><Height>1.2</Height></geometry>" +
            "<geometry><Position>11</Position><Type>1</Type><Width>2</Width><Height>1.5</Height></geometry>" +
            "<slideOffsets><MaterialType>6</MaterialType><SlideWidthOffsetTop>0.5</SlideWidthOffsetTop></slideOffsets>" +
            "<slideOffsets><MaterialType>2</MaterialType><SlideWidthOffsetTop>0.25</SlideWidthOffsetTop><SlideWidthOffsetRight>1</SlideWidthOffsetRight></slideOffsets></StageInsert>" +
            "<StageInsert><InsertDetails><InsertType>2</InsertType><Name>Petri</Name><ChangeType>1</ChangeType><ChangeSize>1</ChangeSize><AlternateType1>3</AlternateType1></InsertDetails>" +
            "<heights><Value>1</Value><Offset>0.1</Offset></heights><widths><Value>2</Value></widths><widths><Value>3</Value></widths>" +
            "<geometry><Position>9</Position><Type>4</Type></geometry><geometry><Position>10</Position><Type>4</Type></geometry></StageInsert>" +
            "</StageInsertSerializer>";

        [Fact]
        public void InsertsAndTheirContainers()
        {
            StageInsertSerializer inserts = SettingsTests.Read<StageInsertSerializer>(Inserts);
            string[] names;
            string name;
            // Names follow the file order, and type 7 has no name.
            Assert.Equal(2, inserts.GetStageInsertNames(out names));
            Assert.Equal(new[] { "Standard", "Petri" }, names);
            Assert.Equal(2, inserts.GetStageInsertType("Petri"));
            Assert.True(inserts.GetStageInsertName(2, out name));
            Assert.Equal("Petri", name);
            Assert.False(inserts.GetStageInsertName(7, out name));

            ContainerSerializer standard, petri;
            // Type 5 matches no insert, yet the call returns true with Standard.
            Assert.True(inserts.GetCurrentContainerSerializer(2, out petri));
            Assert.Equal("Petri", petri.InsertDetails.Name);
            Assert.True(inserts.GetCurrentContainerSerializer(5, out standard));
            Assert.Equal("Standard", standard.InsertDetails.Name);

            ContainerConfig[] slides;
            // Only the three slides come back, in file order, without the position 4 entry.
            Assert.Equal(3, inserts.GetSlideGeometry(0, out slides));
            Assert.Equal(new[] { 9, 10, 11 }, new[] { slides[0].Position, slides[1].Position, slides[2].Position });
            Assert.Equal(2, slides[1].Type);

            float[] widths, heights;
            // The default dimensions are the widths and heights of those three slides.
            Assert.True(standard.GetDefaultDimensions(out widths, out heights));
            Assert.Equal(new[] { 3f, 3f, 2f }, widths);
            Assert.Equal(new[] { 1f, 1.2f, 1.5f }, heights);

            StageInsertInfo details;
            // A new ContainerSerializer carries the name Standard Slides X3. A read one hands out
            // its own InsertDetails object, not a copy.
            new ContainerSerializer().GetInsertDetails(out details);
            Assert.Equal("Standard Slides X3", details.Name);
            standard.GetInsertDetails(out details);
            Assert.Same(standard.InsertDetails, details);

            float top, bottom, left, right;
            // With true, inches become microns: 0.25 gives 6350 and 1 gives 25400.
            Assert.True(standard.GetSlideOffsets((materialType)2, out top, out bottom, out left, out right, true));
            Assert.Equal(6350f, top);
            Assert.Equal(25400f, right);
            // Material 9 has no entry, so the call returns false. Top is 0.5, the value of the
            // type 6 entry listed first, unscaled because false was passed.
            Assert.False(standard.GetSlideOffsets((materialType)9, out top, out bottom, out left, out right, false));
            Assert.Equal(0.5f, top);
        }

        [Fact]
        public void OnlyInsertsThatAllowItChangeTypeOrSize()
        {
            StageInsertSerializer inserts = SettingsTests.Read<StageInsertSerializer>(Inserts);
            ContainerSerializer standard = inserts.StageInsert[0], petri = inserts.StageInsert[1];
            // The change asks for type 2 and width 7 at position 9.
            ContainerConfig change = new ContainerConfig { Position = 9, Type = 2, Width = 7, Radius = 1 };

            // Standard allows no changes, so its slide keeps type 1 and width 3, while Petri takes
            // both.
            standard.ModifyGeometry(change);
            Assert.Equal(1, standard.geometry[0].Type);
            Assert.Equal(3f, standard.geometry[0].Width);
            petri.ModifyGeometry(change);
            Assert.Equal(2, petri.geometry[0].Type);
            Assert.Equal(7f, petri.geometry[0].Width);
            change.Position = 4;
            petri.ModifyGeometry(change);
            // With ChangeSize 0, only the type changes: the container at 10 becomes type 2 and
            // keeps width 0, as its XML gives no width.
            petri.InsertDetails.ChangeSize = 0;
            change.Position = 10;
            petri.ModifyGeometry(change);
            Assert.Equal(2, petri.geometry[1].Type);
            Assert.Equal(0f, petri.geometry[1].Width);

            AvailableDimension[] sizes;
            // Standard lists no heights. Petri's widths are refused while ChangeSize is 0 and come
            // back as 2 and 3 once it is 1.
            Assert.False(standard.GetAvailableHeights(out sizes));
            Assert.False(petri.GetAvailableWidths(out sizes));
            petri.InsertDetails.ChangeSize = 1;
            Assert.True(petri.GetAvailableWidths(out sizes));
            Assert.Equal(new[] { 2f, 3f }, new[] { sizes[0].Value, sizes[1].Value });
            Assert.True(petri.GetAvailableHeights(out sizes));
            Assert.Equal(0.1f, sizes[0].Offset);

            int[] types;
            int count;
            // Petri supports its own type 2 and the alternate 3; Standard, with no alternates,
            // returns false.
            Assert.False(standard.GetSupportedLCMTypes(out types, out count));
            Assert.True(petri.GetSupportedLCMTypes(out types, out count));
            Assert.Equal(new[] { 2, 3 }, new[] { types[0], types[1] });
            Assert.Equal(2, count);
        }

        [Fact]
        public void InsertConfigKeepsOffsetsAndSlidesPerInsert()
        {
            // One stored insert, type 0, with offsets 10 and 20 and one slide. The current insert
            // is 1, which has no entry.
            StageInsertConfigSerializer config = SettingsTests.Read<StageInsertConfigSerializer>("<StageInsertConfigSerializer>" +
                "<StageInsert><InsertType>0</InsertType><StageOffsetX>10</StageOffsetX><StageOffsetY>20</StageOffsetY>" +
                "<geometry><Position>9</Position><Type>1</Type></geometry></StageInsert>" +
                "<CurrentInsertType>1</CurrentInsertType></StageInsertConfigSerializer>");
            float x, y;
            Assert.Equal(1, config.GetCurrentInsert());
            // With no entry for insert 1, the offsets read 0.
            config.GetStageOffsets(out x, out y);
            Assert.Equal(0f, x);

            // After switching to insert 3, the offsets and single slide of the insert 0 entry come
            // back.
            config.SetCurrentInsert(3);
            config.GetStageOffsets(out x, out y);
            Assert.Equal(20f, y);
            ContainerConfig[] slides;
            Assert.Equal(1, config.GetSlideGeometry(out slides));

            // Setting offsets and slides for insert 1 adds a second entry. Slides are stored
            // sorted by position and the position 4 entry is dropped, leaving A, B, C.
            config.SetCurrentInsert(1);
            config.SetStageOffsets(5, 6);
            config.SetSlideGeometry(new[] { new ContainerConfig { Position = 11, Name = "C" }, new ContainerConfig { Position = 4 },
                new ContainerConfig { Position = 9, Name = "A" }, new ContainerConfig { Position = 10, Name = "B" } });
            Assert.Equal(2, config.StageInsert.Length);
            config.GetStageOffsets(out x, out y);
            Assert.Equal(new[] { 5f, 6f }, new[] { x, y });
            Assert.Equal(3, config.GetSlideGeometry(out slides));
            Assert.Equal(new[] { "A", "B", "C" }, new[] { slides[0].Name, slides[1].Name, slides[2].Name });
            // Insert 0 keeps its own offsets.
            config.SetCurrentInsert(0);
            config.GetStageOffsets(out x, out y);
            Assert.Equal(10f, x);
        }
    }
}
