/*
 * Provides a text box that shows a prompt text through its native edit control and a helper that
 * loads embedded PNG icons.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MyMicroBalance.UserInterface.Statistics {
	internal sealed class YearStatisticsSearchBox : TextBox {
		[DllImport("user32.dll", CharSet = CharSet.Unicode)] private static extern System.IntPtr SendMessage(System.IntPtr handle, int message, System.IntPtr parameter, string text);
		private string prompt = string.Empty;
		public string Prompt { get { return prompt; } set { prompt = value; updatePrompt(); } }
		protected override void OnHandleCreated(System.EventArgs e) { base.OnHandleCreated(e); updatePrompt(); }
		/// <summary>
		/// Only possible once a handle exists, so OnHandleCreated sends it again after each handle
		/// creation.
		/// </summary>
		private void updatePrompt() { if(IsHandleCreated) SendMessage(Handle, 0x1501, new System.IntPtr(1), prompt); }
	}
	internal static class YearStatisticsText {
		/// <summary>
		/// The copy keeps the returned bitmap independent of the stream, which is disposed here.
		/// </summary>
		public static Bitmap icon(string name) { using(System.IO.Stream stream = typeof(YearStatisticsText).Assembly.GetManifestResourceStream("MyMicroBalance.YearStatistics." + name + ".png")) using(Bitmap source = new Bitmap(stream)) return new Bitmap(source); }
	}
}
