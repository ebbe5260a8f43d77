using System;
using System.Text;

namespace EMLConverter
{
    public class ConstantsDll
    {
        public static string PRODUCTROOTDIR = "Fendatix";
        public static string PRODUCTNAME = "EML Converter Standard";
        public static string PRODUCTNAMEDEMO = "EML Converter Demo";
        public static string PRODUCTNAMEDIR = "EMLConverter";
        public static string PRODUCTNAMEFORIMAGE1 = "EML";
        public static string PRODUCTNAMEFORIMAGE2 = "CONVERTER";
        public static string FILEEXT = ".eml";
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
        public static string STANDARD_PRODUCTNAME = "EML Converter Standard";
        public static string PRO_PRODUCTNAME = "EML Converter Professional";
        public static string ENC_DEC_KEY = "";
        public static string TAB3_TB_HELP_TEXT = "File Path?>?filepath\n\n Example:??....\\Documents (or any DocSaveLocPath)\\Outlook Files";
        public static string strProdTypeG = "";
        public static int iBKModeG = 1;
        public static int iECCheck = 2;
        public static int newKeyChar = 40;
        public static string strEmailG = "";
        public static string strLicG = "";
        public static string ConfigEfl = "";
        public static string efl = System.IO.Path.Combine(AppContext.BaseDirectory, "efl");
        public static string TenTwo = "fendatix";
        public static string TwoThree = "Copyright \u00D5 2020 Fendatix Technologies.\nAll rights reserved.";
        public static string TwoFour = "2.7. - 18 September 2020";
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
        public static string TENTHREEEIGHTFOUR = @"Save Type: Convert Selected EML Files / Convert All EML Files
Mode Type: MS Outlook(PST)
Other options:
    1. Select MS Outlook version from drop-down list",
                    TwoSeven = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: EML, HTML and MBOX

Other options:
    1. Save Original Date
    2. Save Format Type - (for EML only) Outlook Convert/Clone Sync Compatible",
                    TwoNine = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: MSG Format

No Other Options",
                    TwoEight = @"Save Type: Convert Selected EML Files, All EML Files, EML Files Based On Date

Mode Type: Adobe PDF

Other options:
    1. Layout (Portrait, Landscape)
    2. Page Setting (Size - A3, A4, A5, Buttons)",
                    ThreeOne = "NSAppearanceNameDarkAqua",
                    ThreeTwo = "NSAppearanceNameAqua",
                    ConfigThreeThree = "Email?",
                    ThreeFour = "1",
                    ThreeFive = "Standard",
                    ThreeSix = "Professional",
                    ThreeSeven = "PDF",
                    ThreeEight = "IMAP",
                    ThreeNine = "/";
        public static string FourZero = "Fendatix";
        public static string FourOne = "993";
        public static string FourTwo = "Root";
        public static string FourThree = "\"";
        public static string FourFour = "PST";
        public static string FourFive = "CSV";
        public static string FourSix = "MBOX";
        public static string FourSeven = "Thunderbird";
        public static string FourEight = "DOC";
        public static string FourNine = "TXT";
        public static string FiveZero = "Not Found";
        public static string FiveOne = "eml";
        public static string FiveTwo = @": Close Scanning/Conversion Process, This action closes the converter tool. Also, displays a message box asking for permission.";
        public static string FiveThree = "Next";
        public static string FiveFour = "Export";
        public static string FiveFive = "Stop";
        public static string FiveSix = "SavingLog.txt";
        public static string FiveSeven = "_D";
        public static string FiveEight = ".";
        public static string FiveNine = ".sbd";
        public static string SixOne = "*.eml";
        public static string SixTwo = ".mbox";
        public static string SixThree = ".csv";
        public static string SixFour = "Attachments";
        public static string SixFive = "Inbox";
        public const string LicModalSegue = "LicModalSegue";
        public const string SixSeven = "AbtModalSegue";
        public static string SixEight = ".pst";
        public static string SixNine = "_";
        public static string SevenZero = "Aborted";
        public static string SevenOne = "Complete";
        public const string SevenTwo = "ProdCell";
        public const string SevenThree = "Files/ Folders";
        public const string SevenFour = "Total Counts";
        public const string SevenFive = "Converted Counts";
        public const string SevenSix = "Failed Counts";
        public const string StatusColumn = "Status";
        public static string SevenEight = "About";
        public static string SevenNine = "Help::";
        public static string EightZero = "::Buy Now::";
        public static string EightOne = "Support::";
        public static string EightTwo = "Main Toolbar : This toolbar has the basic and most used features that will help you in configuring overall tool accordingly.\r\n\r\n\r\nToobar Button\r\n";
        public static string EightThree = "Buttons Only\r\nText Only\r\nText Alongside the Buttons\r\nText under the Buttons";
        public static string EightFour = @": You can select files/folders for conversion of EML file into various file formats.
For Example: Click on Add File to select single EML file and for folders click on Add Folder button and software will display complete directory of the system. After Selecting required folder click on OK button.";
        public static string EightFive = "\u00A0with";
        public static string EightSix = "\u00A0Converter";
        public static string EightSeven = "\u00A0tool";
        public static string EightEight = "\u00A0converts";
        public static string EightNine = "\u00A0EML";
        public static string NineZero = "\u00A0email";
        public static string NineOne = "\u00A0files";
        public static string NineTwo = "\u00A0into";
        public static string NineThree = "\r\n\r\nStep 1: Download EML Converter From The Official Site.";
        public static string NineFour = "Step 2:\r\nSelect An Option To Scan Required EML File(Add File Or Add Folder).";
        public static string NineFive = "Step 4:\r\nNow, Select The Destination Path To Save The Resultant File Using ";
        public static string NineSix = "Step 3:\r\nHere, Preview Your EML Files Further Checkbox The EML File.";
        public static string NineSeven = "Step 5:\r\nSelect Save Type And Mode Type By Clicking Option Button.";
        public static string NineEight = "Step 6:\r\nAt Last Click On Start Conversion Button To Convert EML Data Into Other File Format";
        public static string NineNine = "=separate.toolbar";
        public static string TenZero = "#toolbar|";
        public const string TenOne = "EML Files";
        public const string TenThree = "Files1";
        public static string TenFour = "%200-";
        public static string TenFive = "no.of.cloud";
        public static string TenSix = "_tools";
        public static string TenSeven = "";
        public static string TenEight = "";
        public static string TenNine = @"mailto:support@converter-vendor.example?subject=Support Required for ";
        public static int TBInstallFlag = ConstantsDll.newKeyChar - 10;
        public static int SixZero = 100;
        public static bool _quitConfirmed = false;
        public static string ElevenZero = "EML";
        public static string ElevenOne = "HTML";
        public static bool MIDFlag = false;
        public static string strDContents = "\"Display Name\",\"Email Address\"";
        public static char szQuotes = (char)34;
        public static char szSep = ',';
        public static string TenTen = "\n";
        public static string ElevenTwo = "Folder: ";
        public static string ElevenThree = "Total ";
        public static string ElevenFour = " Files: ";
        public static string ElevenFive = "Converted Contacts Count: ";
        public static string ElevenSix = "Converted Messages Count: ";
        public static string ElevenSeven = "Failed Messages Count: ";
        public static string ElevenEight = "Failed Files:";
        public static string ElevenNine = "Converted Contacts Count: ";
        public static string ElevenTen = "Conversion Status: Failed";
        public static string TwelveOne = "Conversion Status: Success";
        public static string TwelveTwo = "File: ";
        public static string TwelveThree = "Destination Path :";
        public static string TwelveFour = "Total Folders Processed :";
        public static string TwelveFive = "Total Files Processed :";
        public static string TwelveSix = "Total Contacts Converted : ";
        public static string TwelveSeven = "Total Messages Converted : ";
        public static string TwelveEight = "Total Messages Failed : ";
        public static string TwelveNine = "Conversion aborted.";
        public static string TwelveTen = "Conversion completed successfully";
        public static string ThirteenOne = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
        public static string ThirteenTwo = "This will convert first 5 contacts of each distribution list in trial edition. Purchase licensed edition for converting all data.";
        public static string ThirteenThree = "Trial version";
        public static string ThirteenFour = "Show Report";
        public static string ThirteenFive = " file conversion aborted. Please check destination folder ";
        public static string ThirteenSix = " file conversion completed successfully. Please check destination folder ";
        public static string ThirteenSeven = "Conversion Complete";
        public static int ThirteenEight = ConstantsDll.FILEEXT.Length + ConstantsDll.CONFIGFILE.Length + 16;
        public static string ThirteenNine = "";
        public static int iMaxFilePathLength = 255;
        public static string LICKEY_WTR = "ProductType:";
        public static string SIL_IP = LICKEY_WTR + "Single";
        public static string PDF_EML = LICKEY_WTR + "PdfEml";
        public static string EMAIL_RE = LICKEY_WTR + ThreeFive;
        public static string IC_MM = LICKEY_WTR + ThreeSix;
        public static string MAILBEE_KEY = "";
        public static string SyncUS_KEY = "";
        public static string Strsls = "/";
        public static string Stremlext = ".eml";
        public static string Strmsgext = "x";
        public static string StrMboxrdStorageWriter = "false";
        public static string strTrue = "true";
        public static int iInt64One = 2;
        public enum ExportType { EML = 5 }
        public static string ThirteenTen = "";
    }
}
