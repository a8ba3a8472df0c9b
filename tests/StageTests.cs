using System.IO;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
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
                stage.GetLocations(out locs, true);
                Assert.Equal(13, locs.Length);
                Assert.Equal(new[] { 9, 10, 11 }, new[] { (int)locs[0].position, (int)locs[1].position, (int)locs[2].position });
                Assert.Null(locs[3]);
                Assert.Equal(25400f, locs[0].locationX);
                Assert.Equal(1.75f * 25400, locs[1].locationY);
                Assert.Equal(3f * 25400, locs[2].width);
                Assert.Equal(locs[2].locationY, locs[2].currentLocationY);

                Assert.True(stage.SaveStageOffsets(2540, 1270));
                new StageGeometries().GetLocations(out locs, false);
                Assert.Equal(1.1f, locs[0].locationX, 4);
                Assert.Equal(0.55f, locs[0].locationY, 4);
                Assert.Equal(1f, locs[0].height);

                float top, bottom, left, right, radius;
                Assert.False(stage.GetSlideOffsets((materialType)1, out top, out bottom, out left, out right, true));
                Assert.Equal(1270f, top, 2);
                Assert.Equal(2540f, right, 2);
                Assert.True(stage.GetCapTypeRadius((materialType)5, out radius, true));
                Assert.Equal(3000f, radius);
                Assert.Equal("Standard Slides X3", stage.GetStageInsertInfo().Name);
            }
        }
    }
}
