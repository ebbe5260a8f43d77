// Stand-in for iText 7 kernel and io (iText.Kernel.*, iText.IO.Font): not iText's code; opens, stamps and
// attaches files to existing PDFs through iTextSharp.LGPLv2.Core (PdfReader, PdfStamper, PdfContentByte).
using System.IO;
using TS = iTextSharp.text.pdf;

namespace iText.Kernel.Pdf
{
    public class PdfReader
    {
        internal readonly TS.PdfReader Reader;

        public PdfReader(string filename)
        {
            Reader = new TS.PdfReader(filename);
        }
    }

    public class PdfWriter
    {
        internal readonly Stream Stream;
        internal readonly WriterProperties Properties;

        public PdfWriter(string filename) : this(filename, new WriterProperties())
        {
        }

        public PdfWriter(string filename, WriterProperties properties)
        {
            Stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            Properties = properties;
        }
    }

    public class WriterProperties
    {
        internal PdfVersion Version;

        public WriterProperties SetPdfVersion(PdfVersion version)
        {
            Version = version;
            return this;
        }
    }

    public class PdfVersion
    {
        // iTextSharp writes PDF 1.7 at most: PDF_2_0 asks for the newest header it can write.
        public static readonly PdfVersion PDF_2_0 = new PdfVersion(TS.PdfWriter.VERSION_1_7);

        internal readonly char Header;

        private PdfVersion(char header)
        {
            Header = header;
        }
    }

    public class PdfName
    {
        internal readonly string Value;

        public PdfName(string value)
        {
            Value = value;
        }
    }

    public class PdfDictionary
    {
    }

    public class PdfResources
    {
    }

    // A content stream of a page: here the page's under- or over-content in the stamper.
    public class PdfStream
    {
        internal readonly TS.PdfContentByte Content;

        internal PdfStream(TS.PdfContentByte content)
        {
            Content = content;
        }
    }

    public class PdfPage
    {
        internal readonly PdfDocument Document;
        internal readonly int Number;

        internal PdfPage(PdfDocument document, int number)
        {
            Document = document;
            Number = number;
        }

        public PdfStream NewContentStreamBefore()
        {
            return new PdfStream(Document.Stamper.GetUnderContent(Number));
        }
    }

    // A document opened for stamping: the reader's pages written out again, with what was added.
    public class PdfDocument
    {
        internal readonly TS.PdfStamper Stamper;
        private readonly PdfReader reader;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            this.reader = reader;
            PdfVersion version = writer.Properties.Version;
            Stamper = new TS.PdfStamper(reader.Reader, writer.Stream, version == null ? '\0' : version.Header);
        }

        public PdfPage GetFirstPage()
        {
            return GetPage(1);
        }

        public PdfPage GetPage(int pageNum)
        {
            // No range check is made here: a number below 1 or past the last page is accepted. The
            // content streams then come back null from PdfStamper.GetUnderContent and
            // GetOverContent, whereas iText throws for a page number out of range.
            return new PdfPage(this, pageNum);
        }

        public int GetNumberOfPages()
        {
            return reader.Reader.NumberOfPages;
        }

        public Geom.PageSize GetDefaultPageSize()
        {
            return Geom.PageSize.Default;
        }

        public void AddFileAttachment(string key, Filespec.PdfFileSpec fs)
        {
            Stamper.AddFileAttachment(key, fs.Spec);
        }

        public void Close()
        {
            Stamper.Close();
            reader.Reader.Close();
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        internal readonly TS.PdfFileSpecification Spec;

        private PdfFileSpec(TS.PdfFileSpecification spec)
        {
            Spec = spec;
        }

        // The file parameters and the PDF 2.0 relationship are not written (iTextSharp writes PDF 1.7).
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description, string fileDisplay, PdfName mimeType, PdfDictionary fileParameter, PdfName afRelationshipValue)
        {
            TS.PdfFileSpecification spec = TS.PdfFileSpecification.FileEmbedded(doc.Stamper.Writer, fileDisplay, fileDisplay, fileStore, true, mimeType?.Value, null);
            if (description != null)
            {
                spec.Put(TS.PdfName.Desc, new TS.PdfString(description, TS.PdfObject.TEXT_UNICODE));
            }
            return new PdfFileSpec(spec);
        }
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float? FillOpacity;

        public PdfExtGState SetFillOpacity(float fillingAlpha)
        {
            FillOpacity = fillingAlpha;
            return this;
        }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    public class PdfCanvas
    {
        internal readonly TS.PdfContentByte Content;
        internal Colors.Color FillColor;

        /// <summary>
        /// resources and document are not used here; everything drawn goes straight into the
        /// stamper content held by contentStream.
        /// </summary>
        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
        {
            Content = contentStream.Content;
        }

        public PdfCanvas(PdfPage page)
        {
            Content = page.Document.Stamper.GetOverContent(page.Number);
        }

        public PdfCanvas SetFillColor(Colors.Color color)
        {
            FillColor = color;
            Content.SetColorFill(color.ToBaseColor());
            return this;
        }

        public PdfCanvas SaveState()
        {
            Content.SaveState();
            return this;
        }

        public PdfCanvas RestoreState()
        {
            Content.RestoreState();
            return this;
        }

        public PdfCanvas SetExtGState(Extgstate.PdfExtGState extGState)
        {
            TS.PdfGState state = new TS.PdfGState();
            if (extGState.FillOpacity.HasValue)
            {
                state.FillOpacity = extGState.FillOpacity.Value;
            }
            Content.SetGState(state);
            return this;
        }
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        private readonly int red, green, blue;

        internal Color(int red, int green, int blue)
        {
            this.red = red;
            this.green = green;
            this.blue = blue;
        }

        internal iTextSharp.text.BaseColor ToBaseColor()
        {
            return new iTextSharp.text.BaseColor(red, green, blue);
        }
    }

    public static class ColorConstants
    {
        public static readonly Color RED = new Color(255, 0, 0);
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        internal readonly float Width, Height;

        internal Rectangle(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public class PageSize : Rectangle
    {
        // A4, the default page size of an iText document.
        internal static readonly PageSize Default = new PageSize(595, 842);

        private PageSize(float width, float height) : base(width, height)
        {
        }
    }
}

namespace iText.IO.Font
{
    public class FontProgram
    {
        internal readonly TS.BaseFont Font;

        internal FontProgram(TS.BaseFont font)
        {
            Font = font;
        }
    }

    public static class FontProgramFactory
    {
        // A font file (embedded, any script) or the name of one of the 14 standard PDF fonts.
        public static FontProgram CreateFont(string fontProgram)
        {
            if (File.Exists(fontProgram))
            {
                return new FontProgram(TS.BaseFont.CreateFont(fontProgram, TS.BaseFont.IDENTITY_H, TS.BaseFont.EMBEDDED));
            }
            return new FontProgram(TS.BaseFont.CreateFont(fontProgram, TS.BaseFont.CP1252, TS.BaseFont.NOT_EMBEDDED));
        }
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly TS.BaseFont Font;

        internal PdfFont(TS.BaseFont font)
        {
            Font = font;
        }
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(IO.Font.FontProgram fontProgram)
        {
            return new PdfFont(fontProgram.Font);
        }
    }
}

namespace iText.Kernel.Utils
{
    // Placeholder: the namespace is imported (MailConverter.ImapMbox.cs) but none of its types is used.
    internal static class Placeholder
    {
    }
}
