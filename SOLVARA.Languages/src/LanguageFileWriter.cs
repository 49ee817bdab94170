/*
 * Saves the contents of two ListViews as an XML language file in the layout LanguageFileReader
 * expects. Each row of the languages list becomes a lang element, with its ID as an attribute and
 * name, icon and culture as child elements in that fixed order. Each row of the words list becomes
 * a word element keyed by its first column, with one child per further column named after that
 * column's header. Errors are shown in a message box instead of being thrown, and the writer is
 * flushed and closed in every case.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

/* --------------------------------------------------------------------------------
 * This class is able to write languae files, with an GUI-system.
 * 
 * --------------------------------------------------------------------------------*/
namespace SOLVARA.Languages
{
	public class LanguageFileWriter
	{
		#region private variables
		private XmlCoder xmlEncoder;
		#endregion

		#region class logic
		public LanguageFileWriter()
		{
			xmlEncoder = new XmlCoder();
		}
		#endregion

		#region public Methods
		/// <summary>
		/// Language rows need at least four cells: the item text for the ID and sub-items 1 to 3.
		/// </summary>
		public void writeToFile(string fileName, ListView languagesListView, ListView wordsListView)
		{
			XmlWriter xw = null;

			try
			{
				// neues XmlTextWriter erstellen

				xw = new XmlTextWriter(fileName, Encoding.UTF8);	
		
				// <?xml version="1.0" ?>
				string strEncoding = "version='1.0' encoding='utf-8'";
				xw.WriteProcessingInstruction("xml", strEncoding);

				xw.WriteStartElement(xmlEncoder.encodeText("LanguageFile"));
				xw.WriteStartElement(xmlEncoder.encodeText("languages"));

				foreach (ListViewItem item in languagesListView.Items)
				{
					xw.WriteStartElement(xmlEncoder.encodeText("lang"));
					
					xw.WriteStartAttribute(xmlEncoder.encodeText("id"), "");
					xw.WriteString(xmlEncoder.encodeText(item.Text));
					xw.WriteEndAttribute();

					xw.WriteStartElement(xmlEncoder.encodeText("name"));
					xw.WriteString(xmlEncoder.encodeText(item.SubItems[1].Text));
					xw.WriteEndElement();
					xw.WriteStartElement(xmlEncoder.encodeText("icon"));
					xw.WriteString(xmlEncoder.encodeText(item.SubItems[2].Text));
					xw.WriteEndElement();
					xw.WriteStartElement(xmlEncoder.encodeText("cultureInfo"));
					xw.WriteString(xmlEncoder.encodeText(item.SubItems[3].Text));
					xw.WriteEndElement();

					xw.WriteEndElement();
				}
				
				xw.WriteEndElement();
				xw.WriteStartElement(xmlEncoder.encodeText("words"));
			
				foreach (ListViewItem item in wordsListView.Items)
				{
					xw.WriteStartElement(xmlEncoder.encodeText("word"));
					xw.WriteStartAttribute(xmlEncoder.encodeText("key"), "");
					xw.WriteString(xmlEncoder.encodeText(item.Text));
					xw.WriteEndAttribute();

					// Cell i is written under the header text of column i, so headers must equal
					// language IDs for readWordsByLanguage to find the translations.
					for (int i = 1; i < item.SubItems.Count; i++)
					{
						xw.WriteStartElement(xmlEncoder.encodeText(wordsListView.Columns[i].Text));
						xw.WriteString(xmlEncoder.encodeText(item.SubItems[i].Text));
						xw.WriteEndElement();
					}

					xw.WriteEndElement();
				}

				// The first call closes words, the second the root LanguageFile.
				xw.WriteEndElement();
				xw.WriteEndElement();
			}
			catch (Exception xmlException)
			{
				MessageBox.Show(xmlException.ToString(), "fehler");
			}
			finally
			{
				// This runs even after an error, so the file handle is released; whatever was
				// written before the error stays in the file.
				if (xw != null)
				{
					xw.Flush();
					xw.Close();
				}
			}
		}
		#endregion
	}
}
