/*
 * Checks the smaller programs and libraries, each test on its own. The uninstallers are run as
 * mono processes and their output read. Each Style paints a label. The language dictionary,
 * container, editor and reader are run on the language XML files under Root. A Diagram subclass
 * renders a titled bitmap.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SOLVARA.Diagrams;
using SOLVARA.Languages;
using Xunit;
using static Tests.Ui;

namespace Tests
{
    /// <summary>
    /// Small parts: the uninstallers, the Style libraries, SOLVARA.Languages with its
    /// editor and MyMicroBalance's language file, and the SOLVARA.Diagrams description.
    /// </summary>
    public class SmallPartsTests
    {

        [Theory]
        [InlineData("UnistallApplication.exe", "/I{FC06F4AA-B97C-40AD-B2DA-ED0F47AB6FB3}")]
        [InlineData("SOLVARA.Uninstall.exe", "/I{83D1B735-5AC1-455F-873F-B5C6AA455F94}")]
        public void UninstallerAsksWindowsInstallerForItsProduct(string program, string request)
        {
            // UseShellExecute must be false to redirect the output and to set
            // EnvironmentVariables.
            var start = new ProcessStartInfo("mono", program)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            // The directory under Root is put first in PATH, so the MsiExec.exe the uninstaller
            // calls is found there before any other.
            start.EnvironmentVariables["PATH"] = Path.Combine(Root, "stubs/bin") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (Process process = Process.Start(start))
            {
                // The stand-in inherits the output, so the text ends once it has exited too.
                string output = process.StandardOutput.ReadToEnd();
                // The output is read before waiting, so a full pipe cannot block the child while
                // the test waits for it.
                process.WaitForExit();
                Assert.Contains("MsiExec.exe " + request, output);
            }
        }

        [Fact]
        public void EachStylePaintsAGradient()
        {
            var painters = new Action<Label>[]
            {
                l => new AlvoTro.Style().brushOnLabel(l, true, Color.White, Color.Black),
                l => new MyMicroBalance.UpdateStyle.Style().brushOnLabel(l, true, Color.White, Color.Black),
                l => new SOLVARA.Styles.Style().brushOnLabel(l, true, Color.White, Color.Black)
            };
            foreach (Action<Label> paint in painters)
            {
                var label = new Label { Width = 100, Height = 40 };
                paint(label);
                var image = (Bitmap)label.BackgroundImage;
                // The pixels at the top and the bottom of column 50 must differ, so the gradient
                // has to run from top to bottom.
                Assert.NotEqual(image.GetPixel(50, 0), image.GetPixel(50, 39));
            }
        }

        [Fact]
        public void DictionaryLoadsTheProgramsLanguagesAndGivesWords()
        {
            Dictionary.loadFile(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            Assert.True(Dictionary.loadLanguage("de"));
            Assert.Equal("Achtung", Dictionary.getWord("attention"));
            Assert.True(Dictionary.loadLanguage("en"));
            Assert.Equal("Attention", Dictionary.getWord("attention"));
            // An unknown key gives this fixed error text rather than null; the test ends on
            // English, which the other tests also load.
            Assert.Equal("LANG ERROR: Word not found!", Dictionary.getWord("no such key"));
        }

        [Fact]
        public void LanguageFileHoldsEveryKeyTheProgramAsksFor()
        {
            var container = new LanguageContainer(Path.Combine(Root, "MyMicroBalance/LanguageFile.xml"));
            // The keys are the literal first arguments of getWord calls, followed by a comma or a
            // closing bracket; getWord("attention") yields attention, while calls with a variable
            // argument are not collected.
            string[] keys = Directory.GetFiles(Path.Combine(Root, "MyMicroBalance/src"), "*.cs", SearchOption.AllDirectories)
                .SelectMany(file => Regex.Matches(File.ReadAllText(file), "getWord\\(\"([^\"]+)\"\\s*[,)]").Cast<Match>())
                .Select(match => match.Groups[1].Value).Distinct().ToArray();
            foreach (string language in new[] { "de", "en" })
            {
                Assert.True(container.readInLanguage(language));
                // A missing key comes back as text starting with LANG ERROR, so any key listed
                // here is missing in that language.
                Assert.Empty(keys.Where(key => container.getWordByKey(key).StartsWith("LANG ERROR")));
            }
        }

        [Fact]
        public void EditorAddsAWordAndSavesAFileTheReaderReads()
        {
            // A temporary copy keeps the example language file unchanged.
            string file = Path.GetTempFileName();
            File.Copy(Path.Combine(Root, "examples/LanguageEditor/LanguageFile.xml"), file, true);
            using (var editor = new LanguageEditor(file))
            {
                var columns = new[] { new ColumnHeader { Text = "key" }, new ColumnHeader { Text = "de" }, new ColumnHeader { Text = "en" } };
                using (var addWord = new AddWord(columns, editor))
                {
                    // The three text boxes are filled in their order in Controls, which the test
                    // takes to be key, de and en.
                    TextBox[] boxes = addWord.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "balance";
                    boxes[1].Text = "Saldo";
                    boxes[2].Text = "Balance";
                    addWord.Controls.OfType<Button>().First(b => b.Name == "button1").PerformClick();
                }
                editor.saveLanguageFile();
            }
            // The file is read back through the separate reader: the word it already had must
            // remain and the added word must be present.
            Word[] words = new LanguageFileReader(file).readWordsByLanguage("en");
            File.Delete(file);
            Assert.Contains(words, w => w.returnKey() == "attention" && w.returnWord() == "Attention");
            Assert.Contains(words, w => w.returnKey() == "balance" && w.returnWord() == "Balance");
        }

        /// <summary>
        /// The base Diagram paints only its background; painters add the axes and titles.
        /// </summary>
        class TitledDiagram : Diagram
        {
            public TitledDiagram(Panel panel) : base(panel) { }

            public override void paintDiagram()
            {
                base.paintDiagram();
                // The coordinates are painted after the base background, so they lie on top of it.
                paintKoordinates();
            }
        }

        [Fact]
        public void DiagramPaintsTheTitleOfItsDescription()
        {
            var panel = new Panel { Width = 300, Height = 200 };
            var description = new DiagramDescription(panel, 14, 0);
            description.setDescription("Title", "", "");
            var diagram = new TitledDiagram(panel);
            diagram.setDiagramDescriptionObject(description);
            // The scan covers the top 25 rows of the 300-pixel-wide image, with x = i % 300 and y
            // = i / 300, so i = 601 is pixel (1, 2); one pixel darker than 0.3 brightness is
            // enough.
            Bitmap image = diagram.getGraphicsAsBMP();
            // The title is drawn in black on the light background band above the plot area.
            Assert.Contains(Enumerable.Range(0, 300 * 25), i => image.GetPixel(i % 300, i / 300).GetBrightness() < 0.3f);
        }
    }
}
