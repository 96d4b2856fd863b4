// Stand-in for the document library's PDF renderer, not a layout engine: SkiaSharp draws each
// paragraph as one line of text on A4 pages, each run in its own font or in the font that the
// SubstituteFont handler gives for a font that is not installed.
using System;
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Wordprocessing;
using SkiaSharp;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        private const float PageWidth = 595;
        private const float PageHeight = 842;
        private const float Margin = 72;
        /// <summary>
        /// Every run is drawn at this one size, unlike the real renderer, which uses the font sizes
        /// set in the document.
        /// </summary>
        private const float FontSize = 12;
        private const float LineHeight = 18;

        private readonly SKPaint paint = new SKPaint { Color = SKColors.Black, IsAntialias = true };

        public PdfDocument ConvertToPDF(WordDocument document)
        {
            Dictionary<string, SKTypeface> typefaces = new Dictionary<string, SKTypeface>();
            MemoryStream content = new MemoryStream();
            using (SKDocument pdf = SKDocument.CreatePdf(content))
            {
                SKCanvas canvas = pdf.BeginPage(PageWidth, PageHeight);
                float y = Margin;
                foreach (Paragraph paragraph in document.Package.MainDocumentPart.Document.Body.Elements<Paragraph>())
                {
                    if (y > PageHeight - Margin)
                    {
                        pdf.EndPage();
                        canvas = pdf.BeginPage(PageWidth, PageHeight);
                        y = Margin;
                    }
                    float x = Margin;
                    foreach (Run run in paragraph.Descendants<Run>())
                    {
                        // Style and theme fonts are ignored here, so a run without its own ASCII
                        // font gets Times New Roman; the real renderer applies the style's font.
                        string fontName = run.RunProperties?.RunFonts?.Ascii?.Value ?? "Times New Roman";
                        if (!typefaces.TryGetValue(fontName, out SKTypeface typeface))
                        {
                            typeface = SKTypeface.FromFamilyName(fontName);
                            if (typeface.FamilyName != fontName)
                            {
                                typeface = SKTypeface.FromFamilyName(document.FontSettings.GetAlternateFontName(fontName));
                            }
                            typefaces[fontName] = typeface;
                        }
                        string text = run.InnerText;
                        using (SKFont font = new SKFont(typeface, FontSize))
                        {
                            canvas.DrawText(text, x, y, SKTextAlign.Left, font, paint);
                            x += font.MeasureText(text);
                        }
                    }
                    y += LineHeight;
                }
                pdf.EndPage();
                pdf.Close();
            }
            return new PdfDocument(content);
        }

        public void Dispose()
        {
            paint.Dispose();
        }
    }
}
