/*
 * Starts the Cocoa app by initializing AppKit, then running its event loop.
 */
using AppKit;
using Foundation;
using EMLConverter;
namespace EMLConverter
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
