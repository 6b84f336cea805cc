using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ClientUpdate.Tests
{
    // Utils as MainWindow uses it; MainWindow itself is WPF and does not run under Mono.
    public class UtilsTests
    {
        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cu" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void CopyDirCopiesTreeOverAnotherAndThrowsOnFailure()
        {
            string src = NewDir(), tgt = NewDir();
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "new");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "b");
            File.WriteAllText(Path.Combine(tgt, "a.txt"), "old");
            File.WriteAllText(Path.Combine(tgt, "keep.txt"), "keep");

            Utils.CopyDir(src, tgt);

            Assert.Equal("new", File.ReadAllText(Path.Combine(tgt, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(tgt, "sub", "b.txt")));
            Assert.True(File.Exists(Path.Combine(tgt, "keep.txt")));

            // UpdateStudio and BackupDir take a throw as failure (and then roll back)
            string blocked = NewDir();
            File.WriteAllText(Path.Combine(blocked, "sub"), "a file where the folder goes");
            Assert.ThrowsAny<IOException>(() => Utils.CopyDir(src, blocked));
        }

        [Fact]
        public void KillProcessEndsProcessesByName()
        {
            string exe = Path.Combine(NewDir(), "cuKillTest");
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x " + exe).WaitForExit();
            Process p = Process.Start(exe, "60");

            Utils.KillProcess("cuKillTest");

            Assert.True(p.WaitForExit(5000));
        }

        [Fact]
        public void LogIsWrittenAndClosed()
        {
            string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                string.Format("VideoClientUpdate{0}.log", DateTime.Now.ToString("yyyyMMdd")));
            Utils.InitializeLog();
            Utils.WriteLog("update {0} => {1}", "a", "b");
            Utils.CloseLog();

            Assert.Equal("update a => b" + Environment.NewLine, File.ReadAllText(log));
            new FileStream(log, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(log);
        }
    }
}
