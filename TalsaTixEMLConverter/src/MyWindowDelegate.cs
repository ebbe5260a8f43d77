/*
 * Window delegate that lets an optional callback veto closing: WindowShouldClose returns the
 * callback's answer, and lets the window close when no callback was passed or when the callback
 * throws. WillClose does nothing when the window closes.
 */
using System;
using AppKit;
using Foundation;

namespace EMLConverter
{
    public class MyWindowDelegate : NSWindowDelegate
    {
        private readonly Func<bool> _shouldClose;

        public MyWindowDelegate(Func<bool> shouldClose = null)
        {
            _shouldClose = shouldClose;
        }

        public override bool WindowShouldClose(NSObject sender)
        {
            if (_shouldClose != null)
            {
                try
                {
                    return _shouldClose();
                }
                catch (Exception)
                {
                    // Fail safe: never trap the user
                    return true;
                }
            }

            // Default: close
            return true;
        }

        public override void WillClose(Foundation.NSNotification notification)
        {
        }
    }
}
