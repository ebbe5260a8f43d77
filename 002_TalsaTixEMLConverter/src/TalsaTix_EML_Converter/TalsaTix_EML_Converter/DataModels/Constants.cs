using Foundation;
using AppKit;

namespace EMLConverter
{
    public class Constants
    {
        public static Class1 class1Obj;
        public Constants()
        {
        }
    }//Constants
}//EMLConverter
