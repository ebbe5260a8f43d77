// Stand-in for Syncfusion's Word, Excel and PowerPoint to PDF renderers (Syncfusion.DocIO, .DocIORenderer,
// .XlsIORenderer, .Presentation, .PresentationRenderer): not Syncfusion's code. A renderer is not rebuilt here:
// each conversion gives a one-page PDF that names the document it was given, so that the merge after it runs.
using System.IO;
using Syncfusion.Drawing;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.DocIO
{
    public enum FormatType
    {
        Automatic,
        Docx,
        Rtf
    }

    internal static class NamePage
    {
        internal static string NameOf(Stream stream)
        {
            return stream is FileStream file ? Path.GetFileName(file.Name) : "(stream)";
        }

        internal static PdfDocument Make(string kind, string name)
        {
            PdfDocument document = new PdfDocument();
            PdfPage page = document.Pages.Add();
            string text = kind + " document: " + name + "\n(not rendered: this program's " + kind + " to PDF renderer is a stand-in)";
            new PdfTextElement(text, new PdfStandardFont(PdfFontFamily.Helvetica, 12)).Draw(page, new RectangleF(0, 0, page.GetClientSize().Width, page.GetClientSize().Height), new PdfLayoutFormat());
            return document;
        }
    }
}

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : System.IDisposable
    {
        internal readonly string Name;
        internal readonly FormatType Format;

        /// <summary>
        /// Only the file name is kept and the stream is never read, so a damaged or empty document
        /// raises no error here, whereas Syncfusion's WordDocument parses the stream when it is
        /// constructed.
        /// </summary>
        public WordDocument(Stream stream, FormatType type)
        {
            Name = NamePage.NameOf(stream);
            Format = type;
        }

        public void Dispose()
        {
        }
    }
}

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : System.IDisposable
    {
        public PdfDocument ConvertToPDF(DocIO.DLS.WordDocument document)
        {
            return DocIO.NamePage.Make("Word (" + document.Format + ")", document.Name);
        }

        public void Dispose()
        {
        }
    }
}

namespace Syncfusion.XlsIORenderer
{
    public class XlsIORenderer
    {
        public PdfDocument ConvertToPDF(Stream stream)
        {
            return DocIO.NamePage.Make("Excel", DocIO.NamePage.NameOf(stream));
        }
    }
}

namespace Syncfusion.XlsIO
{
    // Placeholder: the namespace is imported (MailConverter.ImapMbox.cs) but none of its types is used.
    internal static class Placeholder
    {
    }
}

namespace Syncfusion.Presentation
{
    public interface IPresentation
    {
    }

    public class Presentation : IPresentation
    {
        internal readonly string FileName;

        private Presentation(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// The file is not opened here, so a missing or unreadable file does not throw at this
        /// point, unlike Syncfusion's Presentation.Open, which loads the file.
        /// </summary>
        public static IPresentation Open(string fileName)
        {
            return new Presentation(fileName);
        }
    }
}

namespace Syncfusion.PresentationRenderer
{
    public static class PresentationToPdfConverter
    {
        public static PdfDocument Convert(Presentation.IPresentation presentation)
        {
            return DocIO.NamePage.Make("PowerPoint", Path.GetFileName(((Presentation.Presentation)presentation).FileName));
        }
    }
}
