/*
 * A dialog whose single button dismisses it through Presentor, which the presenting controller
 * must set first or ButtonClick throws.
 */
using System;
using Foundation;
using AppKit;

namespace EMLConverter
{
	public partial class CustomDialogController : NSViewController
	{
		private NSViewController _presentor;

		public CustomDialogController (IntPtr handle) : base (handle)
		{
		}

		public NSViewController Presentor { get { return _presentor; } set { _presentor = value; } }

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			
		}

		partial void ButtonClick (Foundation.NSObject sender)
		{
			Presentor.DismissViewController (this);
		}
	}
}
