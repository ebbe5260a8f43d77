// Stand-in for Syncfusion Essential PDF (Syncfusion.Pdf, .Pdf.Graphics, Syncfusion.Drawing): not Syncfusion's code;
// writes pages of text and images and merges PDFs through iTextSharp.LGPLv2.Core (PdfWriter, ColumnText, PdfCopy).
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Drawing;
using Syncfusion.Pdf.Graphics;
using T = iTextSharp.text;
using TS = iTextSharp.text.pdf;

namespace Syncfusion.Drawing
{
    public struct SizeF
    {
        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }

    public struct RectangleF
    {
        public RectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; }
        public float Y { get; }
        public float Width { get; }
        public float Height { get; }
    }
}

namespace Syncfusion.Pdf
{
    public abstract class PdfDocumentBase
    {
        internal readonly List<PdfPage> PageList = new List<PdfPage>();
        internal readonly List<IDisposable> Owned = new List<IDisposable>();

        // obj is disposed when the document is closed (a merged source stream, read up to the save).
        public void DisposeOnClose(IDisposable obj)
        {
            Owned.Add(obj);
        }

        // Appends every page of the PDF read from src; its embedded files go along when dest is saved.
        public static void Merge(PdfDocumentBase dest, Stream src)
        {
            MemoryStream bytes = new MemoryStream();
            src.CopyTo(bytes);
            TS.PdfReader reader = new TS.PdfReader(bytes.ToArray());
            for (int i = 1; i <= reader.NumberOfPages; i++)
            {
                dest.PageList.Add(new PdfPage(reader, i));
            }
        }
    }

    public class PdfDocument : PdfDocumentBase
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageCollection Pages { get; }

        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();

        public void Save(Stream stream)
        {
            T.Document document = new T.Document();
            TS.PdfCopy copy = new TS.PdfCopy(document, stream);
            copy.CloseStream = false;
            document.Open();
            HashSet<TS.PdfReader> sources = new HashSet<TS.PdfReader>();
            foreach (PdfPage page in PageList)
            {
                TS.PdfReader reader = page.Source ?? page.Render();
                // A drawn page gives more than one where paginated text runs over.
                int last = page.Source == null ? reader.NumberOfPages : page.SourcePage;
                for (int i = page.SourcePage; i <= last; i++)
                {
                    copy.AddPage(copy.GetImportedPage(reader, i));
                }
                if (page.Source != null && sources.Add(page.Source))
                {
                    CopyEmbeddedFiles(page.Source, copy);
                }
            }
            document.Close();
        }

        private static void CopyEmbeddedFiles(TS.PdfReader reader, TS.PdfWriter writer)
        {
            TS.PdfDictionary names = reader.Catalog.GetAsDict(TS.PdfName.Names);
            TS.PdfDictionary tree = names?.GetAsDict(TS.PdfName.Embeddedfiles);
            if (tree == null)
            {
                return;
            }
            foreach (KeyValuePair<string, TS.PdfObject> entry in TS.PdfNameTree.ReadTree(tree))
            {
                TS.PdfDictionary spec = (TS.PdfDictionary)TS.PdfReader.GetPdfObject(entry.Value);
                TS.PrStream file = (TS.PrStream)TS.PdfReader.GetPdfObject(spec.GetAsDict(TS.PdfName.EF).Get(TS.PdfName.F));
                string name = (spec.GetAsString(TS.PdfName.Uf) ?? spec.GetAsString(TS.PdfName.F))?.ToUnicodeString() ?? entry.Key;
                writer.AddFileAttachment(entry.Key, TS.PdfReader.GetStreamBytes(file), name, name);
            }
        }

        public void Close()
        {
            Close(false);
        }

        // Releases the pages, the merged documents they were read from, and what DisposeOnClose was given.
        public void Close(bool completely)
        {
            foreach (PdfPage page in PageList)
            {
                page.Source?.Close();
            }
            PageList.Clear();
            foreach (IDisposable obj in Owned)
            {
                obj.Dispose();
            }
            Owned.Clear();
        }
    }

    public class PdfPageSettings
    {
        public PdfMargins Margins { get; } = new PdfMargins();

        // A4 in points, Syncfusion's default page size.
        internal SizeF Size = new SizeF(595, 842);
    }

    public class PdfPageCollection
    {
        private readonly PdfDocument document;

        internal PdfPageCollection(PdfDocument document)
        {
            this.document = document;
        }

        public PdfPage Add()
        {
            PdfPageSettings settings = document.PageSettings;
            PdfPage page = new PdfPage(settings.Size, settings.Margins.Left, settings.Margins.Top, settings.Margins.Right, settings.Margins.Bottom);
            document.PageList.Add(page);
            return page;
        }
    }

    // A page drawn here (a list of drawing steps, written when the document is saved) or one taken from a merged PDF.
    public class PdfPage
    {
        internal readonly TS.PdfReader Source;
        internal readonly int SourcePage = 1;
        private readonly SizeF size;
        private readonly float left, top, right, bottom;
        private readonly List<Action<TS.PdfContentByte>> steps = new List<Action<TS.PdfContentByte>>();

        internal PdfPage(TS.PdfReader source, int sourcePage)
        {
            Source = source;
            SourcePage = sourcePage;
        }

        internal PdfPage(SizeF size, float left, float top, float right, float bottom)
        {
            this.size = size;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            Graphics = new PdfGraphics(this);
        }

        public PdfGraphics Graphics { get; }

        public SizeF GetClientSize()
        {
            return new SizeF(size.Width - left - right, size.Height - top - bottom);
        }

        // Adds a step that draws in the client area: x, y from its top left corner, downwards as in Syncfusion.
        internal void Draw(RectangleF bounds, Action<TS.PdfContentByte, T.Rectangle> step)
        {
            float llx = left + bounds.X;
            float ury = size.Height - top - bounds.Y;
            T.Rectangle area = new T.Rectangle(llx, ury - bounds.Height, llx + bounds.Width, ury);
            steps.Add(content => step(content, area));
        }

        // Writes the drawing steps as a one-page PDF, to be copied into the saved document.
        internal TS.PdfReader Render()
        {
            MemoryStream output = new MemoryStream();
            T.Document document = new T.Document(new T.Rectangle(size.Width, size.Height), 0, 0, 0, 0);
            TS.PdfWriter writer = TS.PdfWriter.GetInstance(document, output);
            document.Open();
            writer.PageEmpty = false;
            foreach (Action<TS.PdfContentByte> step in steps)
            {
                step(writer.DirectContent);
            }
            document.Close();
            return new TS.PdfReader(output.ToArray());
        }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public class PdfMargins
    {
        internal float Left = 40, Top = 40, Right = 40, Bottom = 40;

        public float All
        {
            set
            {
                Left = Top = Right = Bottom = value;
            }
        }
    }

    public class PdfGraphics
    {
        private readonly PdfPage page;

        internal PdfGraphics(PdfPage page)
        {
            this.page = page;
        }

        public void DrawImage(PdfImage image, RectangleF rectangle)
        {
            T.Image picture = image.Picture;
            page.Draw(rectangle, (content, area) =>
            {
                picture.ScaleAbsolute(area.Width, area.Height);
                picture.SetAbsolutePosition(area.Left, area.Bottom);
                content.AddImage(picture);
            });
        }

        // Draws the image at its physical size (pixels at the image's resolution, 96 dpi when it gives none).
        public void DrawImage(PdfImage image, float x, float y)
        {
            T.Image picture = image.Picture;
            float width = picture.Width * 72f / (picture.DpiX > 0 ? picture.DpiX : 96);
            float height = picture.Height * 72f / (picture.DpiY > 0 ? picture.DpiY : 96);
            DrawImage(image, new RectangleF(x, y, width, height));
        }

        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            DrawImage(image, new RectangleF(x, y, width, height));
        }
    }

    public enum PdfFontFamily
    {
        Helvetica
    }

    public abstract class PdfFont
    {
        internal TS.BaseFont BaseFont;
        internal float Size;
    }

    public class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size)
        {
            BaseFont = TS.BaseFont.CreateFont(fontFamily.ToString(), TS.BaseFont.CP1252, TS.BaseFont.NOT_EMBEDDED);
            Size = size;
        }
    }

    public enum PdfLayoutType
    {
        OnePage,
        Paginate
    }

    public enum PdfLayoutBreakType
    {
        FitElement
    }

    public class PdfLayoutFormat
    {
        public PdfLayoutType Layout { get; set; }
        /// <summary>
        /// Break is stored but never read; the text layout in PdfTextElement.Draw depends only on
        /// Layout.
        /// </summary>
        public PdfLayoutBreakType Break { get; set; }
    }

    public class PdfTextLayoutResult
    {
    }

    public class PdfTextElement
    {
        private readonly string text;
        private readonly PdfFont font;

        public PdfTextElement(string text, PdfFont font)
        {
            this.text = text;
            this.font = font;
        }

        // Lays the text out in the bounds, wrapping lines; with OnePage, what does not fit is left out; with Paginate,
        // it goes on in the same bounds of new pages.
        public PdfTextLayoutResult Draw(PdfPage page, RectangleF layoutRectangle, PdfLayoutFormat format)
        {
            T.Phrase phrase = new T.Phrase(text.Replace("\r\n", "\n"), new T.Font(font.BaseFont, font.Size));
            page.Draw(layoutRectangle, (content, area) =>
            {
                TS.ColumnText column = new TS.ColumnText(content);
                column.SetSimpleColumn(phrase, area.Left, area.Bottom, area.Right, area.Top, font.Size * 1.2f, T.Element.ALIGN_LEFT);
                int status = column.Go();
                while (format.Layout == PdfLayoutType.Paginate && TS.ColumnText.HasMoreText(status))
                {
                    // The extra pages are made inside this page's own rendered PDF when the
                    // document is saved, so they never appear in the document's Pages collection.
                    // Save still copies every page of that rendered PDF. In Syncfusion, paginated
                    // text adds its new pages to the document's page collection.
                    content.PdfDocument.NewPage();
                    column.SetSimpleColumn(area.Left, area.Bottom, area.Right, area.Top);
                    status = column.Go();
                }
            });
            // The result always comes back empty: no page and no bounds of the last line are
            // reported, unlike Syncfusion's PdfTextLayoutResult, which carries them.
            return new PdfTextLayoutResult();
        }
    }

    public abstract class PdfImage
    {
        internal abstract T.Image Picture { get; }

        public int Width => (int)Picture.Width;
        public int Height => (int)Picture.Height;

        public static PdfImage FromStream(Stream stream)
        {
            return new PdfBitmap(stream);
        }

        internal static byte[] ReadAll(Stream stream)
        {
            MemoryStream bytes = new MemoryStream();
            stream.CopyTo(bytes);
            return bytes.ToArray();
        }
    }

    // JPEG, PNG, GIF, BMP (the first frame of a GIF).
    public class PdfBitmap : PdfImage
    {
        private readonly T.Image picture;

        public PdfBitmap(Stream stream)
        {
            picture = T.Image.GetInstance(ReadAll(stream));
        }

        internal override T.Image Picture => picture;
    }

    public class PdfTiffImage : PdfImage
    {
        private readonly TS.RandomAccessFileOrArray tiff;
        private T.Image frame;

        public PdfTiffImage(Stream stream)
        {
            tiff = new TS.RandomAccessFileOrArray(ReadAll(stream));
            FrameCount = TS.codec.TiffImage.GetNumberOfPages(tiff);
            ActiveFrame = 0;
        }

        public int FrameCount { get; }

        public int ActiveFrame
        {
            set
            {
                frame = TS.codec.TiffImage.GetTiffImage(tiff, value + 1);
            }
        }

        internal override T.Image Picture => frame;
    }
}

namespace Syncfusion.Pdf.Parsing
{
    // Placeholder: the namespace is imported (MailConverter.Pdf.cs) but none of its types is used.
    internal static class Placeholder
    {
    }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        internal static string LicenseKey;

        // Stores the key; it unlocks nothing.
        public static void RegisterLicense(string licenseKey)
        {
            LicenseKey = licenseKey;
        }
    }
}
