/*
 * Activates a licence from the email and key the user types. ApplyButtonClick compares the
 * upper-cased key with the email encrypted under HASHCODE1, then under HASHCODE2. On a match it
 * runs the program at ConstantsDll.efl and reads its exit code; codes 0, 4 and 6 call ActivateLic
 * at level 2 or 3, show a success alert, raise HideActButton and dismiss the dialog. Other codes,
 * or no match, show a warning. class1Obj is created in ViewWillAppear and must exist before Apply
 * is clicked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace EMLConverter
{
    public partial class ActivateLicDlg : NSViewController
    {
        private NSViewController _presentor;

        /// <summary>
        /// OKButtonClick dismisses through this, so the presenting controller must set it.
        /// </summary>
        public NSViewController Presentor
        {
            get { return _presentor; }
            set { _presentor = value; }
        }
        #region Constructors

        string strConfigBasePath;
        string CONFIGFILEPATH;
        string CONFIGFILENAMEWITHPATH;
        /// <summary>
        /// Replaced each time the view is about to appear; if the constructor fails it stays null
        /// and ApplyButtonClick fails inside its outer catch.
        /// </summary>
        MailConverter class1Obj;

        // Called when created from unmanaged code
        public ActivateLicDlg (IntPtr handle) : base (handle)
		{
		}
				
		#endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            try
            {
                // Mode 2 turns the label white, the same rule as the about box.
                if (ConstantsDll.iBKModeG == 2)
                {
                    ProdNameLabelText.TextColor = NSColor.White;
                }
            }
            catch
            {
            }
        }//AwakeFromNib

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
                ProdNameLabelText.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;
                View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
                try
                {
                    // A constructor failure is logged through LogDll under its own tag, and
                    // execution goes on to the next call, which then throws into the outer catch.
                    class1Obj = new MailConverter();
                }
                catch (Exception E)
                {
                    string strErrorMessage = string.Format("{0} exception caught", E);
                    LogDll.WriteErrorLog(" " + strErrorMessage + " in VC.VWA04512");
                }
                string strliclevl = class1Obj.ReadEntryFromConfigFile();
            }
            catch (Exception E)
            {
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in ActivateLicDlg.ViewWillAppear");
            }
        }//ViewWillAppear

        /// <summary>
        /// A public delegate field rather than an event, so holders can replace it outright; it is
        /// raised only after ActivateLic returns true.
        /// </summary>
        public EventHandler HideActButton;

        internal void RaiseHideActButton()
        {
            // No handler attached means nothing happens.
            if (HideActButton != null)
            {
                HideActButton(this, EventArgs.Empty);
            }
        }//RaiseHideActButton

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Sets the presented size from the view's frame as loaded from the storyboard.
            PreferredContentSize = View.Frame.Size;
        }//ViewDidLoad

        /// <summary>
        /// Escapes backslashes before quotes, so backslashes added for quotes are not doubled, then
        /// wraps the result in quotes. For example a"b\c becomes a"b\\c, then a\"b\\c, then
        /// "a\"b\\c".
        /// </summary>
        static string QuoteArgument(string value)
        {
            return "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        partial void ApplyButtonClick(NSObject sender)
        {

            try
            {
                string strEmail = EmailText.StringValue;
                // An empty email stops here with an alert; text made only of spaces passes this
                // check.
                if (strEmail.Length <= 0)
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                        MessageText = "Email id is missing. Please enter Email id."
                    };
                    _ = alert.RunModal();
                    return;
                }
                string strLinceneKey = LicText.StringValue;
                // An empty key stops here the same way.
                if (strLinceneKey.Length <= 0)
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                        MessageText = "License key is missing. Please enter License key."
                    };
                    _ = alert.RunModal();
                    return;
                }

                // A match requires the encrypted email to equal the upper-cased key character for
                // character.
                string UserLicKeyStr = strLinceneKey.ToUpper();
                string EncUserEmailId = class1Obj.GetEncryptedEmail(strEmail, ConstantsDll.HASHCODE1);

                if (EncUserEmailId == UserLicKeyStr)
                {
                    // With no shell, FileName runs directly, which standard output redirection
                    // requires.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.CreateNoWindow = true;
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.FileName = ConstantsDll.efl;
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    processStartInfo.RedirectStandardOutput = true;
                    string tmpStr = ConstantsDll.ThreeFour;
                    // The arguments are ThreeFour, the quoted email, the key unquoted, and
                    // PRODUCTNAMEDIR joined to TenSix with no space between them.
                    tmpStr = tmpStr + " " + QuoteArgument(strEmail) + " " + EncUserEmailId + " " + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TenSix;
                    processStartInfo.Arguments = tmpStr;

                    // Always replaced by the real exit code; if Process.Start throws, the outer
                    // catch logs it and no alert appears.
                    int ExitCode = 1;

                    // Removes these only from the child's environment copy; this process keeps its
                    // own values.
                    processStartInfo.EnvironmentVariables.Remove("MONO_ENV_OPTIONS");
                    processStartInfo.EnvironmentVariables.Remove("DOTNET_EnableDiagnostics");
                    processStartInfo.EnvironmentVariables.Remove("COMPlus_EnableDiagnostics");
                    using (Process processTemp = Process.Start(processStartInfo))
                    {
                        // Reads all output before waiting so the child cannot block on a full
                        // pipe; the text itself is discarded.
                        _ = processTemp.StandardOutput.ReadToEnd().Trim();
                        processTemp.WaitForExit();
                        try
                        {
                            processTemp.WaitForExit();
                        }
                        catch
                        {

                        }
                        ExitCode = processTemp.ExitCode;
                    }

                    // Exit codes 0, 4 and 6 go to activation; any other code shows a warning.
                    switch (ExitCode)
                    {
                        case 0:
                        case 4:
                        case 6:
                            // Level 2 marks a HASHCODE1 match; if ActivateLic returns false,
                            // nothing is shown and the dialog stays open.
                            if (class1Obj.ActivateLic(2, strEmail, EncUserEmailId))
                            {
                                NSAlert alert1 = new NSAlert
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    InformativeText = ConstantsDll.TwoThree,
                                    MessageText = ConstantsDll.TwoFour,
                                    Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
                                };
                                _ = alert1.RunModal();

                                RaiseHideActButton();
                                // Dismisses through the dialog itself rather than Presentor,
                                // unlike OKButtonClick.
                                DismissViewController(this);

                            }
                            break;
                        default:
                            // TenTwo covers every code other than 2, 3 and 5; for example exit
                            // code 1 shows TenTwo, and 3 shows TwoSix.
                            string infoStr = ConstantsDll.TenTwo;

                            switch (ExitCode)
                            {
                                case 2:
                                    infoStr = ConstantsDll.TwoFive;
                                    break;
                                case 3:
                                    infoStr = ConstantsDll.TwoSix;
                                    break;
                                case 5:
                                    infoStr = ConstantsDll.TwoSeven;
                                    break;
                            }
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                                InformativeText = infoStr,
                                MessageText = ConstantsDll.TenFour
                            };
                            _ = alert.RunModal();
                            break;
                    }
                }
                else
                {
                    // The second attempt uses HASHCODE2, and a match here activates at level 3.
                    EncUserEmailId = class1Obj.GetEncryptedEmail(strEmail, ConstantsDll.HASHCODE2);

                    if (EncUserEmailId == UserLicKeyStr)
                    {
                        int ExitCode1 = 1;

                        // Unlike the first path, a launch failure here is logged through LogDll
                        // and the method returns with no alert.
                        try
                        {
                            ProcessStartInfo processStartInfo = new ProcessStartInfo();
                            processStartInfo.CreateNoWindow = true;
                            processStartInfo.UseShellExecute = false;
                            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                            processStartInfo.RedirectStandardOutput = true;
                            processStartInfo.FileName = ConstantsDll.efl;

                            string tmpStr = ConstantsDll.ThreeFour;
                            // Same layout as the first path, but it ends with TenFive instead of
                            // TenSix.
                            tmpStr = tmpStr + " " + QuoteArgument(strEmail) + " " + EncUserEmailId + "  " + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TenFive;
                            processStartInfo.Arguments = tmpStr;
                            processStartInfo.EnvironmentVariables.Remove("MONO_ENV_OPTIONS");
                            processStartInfo.EnvironmentVariables.Remove("DOTNET_EnableDiagnostics");
                            processStartInfo.EnvironmentVariables.Remove("COMPlus_EnableDiagnostics");
                            using (Process processTemp = Process.Start(processStartInfo))
                            {
                                _ = processTemp.StandardOutput.ReadToEnd().Trim();
                                processTemp.WaitForExit();
                                try
                                {
                                    processTemp.WaitForExit();
                                }
                                catch
                                {

                                }
                                ExitCode1 = processTemp.ExitCode;
                            }
                        }
                        catch (Exception E)
                        {
                            string strErrorMessage1 = string.Format("{0} exception caught", E);
                            LogDll.WriteErrorLog(" " + strErrorMessage1 + " in ALDLG.ABC.001004");
                            return;
                        }
                        // The same exit-code mapping as the HASHCODE1 path.
                        switch (ExitCode1)
                        {
                            case 0:
                            case 4:
                            case 6:
                                if (class1Obj.ActivateLic(3, strEmail, EncUserEmailId))
                                {
                                    NSAlert alert1 = new NSAlert
                                    {
                                        AlertStyle = NSAlertStyle.Informational,
                                        InformativeText = ConstantsDll.TwoThree,
                                        MessageText = ConstantsDll.TwoFour,
                                        Icon = NSImage.ImageNamed(NSImageName.StatusAvailable)
                                    };
                                    _ = alert1.RunModal();

                                    RaiseHideActButton();
                                    DismissViewController(this);

                                }
                                break;
                            default:
                                string infoStr = ConstantsDll.TenTwo;

                                switch (ExitCode1)
                                {
                                    case 2:
                                        infoStr = ConstantsDll.TwoFive;
                                        break;
                                    case 3:
                                        infoStr = ConstantsDll.TwoSix;
                                        break;
                                    case 5:
                                        infoStr = ConstantsDll.TwoSeven;
                                        break;
                                }
                                NSAlert alert = new NSAlert
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                                    InformativeText = infoStr,
                                    MessageText = ConstantsDll.TenFour
                                };
                                _ = alert.RunModal();
                                break;
                        }
                    }
                    else
                    {
                        // Neither encryption matched the key, so a fixed wrong-details message is
                        // shown.
                        NSAlert alert = new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
                            InformativeText = "Wrong Email id or License key. Please enter the correct details.",
                            MessageText = "Activation failed"
                        };
                        _ = alert.RunModal();

                    }
                }
            }
            catch (Exception E)
            {
                // Any other failure is only logged, with the Apply1 tag, and the user sees no
                // alert.
                string strErrorMessage = string.Format("{0} exception caught", E);
                Log.WriteErrorLog(" " + strErrorMessage + " in ActivateLicDlg.Apply1");
            }
        }

        /// <summary>
        /// Declared with its own Action attribute, because the designer file has no partial for it.
        /// </summary>
        [Action("OKButtonClick:")]
        void OKButtonClick(NSObject sender)
        {
            Presentor.DismissViewController(this);
        }

    }
}
