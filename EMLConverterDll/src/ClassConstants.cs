namespace EMLConverter
{
    // Header block and path pieces of the DOC export (SaveDocFile); the same HTML that SavePdfFile writes with literals.
    public class ClassConstants
    {
        /// <summary>
        /// Both path constants are a forward slash, not the backslash that strBackSlashinString
        /// holds.
        /// </summary>
        public const string strPathSeparator = "/";
        public const string strTrailingSlash = "/";
        /// <summary>
        /// Joins attachment names on the line after strAttachmentsLabel, so the separator carries
        /// its own trailing space.
        /// </summary>
        public const string strAttachSeparator = "; ";
        public const string strBackSlashinString = "\\";
        public const string strForwardSlashinString = "/";
        public const string strColoninString = ":";
        public const string strLessThaninString = "<";
        public const string strGreaterThaninString = ">";
        public const string strPipelineninString = "|";
        public const string strQuestionmarkninString = "?";
        public const string strAsteriskinString = "*";
        public const string strCirucflexinString = "^";
        public const string strUnderscore = "_";
        public const string strdotinString = ".";
        public const string strOpenAngle = "<";
        public const string strCloseAngle = ">";
        public const string strOpenBracket = "[";
        public const string strCloseBracket = "]";
        /// <summary>
        /// Ends inside the font tag's size attribute. It must be followed by a size such as
        /// strfontsize2 and then strFontTagEnd, or the tag is left open.
        /// </summary>
        public const string strdivstarted = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body><div><font size=\"";
        public const string strfontsize2 = "2";
        public const string strFontTagEnd = "\">";
        public const string strLineBreak = "</BR>";
        /// <summary>
        /// Each label starts with a break tag and ends with two non-breaking spaces, so the value
        /// is written directly after it on the same line.
        /// </summary>
        public const string strDateLabel = "<BR><B><U>DateTime:</U></B>&nbsp;&nbsp;";
        public const string strFromLabel = "<BR><B><U>From:</U></B>&nbsp;&nbsp;";
        public const string strToLabel = "<BR><B><U>To:</U></B>&nbsp;&nbsp;";
        public const string strCcLabel = "<BR><B><U>CC:</U></B>&nbsp;&nbsp;";
        public const string strBccLabel = "<BR><B><U>Bcc:</U></B>&nbsp;&nbsp;";
        public const string strSubjectLabel = "<BR><B><U>Subject:</U></B>&nbsp;&nbsp;";
        public const string strMessageIdLabel = "<BR><B><U>Message ID:</U></B>&nbsp;&nbsp;";
        public const string strMID2 = "";
        public const string strAttachmentsLabel = "<BR><B><U>Attachments:</U></B>&nbsp;&nbsp;";
        /// <summary>
        /// Closes the font and div opened by strdivstarted. strHtmlFooter must still follow to
        /// close body and html.
        /// </summary>
        public const string strdivcloser = "</font></div><hr>";
        public const string strHtmlFooter = "</body></html>";
    }

    // CSV fields and the evaluation watermark (MailConverter.WatermarkCsvHelpers.cs).
    public class ConstValue
    {
        public const string strDoubleQuote = "\"";
        public const string strListSeparator = ";";
        public const string strSlash = "/";
        /// <summary>
        /// Holds a font name, not a file path. Helvetica is one of the standard PDF base fonts.
        /// </summary>
        public const string strWaterFontPath = "Helvetica";
        public const string strWateContent = "EML Converter Demo - Evaluation Version";
    }

    public enum EMLFileFlags { Converter = 0, MSGORPDFFILENAQMEEXISTERROR = 1, PDF_ONLY = 2 }

    public enum Radios { radio_MSGOnlywithAtts = 2 }

    public enum ConversionType { oneTone = 1 }

    public enum ExportFlag { GenericSuccess = 0 }

    public enum SplitSeperateflag { SeperateFile = 1 }
}
