/*
 * Runs the updater and the main program as separate processes inside a fresh temporary folder,
 * then checks what they leave on disk. The first test builds a program folder with
 * Ui.installUpdater and runs the updater twice: once to copy newer files, once to confirm it
 * copies nothing more. The second test starts the program without a Config.ini and polls the
 * updater's ConfigReader until a language id appears.
 */
extern alias SOLVARAUpdate;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using ConfigReader = SOLVARAUpdate::SOLVARA.Update.ConfigReader;

namespace Tests
{
    /// <summary>
    /// SOLVARA.Update.exe (SOLVARA.Update) run in a program folder made for the test against a copy of stubs/UpdateServer
    /// (the language from a Config.ini that MyMicroBalance's Parameter wrote: InfraTests).
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own uniquely named folder, which Dispose deletes with
        /// everything in it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "UpdaterTests" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void CopiesTheFilesChangedSinceTheInstalledVersionAndLeavesACurrentInstallationAlone()
        {
            string program = Path.Combine(root, "program");
            string server = Path.Combine(root, "server");
            Ui.installUpdater(program, server);

            runUpdater(program);
            string changes = Path.Combine(program, "docs", "Changes.txt");
            Assert.Equal(File.ReadAllText(Path.Combine(server, "files", "docs", "Changes.txt")), File.ReadAllText(changes));
            Assert.False(File.Exists(Path.Combine(program, "Readme.txt")));   // changed before version 1

            // The file stays missing after the second run, which shows that run copied nothing.
            File.Delete(changes);
            runUpdater(program);
            Assert.False(File.Exists(changes));
        }

        [Fact]
        public void TheLanguageTheProgramFallsBackToAtItsFirstStartIsStoredForTheUpdater()
        {
            // Config.ini is left out, so the program starts with no stored language and has to
            // write one.
            Ui.copyFolder(Path.Combine(Ui.Root, "MyMicroBalance", "bin", "Debug", "net48"), root, "Config.ini");
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "MyMicroBalance.exe");
            start.WorkingDirectory = root;
            start.UseShellExecute = false;
            string directory = Environment.CurrentDirectory;
            string language = "";
            using (Process process = Process.Start(start))
            {
                try
                {
                    // ConfigReader takes no path, so the current directory points at root while
                    // polling and is restored in finally.
                    Environment.CurrentDirectory = root;
                    // This allows up to 300 tries 100 ms apart, about 30 seconds, and stops at the
                    // first non-empty id.
                    for (int i = 0; i < 300 && language == ""; i++)
                    {
                        System.Threading.Thread.Sleep(100);
                        language = new ConfigReader().readLanuageId();
                    }
                }
                finally
                {
                    Environment.CurrentDirectory = directory;
                    process.Kill();
                    process.WaitForExit();
                }
            }
            Assert.Equal("de", language);
        }

        private static void runUpdater(string program)
        {
            ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "SOLVARA.Update.exe invisible");
            start.WorkingDirectory = program;
            start.UseShellExecute = false;
            using (Process process = Process.Start(start))
            {
                // The test fails if the updater hasn't exited within 60 seconds.
                Assert.True(process.WaitForExit(60000));
            }
        }
    }
}
