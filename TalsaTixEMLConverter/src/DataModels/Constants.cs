using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Constants
    {
        /// <summary>
        /// Shared across the app; static, so it starts null until code assigns it.
        /// </summary>
        public static MailConverter class1Obj;
        // The desktop's opener that URLs and folders are handed to: open on macOS, xdg-open elsewhere.
        public static string strOpener = System.OperatingSystem.IsMacOS() ? "open" : "xdg-open";
        public Constants()
        {
        }
    }//Constants
}//EMLConverter
