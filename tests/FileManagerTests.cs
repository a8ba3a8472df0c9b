using System;
using System.IO;
using CommonTypesParms;
using Xunit;

namespace FileManager.Tests
{
    [Collection("WorkingFolder")]
    public class FileManagerTests
    {
        [Fact]
        public void ShutdownBacksUpTheXmlFilesAndSavesTheFileSettings()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                fileManager fm = new fileManager();
                fm.StudyFolder = "study";
                fm.Shutdown();

                foreach (string name in new[] { "messageStrings.xml", "StageConfig.XML", "SoftwareKeys.XML" })
                    Assert.Equal(File.ReadAllText(folder.File(name)), File.ReadAllText(Path.Combine(folder.File("XMLBackup"), name)));
                Assert.True(File.Exists(folder.File("FileSettings.bin")));
                Assert.Equal("study", new fileManager().StudyFolder);
            }
        }
    }
}
