/*
 * Runs the PDF, DOC and TXT exports end to end on one generated input folder and reads the results
 * back with PdfPig and the Open XML SDK. Export writes the messages into a new temp tree, feeds
 * the window events through ProgramRunner, and returns the in folder under the single dated output
 * folder, the printed window and the home, so each test opens files by the names the export gives
 * them. AssertCounted checks the status row and the saving log shared by every job.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace EMLConverter.Tests
{
    // The PDF, DOC and TXT jobs, run from the window on a folder of three messages: a plain one with markup in its
    // subject, an HTML one with a table, and one with an attachment that has no name, then a .txt longer than a page,
    // a .pdf and a .png.
    public class PdfJobTests
    {
        private static readonly string Notes = "Notes attachment text line." + string.Concat(Enumerable.Range(1, 80).Select(i => "\r\nNotes line " + i));
        /// <summary>
        /// Kept as bytes so the embedded and saved copies can be compared byte for byte.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAGCAIAAABxZ0isAAAAEklEQVR4nGP4z8CAFWEXpZMEADMoL9HswQX5AAAAAElFTkSuQmCC");

        /// <summary>
        /// Builds a one-page A4 PDF with one line of Helvetica text, searched for after merging.
        /// </summary>
        private static byte[] AttachedPdf()
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            builder.AddPage(PageSize.A4).AddText("Attached PDF page text", 12, new PdfPoint(50, 700), font);
            return builder.Build();
        }

        // Converts the three messages to TYPE (extra events before the destination is chosen); returns the
        // folder of the output and the window as shown.
        private static (string Dir, string Shown, string Home) Export(string type, params string[] extra)
        {
            // A new GUID in the folder name keeps concurrent runs apart.
            string root = Path.Combine(Path.GetTempPath(), "pdfjob-" + Guid.NewGuid().ToString("N"));
            string home = Path.Combine(root, "home"), input = Path.Combine(root, "in"), output = Path.Combine(root, "out");
            Directory.CreateDirectory(input);
            Directory.CreateDirectory(output);
            // Format slots: 0 the Message-ID local part, 1 From, 2 Subject, 3 weekday and day of
            // month; the day reappears in each output file name.
            const string head = "MIME-Version: 1.0\r\nMessage-ID: <{0}@example.com>\r\nFrom: {1}\r\nTo: Bob <bob@example.com>\r\nSubject: {2}\r\nDate: {3} Mar 2025 10:15:00 +0000\r\n";
            // The angle brackets in this subject are expected to become spaces in the file name,
            // giving the double spaces in "Plain hello  team".
            File.WriteAllText(Path.Combine(input, "plain.eml"), string.Format(head, "p", "Alice Sender <alice@example.com>", "Plain hello <team>", "Tue, 04") +
                "Content-Type: text/plain; charset=utf-8\r\n\r\nHello Bob, the plain body line.\r\n");
            File.WriteAllText(Path.Combine(input, "table.eml"), string.Format(head, "t", "Carol <carol@example.com>", "Quarterly table", "Wed, 05") +
                "Content-Type: text/html; charset=utf-8\r\n\r\n<html><body><h1>Report heading</h1><table border=\"1\"><tr><th>Region</th><th>Sales</th></tr>" +
                "<tr><td>North</td><td>1200</td></tr></table></body></html>\r\n");
            // Four attachment parts: one with no name, then notes.txt, report.pdf and pic.png; the
            // tests expect only the three named ones to be embedded, saved or listed.
            File.WriteAllText(Path.Combine(input, "attach.eml"), string.Format(head, "a", "Eve <eve@example.com>", "Files attached", "Thu, 06") +
                "Content-Type: multipart/mixed; boundary=\"B\"\r\n\r\n--B\r\nContent-Type: text/plain\r\n\r\nBody with three attachments.\r\n" +
                "--B\r\nContent-Type: application/octet-stream\r\nContent-Disposition: attachment\r\n\r\nno name\r\n" +
                "--B\r\nContent-Type: text/plain; name=\"notes.txt\"\r\nContent-Disposition: attachment; filename=\"notes.txt\"\r\n\r\n" + Notes + "\r\n" +
                "--B\r\nContent-Type: application/pdf\r\nContent-Disposition: attachment; filename=\"report.pdf\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(AttachedPdf(), Base64FormattingOptions.InsertLineBreaks) + "\r\n" +
                "--B\r\nContent-Type: image/png\r\nContent-Disposition: attachment; filename=\"pic.png\"\r\nContent-Transfer-Encoding: base64\r\n\r\n" +
                Convert.ToBase64String(Png) + "\r\n--B--\r\n");
            // extra goes between picking the type and choosing the destination, so option boxes
            // are set before the export starts.
            string[] events = new[] { "choose " + input, "click Tab1AddFolder", "click NextButton", "wait", "click NextButton", "pick PopupExportType " + type }
                .Concat(extra).Concat(new[] { "choose " + output, "click Tab3Box2DestBrowseButton", "click NextButton", "wait", "show" }).ToArray();
            string shown = ProgramRunner.Run(home, events);
            // Single fails if the job made no dated folder or more than one.
            return (Path.Combine(Directory.GetDirectories(output).Single(), "in"), shown, home);
        }

        // The words of a page, one space apart.
        private static string Text(Page page) => string.Join(" ", page.GetWords().Select(w => w.Text));

        /// <summary>
        /// Every job must show 3 | 3 | 0 for in and write both 3/3 and 0/3 to SavingLog.txt under
        /// the home's Desktop.
        /// </summary>
        private static void AssertCounted(string shown, string home)
        {
            Assert.Contains("0: in | 3 | 3 | 0 |", shown);
            string log = File.ReadAllText(Path.Combine(home, "Desktop", "Fendatix", "EMLConverter", "SavingLog.txt"));
            Assert.Contains("3/3", log);
            Assert.Contains("0/3", log);
        }

        [Fact]
        public void PdfJobWritesOnePdfPerMessageWithItsTextAttachmentsAndDemoWatermark()
        {
            var (dir, shown, home) = Export("PDF");
            AssertCounted(shown, home);
            // One PDF per message.
            Assert.Equal(3, Directory.GetFiles(dir, "*.pdf").Length);
            using (var pdf = PdfDocument.Open(Path.Combine(dir, "Plain hello  team  04.03.2025.pdf")))
            {
                // The Creator metadata is pinned to the renderer string the export is expected to
                // stamp.
                Assert.Equal("wkhtmltopdf 0.12.6", pdf.Information.Creator);
                string text = Text(pdf.GetPage(1));
                // Inside the document the subject keeps its brackets, though the file name lost
                // them.
                Assert.Contains("Subject: Plain hello <team>", text);
                Assert.Contains("alice@example.com", text);
                Assert.Contains("the plain body line", text);
                // The watermark is checked on the page's raw Text rather than on the joined words.
                Assert.Contains("EML Converter Demo - Evaluation Version", pdf.GetPage(1).Text);
            }
            using (var pdf = PdfDocument.Open(Path.Combine(dir, "Quarterly table 05.03.2025.pdf")))
            {
                Assert.Contains("Report heading", Text(pdf.GetPage(1)));
                Assert.Contains("North", Text(pdf.GetPage(1)));
            }
            using (var pdf = PdfDocument.Open(Path.Combine(dir, "Files attached 06.03.2025.pdf")))
            {
                // Without the attachment options the attachments stay embedded files and add no
                // pages.
                Assert.Equal(1, pdf.NumberOfPages);
                Assert.True(pdf.Advanced.TryGetEmbeddedFiles(out var files));
                // The unnamed part is left out of the embedded files.
                Assert.Equal(new[] { "notes.txt", "pic.png", "report.pdf" }, files.Select(f => f.Name).OrderBy(n => n));
                Assert.Equal(Png, files.Single(f => f.Name == "pic.png").Bytes);
            }
        }

        [Fact]
        public void PdfAttachmentOptionsMergeTheAttachmentsAsPagesAndSaveThemBeside()
        {
            var (dir, shown, home) = Export("PDF", "check Tab3PdfAtt on", "check Tab3PdfSaveAtt on");
            AssertCounted(shown, home);
            using (var pdf = PdfDocument.Open(Path.Combine(dir, "Files attached 06.03.2025.pdf")))
            {
                // Merging adds the attachments as pages; the notes text runs past a page, so both
                // its first and its last line are searched for.
                Assert.Equal(5, pdf.NumberOfPages);
                string[] texts = pdf.GetPages().Select(Text).ToArray();
                Assert.Contains(texts, t => t.Contains("Attached PDF page text"));
                Assert.Contains(texts, t => t.Contains("Notes attachment text line."));
                Assert.Contains(texts, t => t.Contains("Notes line 80"));
                Assert.Contains(pdf.GetPages(), p => p.GetImages().Any());
                // Merging keeps the three embedded copies as well.
                Assert.True(pdf.Advanced.TryGetEmbeddedFiles(out var files) && files.Count == 3);
            }
            // Saved separately, the attachments go into a folder beside the PDF named with the
            // PDF's base name.
            string beside = Path.Combine(dir, "Files attached 06.03.2025");
            Assert.Equal(new[] { "notes.txt", "pic.png", "report.pdf" }, Directory.GetFiles(beside).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(beside, "pic.png")));
            // A message without attachments still gives a one-page PDF with the options on.
            Assert.Equal(1, PdfDocument.Open(Path.Combine(dir, "Plain hello  team  04.03.2025.pdf")).NumberOfPages);
        }

        [Fact]
        public void DocJobWritesOneWordDocumentPerMessageWithHeadersAndBody()
        {
            var (dir, shown, home) = Export("DOC");
            AssertCounted(shown, home);
            Assert.Equal(3, Directory.GetFiles(dir, "*.docx").Length);
            using (var word = WordprocessingDocument.Open(Path.Combine(dir, "Quarterly table 05.03.2025.docx"), false))
            {
                // InnerText joins all text of the body, so the table cell 1200 must survive the
                // HTML to Word conversion.
                string text = word.MainDocumentPart.Document.Body.InnerText;
                Assert.Contains("Subject: Quarterly table", text);
                Assert.Contains("carol@example.com", text);
                Assert.Contains("Report heading", text);
                Assert.Contains("1200", text);
            }
            using (var word = WordprocessingDocument.Open(Path.Combine(dir, "Plain hello  team  04.03.2025.docx"), false))
                Assert.Contains("Subject: Plain hello <team>", word.MainDocumentPart.Document.Body.InnerText);
            // The DOC job saves the named text attachment beside the documents with its text
            // unchanged.
            Assert.Equal(Notes, File.ReadAllText(Path.Combine(dir, "notes.txt")));
        }

        [Fact]
        public void TxtJobWritesOneTextFilePerMessageWithHeadersAndBody()
        {
            var (dir, shown, home) = Export("TXT");
            AssertCounted(shown, home);
            // The ? in the pattern matches the single varying digit of the day, so exactly the
            // three message files count.
            Assert.Equal(3, Directory.GetFiles(dir, "* 0?.03.2025.txt").Length);
            string text = File.ReadAllText(Path.Combine(dir, "Files attached 06.03.2025.txt"));
            Assert.Contains("Subject : Files attached", text);
            // The TXT header puts a space before each colon and quotes the sender's display name
            // before the bare address.
            Assert.Contains("From : \"Eve\" eve@example.com", text);
            // Attachments are listed in message order, "; " apart, with the unnamed part left out.
            Assert.Contains("Attachments: notes.txt; report.pdf; pic.png", text);
            Assert.Contains("Body with three attachments.", text);
            Assert.Equal(Notes, File.ReadAllText(Path.Combine(dir, "notes.txt")));
        }
    }
}
