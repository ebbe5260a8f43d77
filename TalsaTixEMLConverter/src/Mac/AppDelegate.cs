/*
 * Asks the user to confirm quitting: a warning alert appears as a sheet on the main window when
 * there is one, otherwise as a modal dialog, and a shared flag lets the confirmed re-request
 * through.
 */
using AppKit;
using Foundation;
using EMLConverter;

namespace EMLConverter
{
	[Register("AppDelegate")]
	public class AppDelegate : NSApplicationDelegate
	{
		public AppDelegate()
		{
		}

		public override void DidFinishLaunching(NSNotification notification)
		{
		}

		public override void WillTerminate(NSNotification notification)
		{
		}

		public override NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender)
		{
			// Set by the sheet handler, so its own Terminate call skips the alert.
			if (ConstantsDll._quitConfirmed)
				return NSApplicationTerminateReply.Now;

			var alert = new NSAlert
			{
				AlertStyle = NSAlertStyle.Warning,
				MessageText = "Exit Application",
				InformativeText = "Are you sure, you want to exit the application?",
				Icon = NSImage.ImageNamed(NSImageName.Caution)
			};

			alert.AddButton("No");
			// Buttons return 1000 upward in adding order, so Exit gives 1001.
			alert.AddButton("Exit");

			var window = NSApplication.SharedApplication.MainWindow;
			if (window != null)
			{
				alert.BeginSheet(window, response =>
				{
					const int exitButton = 1001;
					if (response == exitButton)
					{
						ConstantsDll._quitConfirmed = true;
						NSApplication.SharedApplication.Terminate(this);
					}
				});
				// The sheet answers later, so cancel now; its handler requests termination again.
				return NSApplicationTerminateReply.Cancel;
			}

			var result = alert.RunModal();
			return result == 1001 ? NSApplicationTerminateReply.Now : NSApplicationTerminateReply.Cancel;
		}
	}
}
