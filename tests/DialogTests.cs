/*
 * Checks the fileManager calls that can open Windows Forms dialogs or message boxes, without a
 * person at the screen. CloseFormsSoon starts a timer that closes every open form, so a modal
 * dialog returns as if it had been cancelled. The xUnit collection attribute keeps these tests
 * from running in parallel with the other classes that change the working folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
    [Collection("WorkingFolder")]
    public class DialogTests
    {
        // Closes every open form shortly after the dialog or message box that follows opens.
        private static Timer CloseFormsSoon()
        {
            // A Windows Forms timer ticks on the thread's message loop, which the modal dialog
            // keeps pumping, so the tick still fires while the call is blocked.
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                // OpenForms is copied first because closing a form removes it from that collection
                // while the loop is running.
                foreach (Form form in new ArrayList(Application.OpenForms))
                    form.Close();
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void WithoutAutomaticFilenamesACancelledDialogGivesFalse()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                fm.AutomaticFilename = yesnoType.NO;
                string name;
                // Disposing the returned timer at the end of the using block stops any further
                // ticks.
                using (CloseFormsSoon())
                {
                    Assert.False(fm.GetNextImageFilename(imageFileExtensions.TIFF, false, out name));
                    Assert.False(fm.GetNextVideoFilename(out name));
                }
                Assert.Equal("", name);
            }
        }

        [Fact]
        public void DrawingItemsAreAppendedAsCsvRows()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                DrawItemInfo item = new DrawItemInfo();
                item.GroupIndex = 1;
                item.ID = 7;
                item.TotalLaserSpots = 3;
                item.CutArea = 12.4f;
                item.CaptureArea = 99.6f;
                item.ItemType = drawObjType.IRSpot;
                string error;
                using (CloseFormsSoon())
                    Assert.True(fm.WriteDrawingItems("items.csv", new ArrayList { item }, out error));
                Assert.Equal("", error);
                item.Status = "Captured";
                item.GroupIndex = 3;
                item.ItemType = drawObjType.LCMLine;
                using (CloseFormsSoon())
                    Assert.True(fm.WriteDrawingItems("items.csv", new ArrayList { null, item }, out error));
                string header = "Group, ItemNo, Status, Spots, Cut Area, Capture Area, Type\r\n";
                // The file is appended to, so the header repeats on each call. The null entry is
                // skipped. GroupIndex 1 and 3 become letters B and D, an empty Status is written
                // as "New", and the areas are rounded: 12.4 to 12 and 99.6 to 100.
                Assert.Equal(header + "B, 7, New, 3, 12, 100, IR Spot\r\n" + header + "D, 7, Captured, 3, 12, 100, LCM Line\r\n", File.ReadAllText("items.csv"));

                // When the folder does not exist, the call returns false and sets a fixed error
                // text.
                Assert.False(fm.WriteDrawingItems(Path.Combine("missing", "items.csv"), new ArrayList { item }, out error));
                Assert.Equal("Error exporting items...", error);
            }
        }
    }
}
