// Stand-in for iText 7 layout (iText.Layout.*): not iText's code; draws a paragraph of text on a page
// canvas through iTextSharp.LGPLv2.Core (ColumnText.ShowTextAligned).
using System;
using iText.Kernel.Pdf.Canvas;
using T = iTextSharp.text;
using TS = iTextSharp.text.pdf;

namespace iText.Layout
{
    public class Document
    {
        internal readonly Kernel.Pdf.PdfDocument Pdf;

        public Document(Kernel.Pdf.PdfDocument pdfDoc)
        {
            Pdf = pdfDoc;
        }
    }

    public class Canvas
    {
        private readonly PdfCanvas canvas;

        // The text is placed at absolute page coordinates, so the root area does not bound it.
        public Canvas(PdfCanvas pdfCanvas, Kernel.Geom.Rectangle rootArea)
        {
            canvas = pdfCanvas;
        }

        // Draws the paragraph with its reference point at (x, y), turned by radAngle (radians).
        public Canvas ShowTextAligned(Element.Paragraph p, float x, float y, int pageNumber, Properties.TextAlignment? textAlign, Properties.VerticalAlignment? vertAlign, float radAngle)
        {
            TS.BaseFont baseFont = p.Font == null ? TS.BaseFont.CreateFont(TS.BaseFont.HELVETICA, TS.BaseFont.CP1252, TS.BaseFont.NOT_EMBEDDED) : p.Font.Font;
            T.Font font = new T.Font(baseFont, p.FontSize, T.Font.NORMAL, canvas.FillColor?.ToBaseColor());
            int align = textAlign == Properties.TextAlignment.LEFT ? T.Element.ALIGN_LEFT : textAlign == Properties.TextAlignment.RIGHT ? T.Element.ALIGN_RIGHT : T.Element.ALIGN_CENTER;
            // Move the baseline so that the text's top or middle lies on y (BOTTOM keeps the baseline there), across the turned text.
            float shift = 0;
            if (vertAlign == Properties.VerticalAlignment.TOP)
            {
                shift = baseFont.GetFontDescriptor(TS.BaseFont.ASCENT, p.FontSize);
            }
            else if (vertAlign == Properties.VerticalAlignment.MIDDLE)
            {
                shift = baseFont.GetFontDescriptor(TS.BaseFont.ASCENT, p.FontSize) / 2;
            }
            double angle = radAngle % (2 * Math.PI);
            float bx = x + shift * (float)Math.Sin(angle);
            float by = y - shift * (float)Math.Cos(angle);
            TS.ColumnText.ShowTextAligned(canvas.Content, align, new T.Phrase(p.Text, font), bx, by, (float)(angle * 180 / Math.PI));
            return this;
        }
    }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        internal Kernel.Font.PdfFont Font;
        internal float FontSize = 12;

        public Paragraph(string text)
        {
            Text = text;
        }

        public Paragraph SetFont(Kernel.Font.PdfFont font)
        {
            Font = font;
            return this;
        }

        public Paragraph SetFontSize(float fontSize)
        {
            FontSize = fontSize;
            return this;
        }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment
    {
        LEFT,
        CENTER,
        RIGHT
    }

    public enum VerticalAlignment
    {
        TOP,
        MIDDLE,
        BOTTOM
    }
}

namespace iText.Layout.Font
{
    public class FontProvider
    {
        // Whether the provider offers the HTML converter any font.
        internal virtual bool HasFonts => false;
    }
}
