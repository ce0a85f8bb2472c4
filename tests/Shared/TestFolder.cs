/*
 * Gives each test a new uniquely named temp folder, makes it the process's current directory and
 * recomputes Configuration.Folders from it, so SetFolders has to follow the directory change.
 * Dispose restores the previous directory and deletes the folder, skipping it on IOException.
 * Because the current directory is shared by the whole process, the assembly attribute turns off
 * parallel test runs.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh working folder for one test, with Configuration.Folders pointed at it.</summary>
    public sealed class TestFolder : IDisposable
    {
        public readonly string Path;
        readonly string _previous;

        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "iaqtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            _previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path;
            Configuration.Folders.SetFolders();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previous;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
