/*
 * Drives the window through ProgramRunner to test each step of the wizard: the exit confirmation,
 * the start state, tab 1's list, tab 2's scan and check states, tab 3's options and destination,
 * Back, and the links handed to the opener. The printout echoes each event after "> ", prints each
 * alert as level, title, message and buttons with the chosen one after "->", and prints the window
 * or one control on show. Home builds a temp folder that is HOME and holds the input and output;
 * several tests split the printout on "> show" to look at each snapshot alone.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace EMLConverter.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// The exit confirmation as printed; tests append " -&gt; No" or " -&gt; Exit" for the
        /// chosen button.
        /// </summary>
        const string ExitAlert = "alert Warning: Exit Application | Are you sure, you want to exit the application? | [No, Exit]";
        /// <summary>
        /// Printed with an empty message between the pipes and OK already chosen.
        /// </summary>
        const string NothingSelected = "alert Warning: You have not selected any files or folders. |  | [OK] -> OK";

        // A temp home with `in/a.eml`, `in/sub/b.eml` and an empty `out` (and whatever else the test adds).
        static string Home()
        {
            // One unique temp folder serves as HOME and holds input and output alike.
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;
            Directory.CreateDirectory(Path.Combine(home, "out"));
            Eml(Path.Combine(home, "in", "a.eml"), "a");
            Eml(Path.Combine(home, "in", "sub", "b.eml"), "b");
            return home;
        }

        static string Eml(string path, string name)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "From: Alice <alice@example.com>\r\nTo: Bob <bob@example.com>\r\nSubject: Mail " + name
                + "\r\nDate: Mon, 2 Mar 2026 10:00:00 +0000\r\nMessage-ID: <" + name + "@example.com>\r\nContent-Type: text/plain\r\n\r\nBody of " + name + "\r\n");
            return path;
        }

        // The events that add `in`, scan it and go on to tab 3.
        static string[] ToTab3(string home, params string[] more)
        {
            // more follows the second Next, so its events run on tab 3.
            return new[] { "choose " + home + "/in", "click Tab1AddFolder", "click NextButton", "wait", "click NextButton" }.Concat(more).ToArray();
        }

        /// <summary>
        /// Every .eml below folder, relative to it and sorted, so a whole result is compared as one
        /// array.
        /// </summary>
        static string[] Converted(string folder)
        {
            return Directory.GetFiles(folder, "*.eml", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(folder, f)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void QuitAsksFirstAndEndsOnlyOnExit()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            // answer sets the reply for the next alert; the printout shows 1000 giving No and 1001
            // giving Exit. The first quit is declined so the show runs; after the second the final
            // show is never read.
            string output = ProgramRunner.Run(home, "answer 1000", "quit", "show", "answer 1001", "quit", "show");

            Assert.Contains(ExitAlert + " -> No\n> show\nwindow ", output);
            Assert.EndsWith(ExitAlert + " -> Exit\n", output);
            // A single "> show" echo proves nothing was read after Exit.
            Assert.Single(Regex.Matches(output, "> show"));
            Directory.Delete(home, true);
        }

        [Fact]
        public void StartShowsTab1AsDemoWithTheExportTypesAndElevenNamingConventions()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            string output = ProgramRunner.Run(home, "show", "show PopupExportType", "show PopupNameCon");

            Assert.Contains("window \"EML Converter Demo\" tab Tab1\n", output);
            Assert.Contains("  button ActLic \"Activate\"\n", output);
            // The export type popup starts hidden on tab 1 and lists fourteen types.
            Assert.Contains("\"PST\" [PST | EML | EMLX | MSG | HTML | MHT | CSV | PDF | MBOX | Thunderbird | IMAP | DOC | TXT | OFT] (hidden)", output);
            // Takes the bracketed choices after the default "Subject + Date (dd-mm-yyyy)" and
            // splits them on " | "; the last two of eleven are Auto Increment and Original Name.
            var names = Regex.Match(output, @"popup PopupNameCon/Tab3Box3C2 ""Subject \+ Date \(dd-mm-yyyy\)"" \[(.*)\]").Groups[1].Value.Split(" | ");
            Assert.Equal(11, names.Length);
            Assert.Equal(new[] { "Auto Increment", "Original Name" }, names.Skip(9));
            Directory.Delete(home, true);
        }

        [Fact]
        public void Tab1AddsFilesAndFoldersRemovesSelectedAndAllAndNextWantsSomething()
        {
            string home = Home();
            // c lies outside in, so it only enters the list as a file.
            string c = Eml(Path.Combine(home, "c.eml"), "c");

            // A first Next with an empty list, then three files and the in folder added, rows 0
            // and 2 removed, Remove All, and a last Next on the empty list.
            string output = ProgramRunner.Run(home, "click NextButton",
                $"choose {home}/in/a.eml {home}/in/sub/b.eml {c}", "click Tab1AddFiles", $"choose {home}/in", "click Tab1AddFolder",
                "show Tab1Table", "select Tab1Table 0 2", "click Tab1Remove", "show Tab1Table", "click Tab1RemoveAll", "show Tab1Table", "click NextButton");

            // Rows keep the order they were added in: the three files, then the folder.
            Assert.Contains($"    0: {home}/in/a.eml\n    1: {home}/in/sub/b.eml\n    2: {c}\n    3: {home}/in\n> select", output);
            // The selection stays on row 0 after the reload, as AppKit keeps it.
            Assert.Contains($"> show Tab1Table\n  table Tab1Table [Files/ Folders]\n    0*: {home}/in/sub/b.eml\n    1: {home}/in\n> click Tab1RemoveAll", output);
            // Remove All prints a table with a header only, and Next on it gives the same alert as
            // at the start.
            Assert.Contains("> show Tab1Table\n  table Tab1Table [Files/ Folders]\n> click NextButton\n" + NothingSelected + "\n", output);
            // StartsWith checks that the very first Next already gave the alert.
            Assert.StartsWith("> click NextButton\n" + NothingSelected, output);
            Directory.Delete(home, true);
        }

        [Fact]
        public void NextScansTheFoldersAndFilesIntoTab2()
        {
            string home = Home();
            // deeper sits under sub, yet sub's count below stays 1: a count is the folder's own
            // messages.
            Eml(Path.Combine(home, "in", "sub", "deeper", "d.eml"), "d");
            string x = Eml(Path.Combine(home, "x.eml"), "x");

            string output = ProgramRunner.Run(home, $"choose {home}/in", "click Tab1AddFolder", $"choose {x}", "click Tab1AddFiles",
                "click NextButton", "wait", "show");

            // Root comes first, added items under it, subfolders under their folder; row 3 right
            // after sub is the added file x.
            Assert.Contains($"  outline Tab2OutlineView/Tab2Table [EML Files]\n    0: [on] Root\n    1:   [on] {home}/in (1)\n"
                + $"    2:     [on] sub (1)\n    3:   [on] {x}\n", output);
            // The label text starts with ConstantsDll.EmlLabel.
            Assert.Contains("label Tab2WaitMessage2 \"" + ConstantsDll.EmlLabel + " Files scanning is complete\"", output);
            Assert.Contains("button Tab2StopButton \"Stop\" (disabled)", output);
            Directory.Delete(home, true);
        }

        [Fact]
        public void InputWithoutEmlGivesTheNoValidFileAlert()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;
            // The only file is not an .eml, even a folder down, so the scan finds nothing.
            Directory.CreateDirectory(Path.Combine(home, "in", "sub"));
            File.WriteAllText(Path.Combine(home, "in", "sub", "note.txt"), "not a mail");

            string output = ProgramRunner.Run(home, $"choose {home}/in", "click Tab1AddFolder", "click NextButton", "wait");

            Assert.Contains("alert Critical: No valid eml file found. |  | [OK] -> OK", output);
            Directory.Delete(home, true);
        }

        [Fact]
        public void StopOnTab2StopsTheScanBeforeTheNextItem()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;
            // 3000 empty subfolders keep the scan busy long enough for the stop click to arrive
            // before it reaches later.
            for (int i = 0; i < 3000; i++)
                Directory.CreateDirectory(Path.Combine(home, "big", "d" + i));
            Eml(Path.Combine(home, "big", "a.eml"), "a");
            Eml(Path.Combine(home, "later", "b.eml"), "b");

            // No wait between Next and Stop, so the click comes mid-scan; the printout shows the
            // confirmation answered Ok.
            string output = ProgramRunner.Run(home, $"choose {home}/big {home}/later", "click Tab1AddFolder", "click NextButton",
                "click Tab2StopButton", "wait", "show Tab2WaitMessage2");

            Assert.Contains("alert Informational: Aborted | Are you sure, you want to stop ? | [Ok, Cancel] -> Ok", output);
            Assert.Contains("label Tab2WaitMessage2 \"" + ConstantsDll.EmlLabel + " Files scanning is aborted\"", output);
            // later must not appear after the stop click, so the scan never reached the second
            // folder.
            Assert.DoesNotContain(home + "/later", output.Substring(output.IndexOf("> click Tab2StopButton")));
            Directory.Delete(home, true);
        }

        [Fact]
        public void Tab2TogglesSetChildrenAndParentsAndOnlyCheckedItemsAreConverted()
        {
            string home = Home();
            string x = Eml(Path.Combine(home, "x.eml"), "x");

            // Toggling row 1 moves in from on to mixed and row 3 turns x off; the EML export then
            // converts only what is still checked.
            string output = ProgramRunner.Run(home, $"choose {home}/in", "click Tab1AddFolder", $"choose {x}", "click Tab1AddFiles",
                "click NextButton", "wait", "toggle Tab2OutlineView 1", "toggle Tab2OutlineView 3", "show Tab2OutlineView",
                "click NextButton", "pick PopupExportType EML", $"choose {home}/out", "click Tab3Box2DestBrowseButton", "click NextButton", "wait");

            // A checked folder with subfolders goes to mixed: its own files only; its subfolders and the parents follow.
            Assert.Contains($"    0: [mixed] Root\n    1:   [mixed] {home}/in (1)\n    2:     [off] sub (1)\n    3:   [off] {x}\n", output);
            // A folder with no files of its own is off once its only subfolder is.
            Eml(Path.Combine(home, "top", "deep", "c.eml"), "c");
            // A second run in the same home: top has none of its own messages, so turning deep off
            // leaves top and Root off.
            string top = ProgramRunner.Run(home, $"choose {home}/top", "click Tab1AddFolder", "click NextButton", "wait", "toggle Tab2OutlineView 2", "show Tab2OutlineView");
            Assert.Contains($"    0: [off] Root\n    1:   [off] {home}/top (0)\n    2:     [off] deep (1)\n", top);
            // Only the first run exported, so out holds its result alone.
            var converted = Converted(Path.Combine(home, "out"));
            Assert.Single(converted);
            // Only a.eml was converted, named by subject and date under the dated folder's in.
            Assert.EndsWith("/in/Mail a 02.03.2026.eml", converted[0]);
            Assert.Contains("Subject: Mail a", File.ReadAllText(Path.Combine(home, "out", converted[0])));
            Directory.Delete(home, true);
        }

        [Fact]
        public void NextOnTab2WithNothingCheckedSaysSo()
        {
            string home = Home();

            // Toggling Root turns every row off, so Next gives the alert and the window stays on
            // tab 2.
            string output = ProgramRunner.Run(home, $"choose {home}/in", "click Tab1AddFolder", "click NextButton", "wait",
                "toggle Tab2OutlineView 0", "click NextButton", "show");

            Assert.Contains("> click NextButton\n" + NothingSelected + "\n> show\nwindow \"EML Converter Demo\" tab Tab2", output);
            Directory.Delete(home, true);
        }

        [Fact]
        public void Tab3ExportTypeShowsItsOptionsAndDestinationNamingAndRadioTakeEffect()
        {
            string home = Home();

            // Shows in order: PDF options, IMAP fields, Thunderbird, the help button, destination
            // after browsing, and destination with the radio on; the export runs once to out with
            // Auto Increment and again, after Back, into the source folders.
            string output = ProgramRunner.Run(home, ToTab3(home, "pick PopupExportType PDF", "show", "pick PopupExportType IMAP", "show",
                "pick PopupExportType Thunderbird", "show", "pick PopupExportType EML", "show Tab3Box2THelp", $"choose {home}/out", "click Tab3Box2DestBrowseButton",
                "pick PopupNameCon Auto Increment", "show DestPathField", "click NextButton", "wait",
                "click BackButton", "check Tab3Box2Radio on", "show DestPathField", "click NextButton", "wait"));

            // Element 0 is everything before the first show; element n is the printout of the nth
            // show.
            string[] shows = output.Split("> show");
            Assert.Contains("  check Tab3PdfAtt \"Attachments in PDF\" off\n  check Tab3PdfSaveAtt \"Save attachments separately\" off\n"
                + "  check Tab3PdfMID \"Add Message-ID\" off\n  box Tab3Box2 \"Destination\"", shows[1]);
            // The PDF options show no IMAP box.
            Assert.DoesNotContain("Tab3Box4", shows[1]);
            Assert.Contains("  field Tab3Box4EditHost \"\"\n  label Tab3Box4TextPort \"Port\"\n  field Tab3Box4EditPort \"993\"\n"
                + "  check CheckDefault \"Upload into the default folder\" off\n", shows[2]);
            // IMAP hides both the destination box and the PDF options.
            Assert.DoesNotContain("Tab3Box2", shows[2]);
            Assert.DoesNotContain("Tab3PdfAtt", shows[2]);
            // Thunderbird's help text comes as a warning alert as soon as the type is picked.
            Assert.Contains("> pick PopupExportType Thunderbird\nalert Warning: " + ConstantsDll.TAB3_TB_HELP_TEXT + " |  | [OK] -> OK\n", output);
            // Thunderbird clears the destination, disables the source-folder radio, and disables
            // the naming popup.
            Assert.Contains("  label DestPathField \"\"\n", shows[3]);
            Assert.Contains("radio Tab3Box2Radio \"Save in source folder\" off (disabled)\n  button Tab3Box2THelp", shows[3]);
            Assert.Contains("(disabled)\n", shows[3].Substring(shows[3].IndexOf("popup PopupNameCon")));
            // For EML the help button is printed but hidden.
            Assert.Matches("^ Tab3Box2THelp\n  button Tab3Box2THelp \"[^\n]*\" \\(hidden\\)\n", shows[4]);
            Assert.Contains($"label DestPathField \"{home}/out\"", shows[5]);
            // With the radio on the destination shows the input folder instead of the chosen one.
            Assert.Contains($"label DestPathField \"{home}/in\"", shows[6]);
            // Radio off: a dated folder under the destination, with the input's folders; Auto Increment names.
            var dated = Directory.GetDirectories(Path.Combine(home, "out")).Single();
            // Auto Increment restarts at 0 in each folder, so in and sub both get 0.eml.
            Assert.Equal(new[] { "in/0.eml", "in/sub/0.eml" }, Converted(dated));
            // Radio on: each folder's mails are saved in that folder.
            Assert.Equal(new[] { "0.eml", "a.eml", "sub/0.eml", "sub/b.eml" }, Converted(Path.Combine(home, "in")));
            Directory.Delete(home, true);
        }

        [Fact]
        public void BackGoesFromTab4To3To2To1()
        {
            string home = Home();

            // After the export, Back three times with a show on each tab; the last show prints the
            // outline from tab 1.
            string output = ProgramRunner.Run(home, ToTab3(home, "pick PopupExportType EML", $"choose {home}/out", "click Tab3Box2DestBrowseButton",
                "click NextButton", "wait", "click BackButton", "show", "click BackButton", "show", "click BackButton", "show", "show Tab2OutlineView"));

            string[] shows = output.Split("> show");
            Assert.Contains("tab Tab3\n", shows[1]);
            // On tab 3 Next reads Export, and the stop button is gone.
            Assert.Contains("  button BackButton \"Back\"\n  button NextButton \"Export\"\n", shows[1]);
            Assert.DoesNotContain("StopButton", shows[1]);
            Assert.Contains("tab Tab2\n", shows[2]);
            Assert.Contains($"    1:   [on] {home}/in (1)\n", shows[2]);
            Assert.Contains("  button BackButton \"Back\"\n  button NextButton \"Next\"\n", shows[2]);
            Assert.Contains("tab Tab1\n", shows[3]);
            Assert.Contains($"    0: {home}/in\n", shows[3]);
            // Tab 1 has no Back button.
            Assert.DoesNotContain("BackButton", shows[3]);
            Assert.Contains("  button NextButton \"Next\"\n", shows[3]);
            // The outline printed from tab 1 ends at its Root row, with no scanned rows after it.
            Assert.EndsWith("    0: [on] Root\n", shows[4]);
            Directory.Delete(home, true);
        }

        [Fact]
        public void BuyHelpAndSupportHandTheirUrlsToTheOpener()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            // Each click hands its URL to the opener, which the runner records one per line in
            // order.
            ProgramRunner.Run(home, "click Buy Now", "click Help", "click Support", "show");

            // Opened waits briefly, then reads the lines in the order they were handed over.
            Assert.Equal(new[] { ConstantsDll.BUYURL, ConstantsDll.HELPURL, ConstantsDll.SUPPORTURL }, ProgramRunner.Opened(home));
            Directory.Delete(home, true);
        }

        [Fact]
        public void AboutShowsTheEditionAndCopyrightHandsItsLinksToTheOpenerAndOkCloses()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            string output = ProgramRunner.Run(home, "click About", "show", "click Website", "click Buy Now", "click Support", "click OK", "show");

            Assert.Contains("> show\nwindow \"About\"\n  label ProdNameLabelText \"EML\"\n  label Text1 \"EML Converter Demo\"\n"
                + "  label Text2 \"" + ConstantsDll.ABOUTUS_COPYRIGHT + "\"\n", output);
            Assert.Equal(new[] { ConstantsDll.WEBSITE, ConstantsDll.BUYURL, ConstantsDll.SUPPORTURL }, ProgramRunner.Opened(home));
            // OK closes About and shows the main window again on tab 1.
            Assert.Contains("> click OK\n> show\nwindow \"EML Converter Demo\" tab Tab1\n", output);
            Directory.Delete(home, true);
        }

        [Fact]
        public void ClosingTheWindowAsksAsQuitDoes()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            // The same two replies as the quit test, with the window's close event in place of
            // quit.
            string output = ProgramRunner.Run(home, "answer 1000", "close", "show", "answer 1001", "close", "show");

            Assert.Contains("> close\n" + ExitAlert + " -> No\n> show\nwindow \"EML Converter Demo\"", output);
            Assert.EndsWith("> close\n" + ExitAlert + " -> Exit\n", output);
            Assert.Single(Regex.Matches(output, "> show"));
            Directory.Delete(home, true);
        }
    }
}
