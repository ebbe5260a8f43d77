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
	[Register ("CustomDialogController")]
	partial class CustomDialogController
	{
		[Action ("ButtonClick:")]
		partial void ButtonClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
