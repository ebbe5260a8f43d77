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
	[Register ("AboutUsDlg")]
	partial class AboutUsDlg
	{
		[Outlet]
		AppKit.NSTextField ProdNameLabelText { get; set; }


		[Outlet]
		AppKit.NSTextField Text1 { get; set; }


		[Outlet]
		AppKit.NSTextField Text2 { get; set; }


		[Outlet]
		AppKit.NSTextField Text3 { get; set; }

		[Action ("AboutBoxURL1:")]
		partial void AboutBoxURL1 (Foundation.NSObject sender);

		[Action ("AboutBoxURL2:")]
		partial void AboutBoxURL2 (Foundation.NSObject sender);

		[Action ("OkButtonClick:")]
		partial void OkButtonClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (ProdNameLabelText != null) {
				ProdNameLabelText.Dispose ();
				ProdNameLabelText = null;
			}

			if (Text1 != null) {
				Text1.Dispose ();
				Text1 = null;
			}

			if (Text2 != null) {
				Text2.Dispose ();
				Text2 = null;
			}

			if (Text3 != null) {
				Text3.Dispose ();
				Text3 = null;
			}
		}
	}
}
