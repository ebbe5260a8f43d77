// Stand-in for iText 7 pdfHTML (iText.Html2pdf): not iText's code; lays out HTML (text, headings, lists,
// tables, line breaks, local images) as A4 pages through iTextSharp.LGPLv2.Core's HtmlWorker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.html.simpleparser;
using T = iTextSharp.text;
using TS = iTextSharp.text.pdf;

namespace iText.Html2pdf
{
    public class ConverterProperties
    {
        internal Layout.Font.FontProvider FontProvider;

        public ConverterProperties SetFontProvider(Layout.Font.FontProvider fontProvider)
        {
            FontProvider = fontProvider;
            return this;
        }
    }

    public static class HtmlConverter
    {
        public static void ConvertToPdf(Stream htmlStream, Stream pdfStream, ConverterProperties converterProperties)
        {
            ConvertToPdf(new StreamReader(htmlStream, Encoding.UTF8).ReadToEnd(), pdfStream, converterProperties);
        }

        // Writes the PDF to pdfStream and closes it, as iText does.
        public static void ConvertToPdf(string html, Stream pdfStream, ConverterProperties converterProperties)
        {
            if (converterProperties?.FontProvider != null && !converterProperties.FontProvider.HasFonts)
            {
                throw new InvalidOperationException("Font Provider contains zero fonts. At least one font shall be present");
            }
            StyleSheet styles = new StyleSheet();
            for (int i = 1; i <= 6; i++)
            {
                styles.LoadTagStyle("h" + i, "size", FontPoints[6 - i] + "pt");
            }
            html = Simplify(html);
            List<T.IElement> elements;
            try
            {
                elements = HtmlWorker.ParseToList(new StringReader(html), styles);
                if (elements.Exists(e => e is IncCell || e is IncTable))
                {
                    throw new FormatException("a table cell outside a table row");
                }
            }
            catch (Exception)
            {
                // HtmlWorker fails on table markup that does not nest; then each row is laid out as a line.
                html = Regex.Replace(html, @"</?(table|thead|tbody|tfoot|caption)\b[^>]*>|</t[dhr]\s*>", "", Options);
                html = Regex.Replace(html, @"<tr\b[^>]*>", "<br>", Options);
                elements = HtmlWorker.ParseToList(new StringReader(Regex.Replace(html, @"<t[dh]\b[^>]*>", "&nbsp; ", Options)), styles);
            }
            T.Document document = new T.Document(T.PageSize.A4, 36, 36, 36, 36);
            TS.PdfWriter writer = TS.PdfWriter.GetInstance(document, pdfStream);
            document.Open();
            writer.PageEmpty = false;
            foreach (T.IElement element in elements)
            {
                document.Add(element);
            }
            document.Close();
        }

        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        // The point sizes of HTML font sizes 1 to 7 (h1 is size 6). HtmlWorker would take "6" as 6 points.
        private static readonly int[] FontPoints = { 8, 10, 12, 14, 18, 24, 36 };

        // Leaves what HtmlWorker lays out: drops comments, scripts, styles, the title and the document tags (text
        // written in the head stays, as a browser shows it); reads "</br>" as "<br>" as browsers do; draws rules
        // across the page; gives HTML font sizes in points; drops images that are not local files (cid: and web
        // images cannot be loaded here) and lays the others out as blocks at the left margin (HtmlWorker lets an
        // image inside a line overlap the text above it).
        private static string Simplify(string html)
        {
            html = Regex.Replace(html, @"<!--.*?-->|<!DOCTYPE[^>]*>|<(script|style|title)\b[^>]*>.*?</\1\s*>|</?(html|head|body|meta|link|base)\b[^>]*>", "", Options);
            html = Regex.Replace(html, @"</br\s*>", "<br>", Options);
            html = Regex.Replace(html, @"<hr\b(?![^>]*\bwidth)", "<hr width=\"100%\"", Options);
            html = Regex.Replace(html, @"(<font\b[^>]*\bsize\s*=\s*[""']?)([+-]?)(\d)(?![\w.%])", m =>
            {
                int size = int.Parse(m.Groups[3].Value) * (m.Groups[2].Value == "-" ? -1 : 1) + (m.Groups[2].Value == "" ? 0 : 3);
                return m.Groups[1].Value + FontPoints[Math.Clamp(size, 1, 7) - 1] + "pt";
            }, Options);
            return Regex.Replace(html, @"<img\b[^>]*>", m =>
            {
                Match src = Regex.Match(m.Value, @"\bsrc\s*=\s*[""']?([^""'\s>]+)", Options);
                return src.Success && File.Exists(src.Groups[1].Value) ? "<img align=\"left\"" + Regex.Replace(m.Value.Substring(4), @"\balign\s*=\s*[""']?\w*[""']?", "", Options) : "";
            }, Options);
        }
    }
}

namespace iText.Html2pdf.Resolver.Font
{
    public class DefaultFontProvider : Layout.Font.FontProvider
    {
        private readonly bool standardPdfFonts, shippedFonts, systemFonts;

        // The converter lays text out in the standard PDF fonts; as in iText, a provider given none
        // of the three font sets has no font at all.
        public DefaultFontProvider(bool registerStandardPdfFonts, bool registerShippedFonts, bool registerSystemFonts)
        {
            standardPdfFonts = registerStandardPdfFonts;
            shippedFonts = registerShippedFonts;
            systemFonts = registerSystemFonts;
        }

        internal override bool HasFonts => standardPdfFonts || shippedFonts || systemFonts;
    }
}
