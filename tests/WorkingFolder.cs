using System;
using System.IO;
using Xunit;

namespace FileManager.Tests
{
    // The working folder is one per process: every test that changes it runs in this collection.
    [CollectionDefinition("WorkingFolder", DisableParallelization = true)]
    public class WorkingFolderCollection
    {
    }

    // A fresh temporary working folder holding the shipped XML files, as the instrument program
    // runs in; the old working folder comes back on Dispose.
    public class WorkingFolder : IDisposable
    {
        public readonly string Path;
        private readonly string previous = Directory.GetCurrentDirectory();

        public WorkingFolder(bool withShippedFiles = true)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            if (withShippedFiles)
            {
                foreach (string name in new[] { "messageStrings.xml", "StageGeometries.xml", "CapDimension.xml", "StageInsertConfig.xml", "StageConfig.XML" })
                    System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), System.IO.Path.Combine(Path, name));
            }
            Directory.SetCurrentDirectory(Path);
        }

        public string File(string name)
        {
            return System.IO.Path.Combine(Path, name);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Path, true);
        }
    }
}
