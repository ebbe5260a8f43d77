/*
 * Holds the product's shared settings as public static fields of one class: names, file
 * extensions, help and report text, license prefixes and a few numeric flags. Most fields are
 * plain mutable statics, so any code can reassign them at runtime and every later reader sees the
 * new value. Several fields are computed from others during type initialization, which runs static
 * initializers in textual order. Those fields only get the intended value while their sources stay
 * declared above them. The const members are the exception: their values are fixed at compile
 * time.
 */
using System;
using System.Text;

namespace EMLConverter
{
    /// <summary>
    /// Not marked static, so it can be instantiated, but every member is static or const and is
    /// reached through the type name.
    /// </summary>
    public class ConstantsDll
    {
        public static string PRODUCTROOTDIR = "Fendatix";
        public static string PRODUCTNAME = "EML Converter Standard";
        public static string PRODUCTNAMEDEMO = "EML Converter Demo";
        public static string PRODUCTNAMEDIR = "EMLConverter";
        public static string PRODUCTNAMEFORIMAGE1 = "EML";
        public static string PRODUCTNAMEFORIMAGE2 = "CONVERTER";
        public static string FILEEXT = ".eml";
        /// <summary>
        /// Its length (13 characters including the dot) feeds ThirteenEight, so changing this text
        /// also changes that number.
        /// </summary>
        public static string CONFIGFILE = ".EMLConverter";
        public static string WEBSITE = "http://www.converter-vendor.example/";
        public static string HELPURL = "http://help.converter-vendor.example/free_eml_converter/index.html#page/Free-EML-Converter.06.01-How-to-convert-email-crosstype.html#";
        public static string SUPPORTURL = "https://www.converter-vendor.example/support-for-outlook-tool.html#eml";
        public static string BUYURL = "http://shop.converter-vendor.example/eml-converter.htm";
        public static string ABOUTUS_VERSION = "6.1";
        public static string ABOUTUS_COPYRIGHT = " All rights reserved.";
        public static string SECURITY_KEY = "";
        public static int HASHCODE1 = 1473261;
        public static int HASHCODE2 = 2193169;
        /// <summary>
        /// Holds the same text as PRODUCTNAME but is a separate field, so changing one leaves the
        /// other as it was.
        /// </summary>
        public static string STANDARD_PRODUCTNAME = "EML Converter Standard";
        public static string PRO_PRODUCTNAME = "EML Converter Professional";
        public static string ENC_DEC_KEY = "";
        public static string TAB3_TB_HELP_TEXT = "File Path?>?filepath\n\n Example:??....\\Documents (or any DocSaveLocPath)\\Outlook Files";
        public static string strProdTypeG = "";
        public static int iBKModeG = 1;
        /// <summary>
        /// HTMLCallBack reads this value: 0 makes it skip images, and any other value, including
        /// this default of 2, lets images load normally.
        /// </summary>
        public static int iECCheck = 2;
        /// <summary>
        /// TBInstallFlag is computed from this value once, at type initialization, so assigning a
        /// new value here later does not update TBInstallFlag.
        /// </summary>
        public static int newKeyChar = 40;
        public static string strEmailG = "";
        public static string strLicG = "";
        public static string ConfigEfl = "";
        /// <summary>
        /// Resolved once, when the type is first initialized, by joining the application's base
        /// directory with the name efl; later changes to the working directory do not move it.
        /// </summary>
        public static string efl = System.IO.Path.Combine(AppContext.BaseDirectory, "efl");
        public static string TenTwo = "fendatix";
        public static string TwoThree = "Copyright \u00D5 2020 Fendatix Technologies.\nAll rights reserved.";
        public static string TwoFour = "2.7. - 18 September 2020";
        /// <summary>
        /// The \r that ends the second piece and the \n that starts the third form one \r\n break,
        /// so these pieces cannot be trimmed or reordered independently without changing the line
        /// breaks.
        /// </summary>
        public static string TwoFive = "\u00A0\n" +
                "EML Converter tool converts EML email files into MS Outlook (PST), " +
                "EML, HTML, MBOX, MSG, PDF, PST, RTF, TXT and vCard.\u00A0\r\n\r" +
                "\nAll these files are then used for viewing on other email client " +
                "applications, local storage or to upload data into the cloud " +
                "environment.\n EML Converter is useful in recovering a large number of " +
                "files with just a few clicks.\u00A0";
        public static string TwoSix = "System Requirements:\nHardware:\n" +
            "Memory: 8 GB RAM (16 GB RAM Recommended)\nHard Disk: 180 MB for " +
            "installation of application\nSupport Architecture: All Intel based " +
            "processor systems\nOperating System Supported:\n" +
            "32 & 64-Bit Windows 10, 8, 8.1 & Earlier";
        /// <summary>
        /// A single declaration introduces PstModeHelp through Slash as public static strings. The
        /// verbatim (@) literals keep the source's line breaks and leading spaces, so re-indenting
        /// these lines changes the help text itself.
        /// </summary>
        public static string PstModeHelp = @"Save Type: Convert Selected EML Files / Convert All EML Files
Mode Type: MS Outlook(PST)
Other options:
    1. Select MS Outlook version from drop-down list",
                    TwoSeven = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: EML, HTML and MBOX

Other options:
    1. Save Original Date
    2. Save Format Type - (for EML only) Outlook Convert/Clone Sync Compatible",
                    MsgModeHelp = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: MSG Format

No Other Options",
                    PdfModeHelp = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: Adobe PDF

Other options:
    1. Layout (Portrait, Landscape)
    2. Page Setting (Size - A3, A4, A5, Buttons)",
                    DarkAquaAppearance = "NSAppearanceNameDarkAqua",
                    AquaAppearance = "NSAppearanceNameAqua",
                    ConfigThreeThree = "Email?",
                    ThreeFour = "1",
                    ThreeFive = "Standard",
                    ThreeSix = "Professional",
                    ThreeSeven = "PDF",
                    ThreeEight = "IMAP",
                    Slash = "/";
        public static string VendorName = "Fendatix";
        /// <summary>
        /// 993 is the standard port for IMAP over implicit TLS; it is held as a string, not an int.
        /// </summary>
        public static string ImapSslPort = "993";
        public static string RootNode = "Root";
        public static string DoubleQuote = "\"";
        public static string ExportPst = "PST";
        public static string ExportCsv = "CSV";
        public static string ExportMbox = "MBOX";
        public static string ExportThunderbird = "Thunderbird";
        public static string ExportDoc = "DOC";
        public static string ExportTxt = "TXT";
        public static string PathNotFound = "Not Found";
        /// <summary>
        /// Same extension without the leading dot, unlike FILEEXT and Stremlext. Any comparison has
        /// to use the form that matches the text it is checked against.
        /// </summary>
        public static string EmlFileType = "eml";
        public static string CloseToolHelp = @": Close Scanning/Conversion Process, This action closes the converter tool. Also, displays a message box asking for permission.";
        public static string NextButtonTitle = "Next";
        public static string ExportButtonTitle = "Export";
        public static string StopButtonTitle = "Stop";
        public static string SavingLogFile = "SavingLog.txt";
        public static string FolderMarker = "_D";
        public static string Dot = ".";
        public static string SbdExt = ".sbd";
        /// <summary>
        /// Wildcard form for directory searches, matching any name ending in .eml.
        /// </summary>
        public static string EmlPattern = "*.eml";
        public static string MboxExt = ".mbox";
        public static string CsvExt = ".csv";
        public static string AttachmentsDir = "Attachments";
        public static string InboxFolder = "Inbox";
        /// <summary>
        /// A const, unlike most fields here: its value is copied into every compiled caller, so a
        /// change only takes effect once those callers are rebuilt. The same holds for the other
        /// const members.
        /// </summary>
        public const string LicModalSegue = "LicModalSegue";
        public const string AbtModalSegue = "AbtModalSegue";
        public static string PstExt = ".pst";
        public static string Underscore = "_";
        public static string StatusAborted = "Aborted";
        public static string StatusComplete = "Complete";
        public const string ProdCellId = "ProdCell";
        public const string FilesFoldersColumn = "Files/ Folders";
        public const string TotalCountsColumn = "Total Counts";
        public const string ConvertedCountsColumn = "Converted Counts";
        public const string FailedCountsColumn = "Failed Counts";
        public const string StatusColumn = "Status";
        public static string AboutIcon = "About";
        public static string HelpIcon = "Help::";
        public static string BuyNowIcon = "::Buy Now::";
        public static string SupportIcon = "Support::";
        public static string MainToolbarHelp = "Main Toolbar : This toolbar has the basic and most used features that will help you in configuring overall tool accordingly.\r\n\r\n\r\nToobar Button\r\n";
        public static string ToolbarStylesHelp = "Buttons Only\r\nText Only\r\nText Alongside the Buttons\r\nText under the Buttons";
        public static string AddFilesHelp = @": You can select files/folders for conversion of EML file into various file formats.
For Example: Click on Add File to select single EML file and for folders click on Add Folder button and software will display complete directory of the system. After Selecting required folder click on OK button.";
        /// <summary>
        /// Each starts with a non-breaking space, which keeps the word attached to the preceding
        /// text when the line wraps.
        /// </summary>
        public static string NbspWith = "\u00A0with";
        public static string NbspConverter = "\u00A0Converter";
        public static string NbspTool = "\u00A0tool";
        public static string NbspConverts = "\u00A0converts";
        public static string NbspEml = "\u00A0EML";
        public static string NbspEmail = "\u00A0email";
        public static string NbspFiles = "\u00A0files";
        public static string NbspInto = "\u00A0into";
        /// <summary>
        /// Declared in the order 1, 2, 4, 3. No initializer reads another, so this order has no
        /// effect on their values.
        /// </summary>
        public static string HelpStep1 = "\r\n\r\nStep 1: Download EML Converter From The Official Site.";
        public static string HelpStep2 = "Step 2:\r\nSelect An Option To Scan Required EML File(Add File Or Add Folder).";
        public static string HelpStep4 = "Step 4:\r\nNow, Select The Destination Path To Save The Resultant File Using ";
        public static string HelpStep3 = "Step 3:\r\nHere, Preview Your EML Files Further Checkbox The EML File.";
        public static string HelpStep5 = "Step 5:\r\nSelect Save Type And Mode Type By Clicking Option Button.";
        public static string HelpStep6 = "Step 6:\r\nAt Last Click On Start Conversion Button To Convert EML Data Into Other File Format";
        public static string SeparateToolbarTag = "=separate.toolbar";
        public static string ToolbarTag = "#toolbar|";
        public const string EmlFilesColumn = "EML Files";
        public const string TenThree = "Files1";
        public static string TenFour = "%200-";
        public static string TenFive = "no.of.cloud";
        public static string TenSix = "_tools";
        public static string TenSeven = "";
        public static string TenEight = "";
        public static string SupportMailto = @"mailto:support@converter-vendor.example?subject=Support Required for ";
        /// <summary>
        /// Evaluated once, at type initialization: newKeyChar is declared earlier and already holds
        /// 40, so this is 40 - 10 = 30. If the field were moved above newKeyChar, it would read the
        /// default 0 and get -10.
        /// </summary>
        public static int TBInstallFlag = ConstantsDll.newKeyChar - 10;
        public static int SixZero = 100;
        /// <summary>
        /// Starts false and is shared by the whole process, so a value set anywhere is seen by
        /// every later reader.
        /// </summary>
        public static bool _quitConfirmed = false;
        public static string EmlLabel = "EML";
        public static string ExportHtml = "HTML";
        public static bool MIDFlag = false;
        /// <summary>
        /// A header line for comma-separated output with two quoted column names, in the same
        /// layout as szQuotes and szSep below.
        /// </summary>
        public static string strDContents = "\"Display Name\",\"Email Address\"";
        /// <summary>
        /// (char)34 is the double-quote character, the same character DoubleQuote holds as a
        /// string.
        /// </summary>
        public static char szQuotes = (char)34;
        public static char szSep = ',';
        public static string LineFeed = "\n";
        /// <summary>
        /// Each report label carries its own spacing and colon, and the spacing varies
        /// (ReportDestination ends in " :", ReportTotalContacts in " : "). Text appended to them
        /// therefore cannot assume one format.
        /// </summary>
        public static string ReportFolder = "Folder: ";
        public static string ReportTotal = "Total ";
        public static string ReportFiles = " Files: ";
        public static string ReportFolderContacts = "Converted Contacts Count: ";
        public static string ReportFolderConverted = "Converted Messages Count: ";
        public static string ReportFolderFailed = "Failed Messages Count: ";
        public static string ReportFailedFiles = "Failed Files:";
        public static string ReportFileContacts = "Converted Contacts Count: ";
        public static string ReportFileFailed = "Conversion Status: Failed";
        public static string ReportFileSuccess = "Conversion Status: Success";
        public static string ReportFile = "File: ";
        public static string ReportDestination = "Destination Path :";
        public static string ReportTotalFolders = "Total Folders Processed :";
        public static string ReportTotalFiles = "Total Files Processed :";
        public static string ReportTotalContacts = "Total Contacts Converted : ";
        public static string ReportTotalConverted = "Total Messages Converted : ";
        public static string ReportTotalFailed = "Total Messages Failed : ";
        public static string ConversionAborted = "Conversion aborted.";
        public static string ConversionCompleted = "Conversion completed successfully";
        public static string ThirteenOne = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
        public static string ThirteenTwo = "This will convert first 5 contacts of each distribution list in trial edition. Purchase licensed edition for converting all data.";
        public static string ThirteenThree = "Trial version";
        public static string ShowReportTitle = "Show Report";
        /// <summary>
        /// The leading and trailing spaces let a count go before and a folder path go after with no
        /// extra separators, e.g. "3" + this + path.
        /// </summary>
        public static string AbortedCheckDestination = " file conversion aborted. Please check destination folder ";
        public static string CompletedCheckDestination = " file conversion completed successfully. Please check destination folder ";
        public static string ConversionCompleteTitle = "Conversion Complete";
        /// <summary>
        /// Computed once, at type initialization, from two fields declared above: ".eml" has 4
        /// characters and ".EMLConverter" has 13, so 4 + 13 + 16 = 33. Changing either string
        /// changes this value.
        /// </summary>
        public static int ThirteenEight = ConstantsDll.FILEEXT.Length + ConstantsDll.CONFIGFILE.Length + 16;
        public static string ThirteenNine = "";
        public static int iMaxFilePathLength = 255;
        /// <summary>
        /// Prefix for the four product-type strings below. Each is built by concatenation during
        /// type initialization, so this field must stay declared above them.
        /// </summary>
        public static string LICKEY_WTR = "ProductType:";
        public static string SIL_IP = LICKEY_WTR + "Single";
        public static string PDF_EML = LICKEY_WTR + "PdfEml";
        /// <summary>
        /// ThreeFive is declared earlier, inside the help-text declaration, so this yields
        /// "ProductType:Standard"; IC_MM likewise yields "ProductType:Professional".
        /// </summary>
        public static string EMAIL_RE = LICKEY_WTR + ThreeFive;
        public static string IC_MM = LICKEY_WTR + ThreeSix;
        public static string MAILBEE_KEY = "";
        public static string SyncUS_KEY = "";
        public static string Strsls = "/";
        public static string Stremlext = ".eml";
        public static string StrEmlxSuffix = "x";
        /// <summary>
        /// These boolean values are stored as the strings "false" and "true", not as bool, so they
        /// are compared as text.
        /// </summary>
        public static string StrMboxLeaveOpen = "false";
        public static string strTrue = "true";
        public static int iEmlxExportType = 2;
        /// <summary>
        /// A nested enum with one member whose underlying value is fixed at 5. Casting any other
        /// int to it still compiles but names no member.
        /// </summary>
        public enum ExportType { EML = 5 }
        public static string ThirteenTen = "";
    }
}
