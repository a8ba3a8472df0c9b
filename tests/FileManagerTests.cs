/*
 * Checks fileManager's start-up work, folder and file settings, login logging, generated names,
 * reports and shutdown, each test in its own working folder. Today gives the yyyy-MM-dd stamp that
 * begins the image and video names. Several tests save settings through UserLogoff or Shutdown and
 * then create a second fileManager to show that it reads them back.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
    [Collection("WorkingFolder")]
    public class FileManagerTests
    {
        private static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        [Fact]
        public void StartDeletesOverviewsContinuesTodaysNumbersAndMakesTheKeysFile()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                // Both overview bitmaps are expected to be deleted when the manager is
                // constructed.
                File.WriteAllText("SlideOverview1.bmp", "");
                File.WriteAllText("overview3.bmp", "");
                string images = @"c:\data\images";
                Directory.CreateDirectory(images);
                // Numbering goes on from today's highest number in the image folder. 007 and 012_S
                // count, while the "x"-prefixed name and the non-numeric "_abc" do not, so the
                // next name is 013.
                File.WriteAllText(Path.Combine(images, Today + "_007.tif"), "");
                File.WriteAllText(Path.Combine(images, Today + "_012_S.jpeg"), "");
                File.WriteAllText(Path.Combine(images, "x" + Today + "_020.tif"), "");
                File.WriteAllText(Path.Combine(images, Today + "_abc.tif"), "");

                fileManager fm = new fileManager();
                string name;
                fm.GetNextImageFilename(imageFileExtensions.TIFF, false, out name);

                Assert.False(File.Exists("SlideOverview1.bmp"));
                Assert.False(File.Exists("overview3.bmp"));
                Assert.Equal(images + @"\" + Today + "_013.tif", name);
                // Construction also creates the keys file and the user log folder.
                Assert.True(File.Exists("SoftwareKeys.XML"));
                Assert.True(Directory.Exists(fm.UserLogFolder));
            }
            using (new WorkingFolder(false))
                Assert.ThrowsAny<Exception>(() => new fileManager());
        }

        [Fact]
        public void FileSettingsAreCleanedSavedAtLogoffAndReadBack()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                // The setters trim trailing separators and give subfolders one leading backslash:
                // "c:\study\\" becomes "c:\study", "img" becomes "\img", and "\\vid\\" becomes
                // "\vid".
                fm.StudyFolder = @"c:\study\\";
                fm.ImageSubfolder = "img";
                fm.VideoSubfolder = @"\\vid\\";
                fm.AutodocSubfolder = @"\auto";
                fm.AutomaticFilename = yesnoType.NO;
                Assert.Equal(@"c:\study", fm.StudyFolder);
                Assert.Equal(@"\img", fm.ImageSubfolder);
                Assert.Equal(@"\vid", fm.VideoSubfolder);
                Assert.Equal(@"c:\study\auto", fm.AutodocFilePath);
                // UserLogoff saves these settings, and the next instance reads them back as study
                // folder plus subfolder.
                fm.UserLogoff();

                fileManager next = new fileManager();
                Assert.Equal(@"c:\study\img", next.ImageFilePath);
                Assert.Equal(@"c:\study\vid", next.VideoFilePath);
                Assert.Equal(yesnoType.NO, next.AutomaticFilename);
            }
        }

        [Fact]
        public void FileSettingsGoToTheUsersFolderUnlessAdministrator()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                fm.LoginUser = "bob";
                fm.ReportSubfolder = "bobreports";
                // A user other than administrator saves to the file in the user's subfolder, so a
                // fresh instance still has "\reports" until bob logs in. Administrator settings go
                // to the shared file that every new instance loads.
                fm.UserLogoff();
                Assert.True(File.Exists(fm.GetFilename(BinaryFile.FileSettings, false)));
                Assert.False(File.Exists(fm.GetFilename(BinaryFile.FileSettings, true)));

                fileManager other = new fileManager();
                Assert.Equal(@"\reports", other.ReportSubfolder);
                other.LoginUser = "bob";
                other.UserLogin();
                Assert.Equal(@"\bobreports", other.ReportSubfolder);

                other.LoginUser = "administrator";
                other.ReportSubfolder = "admin";
                other.UserLogoff();
                Assert.Equal(@"\admin", new fileManager().ReportSubfolder);
            }
        }

        [Fact]
        public void LoginAndLogoffAreLogged()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                fm.StudyFolder = "study";
                fm.LoginUser = "alice";
                // A successful login creates the image and autodoc folders under the relative
                // study folder.
                Assert.True(fm.UserLogin());
                Assert.True(Directory.Exists(fm.ImageFilePath));
                Assert.True(Directory.Exists(fm.AutodocFilePath));
                Assert.True(fm.UserLogoff());
                fm.UserLogger.WriteUserLoginFailed("eve");

                // Login and logoff go to both ErrorLog.txt and the UserLog.txt in UserLogFolder.
                // The logoff line includes the session length as hh:mm:ss, here 00:00:00 because
                // it comes straight after login.
                string errors = File.ReadAllText("ErrorLog.txt");
                Assert.Contains(": Login: alice", errors);
                Assert.Contains(": Logoff: alice", errors);
                string userLog = fm.UserLogFolder + @"\UserLog.txt";
                string users = File.ReadAllText(userLog);
                Assert.Contains(" [Login] alice", users);
                Assert.Contains(" [Logoff] alice (time: 00:00:00)", users);
                Assert.EndsWith(" [Login failed] eve", users);

                // A second logoff with no login open writes nothing.
                fm.UserLogger.WriteUserLogoff();
                Assert.Equal(users, File.ReadAllText(userLog));
            }
        }

        [Fact]
        public void NextImageAndVideoNamesSkipNamesThatExist()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                string stem = fm.ImageFilePath + @"\" + Today + "_";
                string name;

                // One counter covers both extensions and the suffix: 001, then 002_S.jpeg, then
                // 004, because 003.tif already exists on disk. Videos keep their own count and
                // start at 001.avi.
                Assert.True(fm.GetNextImageFilename(imageFileExtensions.TIFF, false, out name));
                Assert.Equal(stem + "001.tif", name);
                fm.GetNextImageFilename(imageFileExtensions.JPEG, true, out name);
                Assert.Equal(stem + "002_S.jpeg", name);
                File.WriteAllText(stem + "003.tif", "");
                fm.GetNextImageFilename(imageFileExtensions.TIFF, false, out name);
                Assert.Equal(stem + "004.tif", name);

                Assert.True(fm.GetNextVideoFilename(out name));
                Assert.Equal(fm.VideoFilePath + @"\" + Today + "_001.avi", name);
            }
        }

        [Fact]
        public void CapReportListsTheCapSlidesGroupsAndTotalArea()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                string file = fm.GetCapReportFilename();
                Assert.StartsWith(fm.ReportFilePath + @"\CapReport-" + DateTime.Now.ToString("yyMMdd-"), file);
                Assert.EndsWith(".html", file);

                ContainerReportInfo info = new ContainerReportInfo { LoadMap = "A1 B2", CapPosition = "3", ContainerName = "Cap 7", ContainerType = "HS", ContainerNotes = "kidney" };
                info.CaptureOnSlides.Add(new SlideDetails { SlideName = "S1", SlideType = "Glass", SlideNotes = "left" });
                info.CaptureOnSlides.Add(new SlideDetails { SlideName = "S2", SlideType = "PEN", SlideNotes = "right" });
                info.CaptureGroups.Add(new CaptureGroupDetails { CaptureGroupName = "A", NumberOfItems = 3, CapturedArea = 1.5f });
                info.CaptureGroups.Add(new CaptureGroupDetails { CaptureGroupName = "B", NumberOfItems = 2, CapturedArea = 2.25f });
                Assert.True(fm.WriteCapReport(file, info));

                string html = File.ReadAllText(file);
                Assert.StartsWith("<html>", html);
                // Each group area is printed with four decimals, and the total is the sum, 1.5 +
                // 2.25 = 3.7500.
                foreach (string part in new[] { ">A1 B2<", "Load/unload Cap Position: 3", "Cap Name: Cap 7", "Cap Type: HS", "Cap Notes: kidney",
                    "Slide Name: S1", "Slide Type: PEN", "Slide Notes: right", "[A], 3 items, area: 1.5000", "[B], 2 items, area: 2.2500",
                    "Total Captured Area (micron**2): 3.7500" })
                    Assert.Contains(part, html);
                // An empty filename gives false.
                Assert.False(fm.WriteCapReport("", info));
            }
        }

        [Fact]
        public void ReportsAreSerialisedIntoTheReportsFolder()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                lampSerializer lamp = new lampSerializer();
                lamp.TopDiffuser = 42;

                // Write and WriteArray save into ReportFilePath. The second, untouched
                // lampSerializer reads back with its default TopDiffuser of 100.
                Assert.True(fm.Write(lamp, typeof(lampSerializer), "lamp.xml"));
                Assert.True(fm.WriteArray(new[] { lamp, new lampSerializer() }, typeof(lampSerializer[]), "lamps.xml"));
                using (FileStream stream = File.OpenRead(fm.ReportFilePath + @"\lamp.xml"))
                    Assert.Equal(42, ((lampSerializer)new XmlSerializer(typeof(lampSerializer)).Deserialize(stream)).TopDiffuser);
                using (FileStream stream = File.OpenRead(fm.ReportFilePath + @"\lamps.xml"))
                    Assert.Equal(100, ((lampSerializer[])new XmlSerializer(typeof(lampSerializer[])).Deserialize(stream))[1].TopDiffuser);

                // A null object, a null type or an empty name is refused, and so are a
                // SlideDetails object and an empty array with an unmatched type. None of these
                // leaves a.xml behind.
                Assert.False(fm.Write(null, typeof(lampSerializer), "a.xml"));
                Assert.False(fm.Write(lamp, null, "a.xml"));
                Assert.False(fm.Write(lamp, typeof(lampSerializer), ""));
                Assert.False(fm.Write(new SlideDetails(), typeof(SlideDetails), "a.xml"));
                Assert.False(fm.WriteArray(null, typeof(lampSerializer[]), "a.xml"));
                Assert.False(fm.WriteArray(new object[0], typeof(SlideDetails), "a.xml"));
                Assert.False(File.Exists(fm.ReportFilePath + @"\a.xml"));
            }
        }

        [Fact]
        public void SettingsFileNamesAndFolders()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                // applicationFolder is the working folder with a trailing separator.
                string app = folder.Path + Path.DirectorySeparatorChar;
                Assert.Equal(app, fm.applicationFolder);
                Assert.Equal(app + "DrawingItems.bin", fm.GetFilename(BinaryFile.DrawingItems, false));

                fm.LoginUser = "carol";
                // Once a user is set, per-user files go into that user's subfolder unless the
                // second argument is true. StageConfig and EnhLaserThrehold stay in the
                // application folder, and ContainerConfig gives "".
                Assert.Equal(app + @"carol\CutNCapture.bin", fm.GetFilename(BinaryFile.CutAndCapture, false));
                Assert.Equal(app + "CutNCapture.bin", fm.GetFilename(BinaryFile.CutAndCapture, true));
                Assert.Equal(app + @"carol\InstrumentSettings.XML", fm.GetXMLFilename(XMLFile.InstrumentSettings, false));
                Assert.Equal(app + "StageConfig.XML", fm.GetXMLFilename(XMLFile.StageConfig, false));
                Assert.Equal(app + "EnhLaserThrehold.XML", fm.GetXMLFilename(XMLFile.EnhLaserThrehold, false));
                Assert.Equal("", fm.GetXMLFilename(XMLFile.ContainerConfig, false));

                fm.StudyFolder = "other";
                fm.CheckFolders();
                Assert.True(Directory.Exists(fm.ReportFilePath));
                fm.UserLogFolder = "logs";
                fm.CheckUserLogFolder();
                Assert.True(Directory.Exists("logs"));

                // SetApplicationFolder moves the current directory back to the application folder
                // from wherever it was.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                fm.SetApplicationFolder();
                Assert.Equal(folder.Path, Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar));
            }
        }

        [Fact]
        public void ShutdownBacksUpTheXmlFilesAndSavesTheFileSettings()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                fm.StudyFolder = "study";
                fm.Shutdown();

                // Shutdown copies these XML files unchanged into XMLBackup and writes
                // FileSettings.bin, which the next instance reads the study folder from.
                foreach (string name in new[] { "messageStrings.xml", "StageConfig.XML", "SoftwareKeys.XML" })
                    Assert.Equal(File.ReadAllText(folder.File(name)), File.ReadAllText(Path.Combine(folder.File("XMLBackup"), name)));
                Assert.True(File.Exists(folder.File("FileSettings.bin")));
                Assert.Equal("study", new fileManager().StudyFolder);
            }
        }
    }
}
