/*
 * Launches MsiExec with /I and a fixed product code, then exits without waiting for it.
 */
using System.Diagnostics;

namespace UnistallApplication
{
	public class Uninstall
	{
		public Uninstall()
		{
			try
			{
				// Any failure to start MsiExec is caught and ignored, so the program ends
				// silently.
				Process.Start("MsiExec.exe", "/I{FC06F4AA-B97C-40AD-B2DA-ED0F47AB6FB3}");
			}
			catch (System.Exception)
			{
			}
		}

		[System.STAThread]
		static void Main()
		{
			new Uninstall();
		}
	}
}
