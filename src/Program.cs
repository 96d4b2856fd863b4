/*
 * Loads a Word document stored beside the executable, saves a copy of it as DOCX and converts it
 * to PDF, writing both into the fixed /appOut folder. Before rendering, GetFontDictionary scans
 * the system font folder into a map from family name to file. Main then attaches a
 * font-substitution handler that reads this map. Any exception is printed, and the program waits
 * for a line of input on both the success and error paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;

namespace DockerDocumentGeneration
{
    class Program
    {
        /// <summary>
        /// Maps each font family name to the first file that yields it. Directory.GetFiles lists
        /// only the folder's top level, so fonts in subfolders are never seen. When two files
        /// report the same family, whichever GetFiles lists first is kept.
        /// </summary>
        private static IDictionary<string, string> GetFontDictionary()
        {
            // Choose the system font folder on the user's machine
            string fontFolderPath = (Environment.OSVersion.Platform == PlatformID.Unix) ? "/usr/share/fonts" : Environment.GetFolderPath(Environment.SpecialFolder.Fonts);

            Dictionary<string, string> fontDictionary = new Dictionary<string, string>();
            Console.WriteLine($"Environment: {Environment.OSVersion.Platform}");
            string[] fileList = Directory.GetFiles(fontFolderPath);
            foreach (string file in fileList)
            {
                Console.WriteLine("Adding font: " + file);
                // A fresh collection per file makes Families[0] refer only to this file; it is
                // disposed at the end of each iteration.
                PrivateFontCollection fontCollection = new PrivateFontCollection();
                try
                {
                    fontCollection.AddFontFile(file);
                }
                catch (FileNotFoundException)
                {
                    // The font library reports a file that it cannot open as a font this way.
                }
                // Zero families means the file could not be loaded as a font, for example after
                // the caught exception, so it is logged and left out of the map.
                if (fontCollection.Families.Length > 0)
                {
                    // Get font name
                    string name = fontCollection.Families[0].Name;

                    // Keeps the first file for a family name, so later duplicates never overwrite
                    // an earlier entry.
                    if (!fontDictionary.ContainsKey(name))
                    {
                        fontDictionary[name] = file;
                    }
                }
                else
                {
                    Console.WriteLine("No font families for: " + file);
                }
                fontCollection.Dispose();
            }
            // Display fonts names and file names in reference dictionary
            foreach (KeyValuePair<string, string> fontReference in fontDictionary)
            {
                Console.WriteLine("Available font: " + fontReference.Key);
            }
            return fontDictionary;
        }


        static void Main(string[] args)
        {
            try
            {
                // The source document is expected in the same directory as the running assembly.
                string documentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string sourceFileName = Path.Combine(documentDirectory, "Word_Document.docx");

                // Path for output Word file
                string outputWordFilePath = Path.Combine("/appOut", "Word_Document_output.docx");

                // Path for output PDF file
                string pdfFileName = Path.GetFileName(Path.ChangeExtension(sourceFileName, ".pdf"));
                // The PDF takes the source's base name, giving /appOut/Word_Document.pdf.
                // FileMode.Create does not create directories, so /appOut must already exist.
                string outputPDFFilePath = Path.Combine("/appOut", pdfFileName);

                IDictionary<string, string> fonts = GetFontDictionary();

                // Load the Word document into Word document object model
                FileStream sourceFileStream = new FileStream(sourceFileName, FileMode.Open, FileAccess.Read);
                WordDocument document = new WordDocument(sourceFileStream, FormatType.Docx);

                // Set a callback to provide an alternative font if a font is not available
                document.FontSettings.SubstituteFont += (object sender, SubstituteFontEventArgs eventArgs) =>
                {
                    string originalFontName = eventArgs.OriginalFontName;

                    // Only fonts missing from the map are redirected to Consolas. Names that are
                    // present keep the library's default handling. The lookup is case-sensitive
                    // because the dictionary uses the default string comparer.
                    if (!fonts.ContainsKey(originalFontName))
                    {
                        string alternateFontName = "Consolas";
                        Console.WriteLine("Using " + alternateFontName + " for " + originalFontName);
                        eventArgs.AlternateFontName = alternateFontName;
                    }
                };

                // Save docx file 
                FileStream docxFileStream = new FileStream(outputWordFilePath, FileMode.Create, FileAccess.ReadWrite);
                document.Save(docxFileStream, FormatType.Docx);
                docxFileStream.Flush();
                docxFileStream.Close();

                // Convert Word document into PDF document
                DocIORenderer renderer = new DocIORenderer();
                // Conversion reads the in-memory document, so it has to run before
                // document.Dispose below.
                PdfDocument pdfDocument = renderer.ConvertToPDF(document);
                renderer.Dispose();

                //Dispose Word document
                document.Dispose();
                sourceFileStream.Close();

                //Save and close the PDF document.
                Console.WriteLine("Writing Output Stream " + outputPDFFilePath);
                FileStream fileStream = new FileStream(outputPDFFilePath, FileMode.Create, FileAccess.ReadWrite);
                pdfDocument.Save(fileStream);
                fileStream.Flush();
                fileStream.Close();
                pdfDocument.Close();

                // Blocks until a line is read from standard input before the program exits.
                Console.ReadLine();
            }
            catch (Exception ex)
            {
                // A missing font folder, source file or output directory all end here as a printed
                // exception.
                Console.WriteLine(ex);
                Console.ReadLine();
            }
        }
    }
}
