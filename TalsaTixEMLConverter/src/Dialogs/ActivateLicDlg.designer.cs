// WARNING
//
// This file has been generated automatically by Visual Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace EMLConverter
{
	[Register ("ActivateLicDlg")]
	partial class ActivateLicDlg
	{
		[Outlet]
		AppKit.NSTextField EmailText { get; set; }


		[Outlet]
		AppKit.NSTextField LicText { get; set; }


		[Outlet]
		AppKit.NSTextField ProdNameLabelText { get; set; }


		[Action ("ApplyButtonClick:")]
		partial void ApplyButtonClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (EmailText != null) {
				EmailText.Dispose ();
				EmailText = null;
			}

			if (LicText != null) {
				LicText.Dispose ();
				LicText = null;
			}

			if (ProdNameLabelText != null) {
				ProdNameLabelText.Dispose ();
				ProdNameLabelText = null;
			}
		}
	}
}
