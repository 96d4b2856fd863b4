// Stand-in for the document library's FormatType: only the .docx format that Program.cs uses.
namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Docx
    }
}
