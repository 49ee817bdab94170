using System;
using System.Drawing;
using System.Windows.Forms;

/* --------------------------------------------------------------------------------
 * This class shows the languages and words of a language file and lets
 * the user add, edit and save words (through AddWord).
 * 
 * --------------------------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	/// <summary>
	/// Editor window of a language file: the languages and the words in two list views; the word
	/// list has the column "key" followed by one column per language id, as LanguageFileWriter
	/// expects.
	/// </summary>
	public class LanguageEditor : System.Windows.Forms.Form
	{
		private ListView languagesListView;
		private ListView wordsListView;
		private string fileName;

		public LanguageEditor(string fileName)
		{
			InitializeComponent();

			this.fileName = fileName;

			readLanguageFile();
		}

		#region Klassencode
		private void InitializeComponent()
		{
			languagesListView = new ListView();
			languagesListView.View = View.Details;
			languagesListView.FullRowSelect = true;
			languagesListView.Dock = DockStyle.Top;
			languagesListView.Height = 100;
			languagesListView.Columns.Add("id", 60);
			languagesListView.Columns.Add("name", 150);
			languagesListView.Columns.Add("icon", 150);
			languagesListView.Columns.Add("cultureInfo", 100);

			wordsListView = new ListView();
			wordsListView.View = View.Details;
			wordsListView.FullRowSelect = true;
			wordsListView.MultiSelect = false;
			wordsListView.Dock = DockStyle.Fill;
			wordsListView.Columns.Add("key", 200);

			FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 34;

			Button buttonAdd = new Button();
			buttonAdd.Text = "Wort hinzufügen";
			buttonAdd.AutoSize = true;
			buttonAdd.Click += new EventHandler(buttonAdd_Click);

			Button buttonEdit = new Button();
			buttonEdit.Text = "Wort bearbeiten";
			buttonEdit.AutoSize = true;
			buttonEdit.Click += new EventHandler(buttonEdit_Click);

			Button buttonSave = new Button();
			buttonSave.Text = "Speichern";
			buttonSave.AutoSize = true;
			buttonSave.Click += new EventHandler(buttonSave_Click);

			buttonPanel.Controls.AddRange(new Control[] { buttonAdd, buttonEdit, buttonSave });

			// The filling list is added first, so it takes the space the other two leave.
			Controls.Add(wordsListView);
			Controls.Add(languagesListView);
			Controls.Add(buttonPanel);

			ClientSize = new Size(700, 450);
			Name = "LanguageEditor";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Sprachdatei bearbeiten";
		}
		#endregion

		#region public Methods
		public void addWordToDictionary(string[] words)
		{
			wordsListView.Items.Add(new ListViewItem(words));
		}

		public void editWordItem(int index, string[] words)
		{
			wordsListView.Items[index] = new ListViewItem(words);
		}

		/// <summary>
		/// Writes both lists back into the language file.
		/// </summary>
		public void saveLanguageFile()
		{
			new LanguageFileWriter().writeToFile(fileName, languagesListView, wordsListView);
		}
		#endregion

		#region private Methods
		private void readLanguageFile()
		{
			LanguageFileReader reader = new LanguageFileReader(fileName);

			foreach (SupportedLanguage language in reader.readSupportedLanguages())
			{
				languagesListView.Items.Add(new ListViewItem(new string[] { language.getLanguageId(),
					language.getLanguageName(), language.getIconPath(), language.getCultureInfo() }));

				wordsListView.Columns.Add(language.getLanguageId(), 200);

				// Every language lists the words in file order, so row i is the same key in each.
				Word[] words = reader.readWordsByLanguage(language.getLanguageId());

				for (int i = 0; i < words.Length; i++)
				{
					if (wordsListView.Items.Count <= i)
					{
						wordsListView.Items.Add(words[i].returnKey());
					}
					wordsListView.Items[i].SubItems.Add(words[i].returnWord());
				}
			}
		}

		private ColumnHeader[] getWordColumns()
		{
			ColumnHeader[] columns = new ColumnHeader[wordsListView.Columns.Count];
			((System.Collections.ICollection)wordsListView.Columns).CopyTo(columns, 0);
			return columns;
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			new AddWord(getWordColumns(), this);
		}

		private void buttonEdit_Click(object sender, EventArgs e)
		{
			if (wordsListView.SelectedIndices.Count > 0)
			{
				int index = wordsListView.SelectedIndices[0];
				ListViewItem item = wordsListView.Items[index];
				string[] words = new string[item.SubItems.Count];

				for (int i = 0; i < words.Length; i++)
				{
					words[i] = item.SubItems[i].Text;
				}

				new AddWord(getWordColumns(), this).editWord(index, words);
			}
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			saveLanguageFile();
		}
		#endregion
	}
}
