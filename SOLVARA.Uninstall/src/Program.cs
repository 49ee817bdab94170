/*
 * Launches Windows Installer with /I and a fixed product code from the constructor that Main
 * creates.
 */
using System;
using System.Diagnostics;

namespace SOLVARA.Uninstall
{
    public class Uninstall
    {
        public Uninstall()
        {
            // Any exception from starting the process is swallowed, so the program exits silently.
            try
            {
                Process.Start("MsiExec.exe", "/I{83D1B735-5AC1-455F-873F-B5C6AA455F94}");
            }
            catch
            {
            }
        }

        [STAThread]
        private static void Main() => new Uninstall();
    }
}
