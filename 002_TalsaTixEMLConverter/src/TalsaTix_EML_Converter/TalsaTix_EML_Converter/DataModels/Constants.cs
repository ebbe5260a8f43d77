using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Constants
    {
        public static MailConverter class1Obj;
        public Constants()
        {
        }
    }//Constants
}//EMLConverter
