using System;
using Foundation;
using AppKit;

namespace EMLConverter
{
    public partial class AboutUsDlg : NSViewController
    {
        /// <summary>
        /// Backing field for Presentor; while it is null, OkButtonClick throws.
        /// </summary>
        private NSViewController _presentor;
        #region Constructors
        public NSViewController Presentor
        {
            get { return _presentor; }
            set { _presentor = value; }
        }
        public AboutUsDlg (IntPtr handle) : base (handle)
		{
		}
		#endregion

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
                ProdNameLabelText.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;
                // This needs View.Window; if it is null the line throws, the empty catch swallows
                // it, and Text1 and Text2 stay unfilled.
                View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
                // Starts with the demo name, and each later if may replace it, so a strProdTypeG
                // that matches none of the three values keeps the demo name.
                string nameValue = ConstantsDll.PRODUCTNAMEDEMO;
                
                if (ConstantsDll.strProdTypeG == ConstantsDll.ThreeFour)
                {
                    nameValue = ConstantsDll.PRODUCTNAMEDEMO;
                }

                if (ConstantsDll.strProdTypeG == ConstantsDll.ThreeFive)
                {
                    nameValue = ConstantsDll.STANDARD_PRODUCTNAME;
                }

                if (ConstantsDll.strProdTypeG == ConstantsDll.ThreeSix)
                {
                    nameValue = ConstantsDll.PRO_PRODUCTNAME;
                }

                Text1.StringValue = nameValue;
                Text2.StringValue = ConstantsDll.ABOUTUS_COPYRIGHT;
            }
            catch
            {

            }
        }//ViewWillAppear

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            try
            {
                // Only mode 2 gets white text; any other value keeps the storyboard colour.
                if (ConstantsDll.iBKModeG == 2)
                {
                    ProdNameLabelText.TextColor = NSColor.White;
                }
            }
            catch
            {
            }
        }//AwakeFromNib

        partial void AboutBoxURL1(NSObject sender)
        {
            try
            {
                // Runs open on macOS or xdg-open elsewhere, with the URL as its only argument; a
                // failure to launch is logged and the user sees nothing.
                System.Diagnostics.Process.Start(Constants.strOpener, ConstantsDll.WEBSITE);
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in AUD.001 func");
            }
        }

        partial void AboutBoxURL2(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(Constants.strOpener, ConstantsDll.BUYURL);
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in AUD.001 func");
            }
        }
		/// <summary>
		/// Wired through its own Action attribute, because the designer file declares no partial
		/// for it.
		/// </summary>
		[Action("AboutBoxURL3:")]
		void AboutBoxURL3(NSObject sender)
		{
			try
			{
				System.Diagnostics.Process.Start(Constants.strOpener, ConstantsDll.SUPPORTURL);
			}
			catch (Exception E)
			{
				string strErrorMessage = string.Format("{0} exception caught", E);
				Log.WriteErrorLog(" " + strErrorMessage + " in AUD.001 func");
			}
		}
        partial void OkButtonClick(NSObject sender)
        {
            Presentor.DismissViewController(this);
        }
    }
}
