// Stand-in for Aspose.Words (Document, loading and saving options, License): not Aspose's code. Loads HTML
// (asking the resource callback about images and style sheets), saves its text as a Word document through
// DocumentFormat.OpenXml (a paragraph per block, a table row as one paragraph with its cells split by tabs),
// as plain text, or as PDF through the iText stand-in's HTML converter.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public enum LoadFormat
    {
        Html
    }

    public enum SaveFormat
    {
        Docx,
        Pdf,
        Text
    }

    public class License
    {
        internal byte[] Data;

        // Stores the licence; it unlocks nothing.
        public void SetLicense(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            Data = copy.ToArray();
        }
    }

    public class Document
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private readonly string html;

        /// <summary>
        /// Without options the stream is always read as HTML, whereas Aspose.Words detects its
        /// format.
        /// </summary>
        public Document(Stream stream) : this(stream, new HtmlLoadOptions())
        {
        }

        // Reads the whole stream from its start, as Aspose.Words does.
        public Document(Stream stream, HtmlLoadOptions loadOptions)
        {
            stream.Position = 0;
            string text = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            IResourceLoadingCallback callback = loadOptions.ResourceLoadingCallback;
            html = callback == null ? text : Regex.Replace(text, @"<img\b[^>]*>|<link\b[^>]*stylesheet[^>]*>", m =>
            {
                ResourceType type = m.Value.StartsWith("<l", System.StringComparison.OrdinalIgnoreCase) ? ResourceType.CssStyleSheet : ResourceType.Image;
                return callback.ResourceLoading(new ResourceLoadingArgs(type)) == ResourceLoadingAction.Skip ? "" : m.Value;
            }, Options);
        }

        public SaveOutputParameters Save(string fileName, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Pdf)
            {
                iText.Html2pdf.HtmlConverter.ConvertToPdf(html, new FileStream(fileName, FileMode.Create, FileAccess.Write), new iText.Html2pdf.ConverterProperties());
            }
            else if (saveFormat == SaveFormat.Text)
            {
                File.WriteAllText(fileName, string.Join("\r\n", Blocks()) + "\r\n");
            }
            else
            {
                using (WordprocessingDocument word = WordprocessingDocument.Create(fileName, WordprocessingDocumentType.Document))
                {
                    W.Body body = new W.Body();
                    foreach (string block in Blocks())
                    {
                        W.Run run = new W.Run();
                        string[] cells = block.Split('\t');
                        for (int i = 0; i < cells.Length; i++)
                        {
                            if (i > 0)
                            {
                                run.Append(new W.TabChar());
                            }
                            run.Append(new W.Text(cells[i]) { Space = SpaceProcessingModeValues.Preserve });
                        }
                        body.Append(new W.Paragraph(run));
                    }
                    word.AddMainDocumentPart().Document = new W.Document(body);
                }
            }
            return new SaveOutputParameters();
        }

        // The text of the HTML as blocks: a block tag or table row ends a block when it has text, a line break
        // always does; table cells are split by tabs; white space is collapsed except inside <pre>.
        private List<string> Blocks()
        {
            string source = Regex.Replace(html, @"<!--.*?-->|<!DOCTYPE[^>]*>|<(script|style|title)\b[^>]*>.*?</\1\s*>", "", Options);
            List<string> blocks = new List<string>();
            StringBuilder current = new StringBuilder();
            int pre = 0;
            foreach (Match m in Regex.Matches(source, @"<(/?)([a-z0-9]+)[^>]*>|[^<]+|<", Options))
            {
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                if (!m.Groups[2].Success)
                {
                    string text = WebUtility.HtmlDecode(m.Value).Replace('\u00a0', ' ');
                    if (pre > 0)
                    {
                        string[] lines = text.Replace("\r\n", "\n").Split('\n');
                        for (int i = 0; i < lines.Length; i++)
                        {
                            if (i > 0)
                            {
                                blocks.Add(current.ToString());
                                current.Clear();
                            }
                            current.Append(lines[i]);
                        }
                    }
                    else
                    {
                        text = Regex.Replace(text, @"\s+", " ");
                        current.Append(current.Length == 0 || current[current.Length - 1] == ' ' || current[current.Length - 1] == '\t' ? text.TrimStart() : text);
                    }
                }
                else if (tag == "br")
                {
                    blocks.Add(current.ToString().TrimEnd());
                    current.Clear();
                }
                else if ((tag == "td" || tag == "th") && !closing && current.Length > 0)
                {
                    current.Append('\t');
                }
                else if (Regex.IsMatch(tag, "^(p|div|h[1-6]|li|ul|ol|tr|table|hr|pre|blockquote|dt|dd|address|center)$"))
                {
                    if (tag == "pre")
                    {
                        pre += closing ? -1 : 1;
                    }
                    if (current.ToString().Trim().Length > 0)
                    {
                        blocks.Add(current.ToString().TrimEnd());
                    }
                    current.Clear();
                }
            }
            if (current.ToString().Trim().Length > 0)
            {
                blocks.Add(current.ToString().TrimEnd());
            }
            return blocks;
        }
    }
}

namespace Aspose.Words.Loading
{
    public class HtmlLoadOptions
    {
        public LoadFormat LoadFormat { get; set; } = LoadFormat.Html;

        // Kept for the caller; no INCLUDEPICTURE fields are made, as images are not loaded here.
        public bool PreserveIncludePictureField { get; set; }

        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }
    }

    public interface IResourceLoadingCallback
    {
        ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args);
    }

    /// <summary>
    /// Carries only the resource type, where Aspose.Words also gives the resource's URI.
    /// </summary>
    public class ResourceLoadingArgs
    {
        internal ResourceLoadingArgs(ResourceType resourceType)
        {
            ResourceType = resourceType;
        }

        public ResourceType ResourceType { get; }
    }

    public enum ResourceType
    {
        Image,
        CssStyleSheet
    }

    public enum ResourceLoadingAction
    {
        Default,
        Skip
    }
}

namespace Aspose.Words.Saving
{
    public class SaveOptions
    {
        private SaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
        }

        internal SaveFormat SaveFormat { get; }

        public static SaveOptions CreateSaveOptions(SaveFormat saveFormat)
        {
            return new SaveOptions(saveFormat);
        }
    }

    public class SaveOutputParameters
    {
    }
}

namespace Aspose.Words.Tables
{
    // Placeholder: the namespace is imported (MailConverter.WatermarkCsvHelpers.cs) but none of its types is used.
    internal static class Placeholder
    {
    }
}

namespace Aspose.Words.Layout
{
    // Placeholder: the namespace is imported (MailConverter.ImapMbox.cs) but none of its types is used.
    internal static class Placeholder
    {
    }
}
