/*
 * Builds a 420 by 150 form with three rows, each holding a label that names a Style library and a
 * button, then paints each row with that library's Style. Every library gets the same calls:
 * brushOnLabel with true, brushOnButton with false, white, and its own colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace StylesExample
{
	/// <summary>
	/// Example: a label and a button painted with each of the three Style libraries, one row each.
	/// </summary>
	public static class Program
	{
		[STAThread]
		static void Main()
		{
			Form form = new Form();
			form.Text = "Styles";
			form.ClientSize = new Size(420, 150);

			Label[] labels = new Label[3];
			Button[] buttons = new Button[3];
			string[] names = { "AlvoTro", "MyMicroBalance.UpdateStyle", "SOLVARA.Styles" };

			for (int i = 0; i < 3; i++)
			{
				labels[i] = new Label();
				labels[i].Text = names[i];
				// Row i sits at y = 10 + 45i, so at 10, 55 and 100. Each row is 35 high, so the
				// last ends at 135, inside the 150-pixel client area.
				labels[i].SetBounds(10, 10 + i * 45, 250, 35);
				buttons[i] = new Button();
				buttons[i].Text = "Button";
				buttons[i].SetBounds(270, 10 + i * 45, 140, 35);
				form.Controls.Add(labels[i]);
				form.Controls.Add(buttons[i]);
			}

			new AlvoTro.Style().brushOnLabel(labels[0], true, Color.White, Color.SteelBlue);
			new AlvoTro.Style().brushOnButton(buttons[0], false, Color.White, Color.SteelBlue);
			new MyMicroBalance.UpdateStyle.Style().brushOnLabel(labels[1], true, Color.White, Color.SeaGreen);
			new MyMicroBalance.UpdateStyle.Style().brushOnButton(buttons[1], false, Color.White, Color.SeaGreen);
			new SOLVARA.Styles.Style().brushOnLabel(labels[2], true, Color.White, Color.DarkOrange);
			new SOLVARA.Styles.Style().brushOnButton(buttons[2], false, Color.White, Color.DarkOrange);

			Application.Run(form);
		}
	}
}
