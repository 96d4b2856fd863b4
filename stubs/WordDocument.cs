// Stand-in for the document library's WordDocument, its font settings and the font-substitution
// event: DocumentFormat.OpenXml reads the .docx, which is saved back as it was loaded.
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        private readonly MemoryStream content = new MemoryStream();

        public WordDocument(Stream stream, FormatType formatType)
        {
            stream.CopyTo(content);
            Package = WordprocessingDocument.Open(content, false);
        }

        public FontSettings FontSettings { get; } = new FontSettings();

        internal WordprocessingDocument Package { get; }

        /// <summary>
        /// formatType is ignored and the loaded bytes are written unchanged, while the real
        /// WordDocument writes its current content in the requested format.
        /// </summary>
        public void Save(Stream stream, FormatType formatType)
        {
            content.WriteTo(stream);
        }

        public void Dispose()
        {
            Package.Dispose();
        }
    }

    public class FontSettings
    {
        public event EventHandler<SubstituteFontEventArgs> SubstituteFont;

        internal string GetAlternateFontName(string originalFontName)
        {
            SubstituteFontEventArgs eventArgs = new SubstituteFontEventArgs(originalFontName);
            SubstituteFont?.Invoke(this, eventArgs);
            return eventArgs.AlternateFontName;
        }
    }

    public class SubstituteFontEventArgs : EventArgs
    {
        internal SubstituteFontEventArgs(string originalFontName)
        {
            OriginalFontName = originalFontName;
            AlternateFontName = originalFontName;
        }

        public string OriginalFontName { get; }

        public string AlternateFontName { get; set; }
    }
}
