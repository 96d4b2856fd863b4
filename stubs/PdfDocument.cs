// Stand-in for the PDF library's PdfDocument: holds the bytes that the renderer stand-in wrote.
using System.IO;

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        private readonly MemoryStream content;

        internal PdfDocument(MemoryStream content)
        {
            this.content = content;
        }

        public void Save(Stream stream)
        {
            content.WriteTo(stream);
        }

        public void Close()
        {
            content.Dispose();
        }
    }
}
