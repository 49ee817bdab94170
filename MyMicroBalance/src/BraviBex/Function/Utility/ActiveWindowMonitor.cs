/*
 * Reads the title of the window that currently has the keyboard focus through two user32 calls,
 * and hands out one lazily created shared instance for doing so.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BraviBex.Function.Utility
{
    public class ActiveWindowMonitor
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);

        // **************
	
        /** Speichert die einzige Instanz dieser Klasse gemäß dem Singleton-Entwurfsmuster. */
	
        // **************
        private static ActiveWindowMonitor _instance;
        
        public static ActiveWindowMonitor getInstance()
        {
            // The instance is created on the first call and reused on every later call.
            if( _instance == null )
            {
                _instance = new ActiveWindowMonitor();
            }

            return _instance;
        }

        private ActiveWindowMonitor()
        {

        }
		
        // **************
        /// <summary>
        /// Returns System active window name
        /// </summary>
        // **************
        public string GetActiveWindow()
        {
            IntPtr handle = IntPtr.Zero;
            StringBuilder Buff = new StringBuilder(256);
            handle = GetForegroundWindow();

            // GetWindowText returns the number of characters copied, so zero (no title, or a
            // failed call) yields null; titles longer than 255 characters are cut, because the
            // count of 256 includes the terminating null.
            if (GetWindowText(handle, Buff, 256) > 0)
            {
                return Buff.ToString();
            }
            return null;
        }
    }
}
