/*
 * Runs private static methods of the DockerDocumentGeneration Program through reflection and
 * checks what they write to disk and to the console. Each call first points Console at a fresh
 * StringWriter, so every test reads only its own output. The first test runs Main end to end and
 * compares the .docx copy and the PDF in /appOut with the source document next to the test
 * binaries. The second puts font copies, a text file and a dangling symlink into /usr/share/fonts,
 * so it needs write access there, and removes them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace DockerDocumentGeneration.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Console input is an empty reader, so a read by the program returns null at once instead
        /// of waiting; if no such method exists, GetMethod gives null and the call throws
        /// NullReferenceException.
        /// </summary>
        private static object Invoke(string methodName, object[] arguments, StringWriter output)
        {
            Console.SetOut(output);
            Console.SetIn(new StringReader(""));
            Type program = Type.GetType("DockerDocumentGeneration.Program, DockerDocumentGeneration");
            return program.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
        }

        [Fact]
        public void MainSavesTheDocumentAndConvertsItToPdf()
        {
            // Earlier outputs are deleted first so the checks below read files from this run;
            // File.Delete does nothing for a missing file.
            Directory.CreateDirectory("/appOut");
            File.Delete("/appOut/Word_Document_output.docx");
            File.Delete("/appOut/Word_Document.pdf");
            StringWriter output = new StringWriter();

            Invoke("Main", new object[] { new string[0] }, output);

            using (WordprocessingDocument source = WordprocessingDocument.Open(Path.Combine(AppContext.BaseDirectory, "Word_Document.docx"), false))
            using (WordprocessingDocument copy = WordprocessingDocument.Open("/appOut/Word_Document_output.docx", false))
            using (UglyToad.PdfPig.PdfDocument pdf = UglyToad.PdfPig.PdfDocument.Open("/appOut/Word_Document.pdf"))
            {
                string[] paragraphs = source.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(paragraph => paragraph.InnerText).ToArray();
                Assert.Equal(paragraphs, copy.MainDocumentPart.Document.Body.Elements<Paragraph>().Select(paragraph => paragraph.InnerText));
                string pdfText = string.Join("\n", pdf.GetPages().Select(page => page.Text));
                // Each paragraph must be a substring of the joined page text; an empty paragraph
                // always passes.
                Assert.All(paragraphs, paragraph => Assert.Contains(paragraph, pdfText));
            }
            // TrimEnd drops a trailing carriage return, and the one-element array also fails if
            // any other substitution line is printed.
            Assert.Equal(new[] { "Using Consolas for Calibri" }, output.ToString().Split('\n').Where(line => line.StartsWith("Using ")).Select(line => line.TrimEnd()));
        }

        [Fact]
        public void GetFontDictionaryKeepsTheFirstFileOfAFamilyAndSkipsNonFontFiles()
        {
            string[] placed = { "/usr/share/fonts/TestSans.ttf", "/usr/share/fonts/TestSans-Bold.ttf", "/usr/share/fonts/TestNotes.txt", "/usr/share/fonts/TestGone" };
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", placed[0], true);
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf", placed[1], true);
            File.WriteAllText(placed[2], "not a font");
            // The link target does not exist, so this entry names a file with nothing readable
            // behind it.
            File.CreateSymbolicLink(placed[3], "/nonexistent/TestGone.ttf");
            try
            {
                StringWriter output = new StringWriter();

                IDictionary<string, string> fonts = (IDictionary<string, string>)Invoke("GetFontDictionary", new object[0], output);

                Assert.Equal(Directory.GetFiles("/usr/share/fonts").First(file => file.EndsWith(".ttf")), fonts["DejaVu Sans"]);
                Assert.DoesNotContain(placed[2], fonts.Values);
                Assert.Contains("No font families for: " + placed[2], output.ToString());
                Assert.Contains("No font families for: " + placed[3], output.ToString());
                // Several files share the DejaVu Sans family, yet the family must be reported
                // exactly once.
                Assert.Single(output.ToString().Split('\n'), line => line.TrimEnd() == "Available font: DejaVu Sans");
            }
            finally
            {
                // Cleanup runs even when an assertion fails, since CreateSymbolicLink throws if
                // the link is left over for the next run.
                foreach (string file in placed)
                {
                    File.Delete(file);
                }
            }
        }
    }
}
