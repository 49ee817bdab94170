/*
 * Builds a dialog at run time with one labelled text box per column header passed in, and hands
 * the entered strings back to the LanguageEditor when OK is clicked. The constructor lays out the
 * rows and then shows the form. To change an existing entry, a caller calls editWord afterwards,
 * which records the row index and fills the boxes. On OK the first box must be non-empty; the
 * texts are collected in column order and passed either to addWordToDictionary for a new entry or
 * to editWordItem with the stored index.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/* --------------------------------------------------------------------------------
 * This class is used for adding new or editing old dictionary entrys
 * 
 * --------------------------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	public class AddWord	: System.Windows.Forms.Form
	{
		///<summary>
		///Required designer variable.
		///</summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// One box per column, in the same order as the columns array; index 0 holds the key.
		/// </summary>
		private System.Windows.Forms.TextBox[] inputControls;
		private LanguageEditor editor;
		/// <summary>
		/// Stays -1 for a new entry; editWord sets it to the row being changed, which selects the
		/// edit path on OK.
		/// </summary>
		private int wordToEdit = -1;

		public AddWord(ColumnHeader[] columns, LanguageEditor editor)
		{
			InitializeComponent();

			this.editor = editor;
			
			addInputControl(columns);

			// The form shows itself as soon as it is built, so editWord fills an already visible
			// form.
			Show();
		}

		///<summary>
		///Clean up any resources being used.
		///</summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Klassencode

		///<summary>
		///Do not modify this method using the Code Editor!
		///</summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddWord));
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(634, 290);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AddWord";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Wort hinzufügen";
			this.ResumeLayout(false);

		}
		#endregion

		#region private Methods
		/// <summary>
		/// Rows are 20 pixels apart starting at y = 20, each with a 30-pixel label at x = 0 and a
		/// box filling the rest of the form width. With three columns the rows sit at 20, 40 and
		/// 60, the buttons at 100, and the final y is 100 + 24 + 30 = 154.
		/// </summary>
		private void addInputControl(ColumnHeader[] columns)
		{
			try
			{
				int x = 0;
				int y = 20;
				int textBoxNumber = 0;

				inputControls = new TextBox[columns.Length];

				foreach (ColumnHeader col in columns)
				{
					Label lbl = new Label();
					lbl.Location = new Point(x, y);
					lbl.Size = new Size(30, 20);
					lbl.Text = col.Text;
					Controls.Add(lbl);

					TextBox tb = new System.Windows.Forms.TextBox();
					tb.Location = new Point(lbl.Width, y);
					tb.Name = "textBox";
					tb.Size = new Size(Size.Width - lbl.Width, 20);
					tb.TabIndex = 1;
					tb.Text = "";
					Controls.Add(tb);

					inputControls[textBoxNumber] = tb;
					textBoxNumber++;

					y = y + lbl.Size.Height;
				}
				
				y = y + 20;

				Button button1 = new Button();
				button1.Location = new Point(x, y);
				button1.Name = "button1";
				button1.Size = new Size(Convert.ToInt32(Size.Width/2), 24);
				button1.TabIndex = 0;
				button1.Text = "OK";
				button1.Click += new EventHandler(button1_Click);
				Controls.Add(button1);

				// The second button starts 8 pixels past the first, which takes half the form
				// width.
				x = x + Convert.ToInt32(Size.Width/2) + 8;

				Button button2 = new Button();
				button2.Location = new Point(x, y);
				button2.Name = "button2";
				button2.Size = new Size(Convert.ToInt32(Size.Width/2), 24);
				button2.TabIndex = 1;
				button2.Text = "Abbrechen";
				button2.Click += new EventHandler(button2_Click);

				y = y + button1.Height + 30;

				Controls.Add(button2);

				// The form is only ever shrunk to fit. When the rows need more room than its
				// height, it keeps its size and AutoScroll lets the user scroll.
				if (y < Height)
				{
					Height = y;
				}
			}
			catch (Exception)
			{
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			try
			{
				// Only the key column must be filled; the other columns may stay empty.
				if (!inputControls[0].Text.Equals(String.Empty))
				{
					string[] words = new string[inputControls.Length];

					for (int i = 0; i < inputControls.Length; i++)
					{
						words[i] = inputControls[i].Text;
					}

					if (wordToEdit < 0)
					{
						editor.addWordToDictionary(words);
					}
					else
					{
						editor.editWordItem(wordToEdit, words);
					}

					Close();
				}
				else
				{
					MessageBox.Show("Um dieses Wort zu speichern, muss mindestens der 'key' eingegeben werden.", "Falsche Eingabe");
				}
			}
			catch (Exception)
			{
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			try
			{
				Close(); 
			}
			catch (Exception)
			{
			}
		}

		public void editWord(int index, string[] words)
		{
			try
			{
				wordToEdit = index;

				for (int i = 0; i < inputControls.Length; i++)
				{
					// words needs at least as many entries as there are columns; any extra entries
					// are ignored.
					inputControls[i].Text = words[i];
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}
}
