/*
 * Drives one fileManager instance through a session in the current folder, so each call sees the
 * state the earlier ones left. LoginUser has to be set before UserLogin, and the same out string
 * is reused for both generated names. The report is built as a ContainerReportInfo whose two
 * untyped lists hold SlideDetails and CaptureGroupDetails, and its filename comes from the manager
 * before WriteCapReport uses it. StageGeometries works on its own, apart from the manager, and
 * Shutdown comes last.
 */
using System;
using CommonTypesParms;
using FileManager;

namespace Example
{
    // Starts a file manager in this folder, logs a user in, names the next image and video files,
    // checks the licence, writes a cap interaction report, lists the stage's containers and shuts
    // down.
    class Program
    {
        static void Main()
        {
            fileManager fm = new fileManager();
            Console.WriteLine("Started a file manager in " + fm.applicationFolder);

            fm.LoginUser = "demo";
            // UserLogin reads LoginUser, so the name must already be set; the tests show it loads
            // that user's saved folder settings.
            fm.UserLogin();
            Console.WriteLine("Logged in: " + fm.LoginUser);

            string name;
            // The false argument leaves off the "_S" suffix, so the name looks like the date, an
            // underscore and a three-digit number, ending ".tif", in ImageFilePath.
            fm.GetNextImageFilename(imageFileExtensions.TIFF, false, out name);
            Console.WriteLine("Next image file: " + name);
            fm.GetNextVideoFilename(out name);
            Console.WriteLine("Next video file: " + name);

            KeyResult result;
            // ALLFeatures validates without any key, while AutoScan is refused with NoValidKey
            // unless a valid key is stored.
            foreach (FeatureID feature in new[] { FeatureID.ALLFeatures, FeatureID.AutoScan })
            {
                bool valid = fm.ValidateLicense(feature, out result);
                Console.WriteLine("Licence for " + feature + ": " + valid + " (" + result + ")");
            }

            ContainerReportInfo report = new ContainerReportInfo();
            report.LoadMap = "Cap 1 on slide 1";
            report.CapPosition = "1";
            report.ContainerName = "Cap 1";
            report.ContainerType = "HS cap";
            report.ContainerNotes = "demo";
            foreach (string slide in new[] { "Slide 1", "Slide 2" })
            {
                SlideDetails details = new SlideDetails();
                details.SlideName = slide;
                details.SlideType = "Glass";
                report.CaptureOnSlides.Add(details);
            }
            // The report sums these areas and prints the total with four decimals: 1250.5 + 1250.5
            // gives 2501.0000.
            foreach (string group in new[] { "A", "B" })
            {
                CaptureGroupDetails details = new CaptureGroupDetails();
                details.CaptureGroupName = group;
                details.NumberOfItems = 2;
                details.CapturedArea = 1250.5f;
                report.CaptureGroups.Add(details);
            }
            string reportFile = fm.GetCapReportFilename();
            fm.WriteCapReport(reportFile, report);
            Console.WriteLine("Wrote the cap interaction report " + reportFile);

            StageGeometries stage = new StageGeometries();
            containerLocation[] locations;
            stage.GetLocations(out locations, true);
            // The filled array can hold null entries, which the check below skips.
            foreach (containerLocation location in locations)
            {
                if (location != null)
                    Console.WriteLine("{0} at position {1}: x {2} um, y {3} um", location.name, (int)location.position, location.locationX, location.locationY);
            }

            // Shutdown copies the XML files into the backup folder and saves FileSettings.bin.
            fm.Shutdown();
            Console.WriteLine("Shut down: the XML files are backed up in " + fm.backupFolder);
        }
    }
}
