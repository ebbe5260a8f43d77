/*
 * Builds a save name for one converted message from its subject, sender and date, laid out by a
 * numeric naming choice from 0 to 10. Subject and sender have the characters that Windows bans in
 * file names, plus CR and LF, turned into spaces. The date comes from the MAPI delivery time, and
 * from the MailMessage date if that read throws. Subject and sender run in their own try blocks,
 * so when one fails it is logged and that part stays empty while the name is still built.
 */
using Aspose.Email.Mapi;
using Aspose.Email;
using System;

namespace EMLConverter
{
    public partial class MailConverter
    {
        #region Get Saving Naming
        /// <summary>
        /// mapiMessage supplies only the delivery time, and mailMessages supplies the subject, the
        /// sender and the fallback date. iFileNo is used only by choice 9 and fileName only by
        /// choice 10. No extension is added to the result.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, MailMessage mailMessages, int iFileNo, string fileName, int SelectedNamingCon)
        {
            // Every part starts as an empty string, so a step that is skipped or fails leaves a
            // blank in the name rather than a null.
            string SavingName = string.Empty;
            string subject = string.Empty;
            string emailfrom = string.Empty;
            string days = string.Empty;
            string mon = string.Empty;
            string years = string.Empty;
            string hours = string.Empty;
            string minutes = string.Empty;
            string seconds = string.Empty;
            try
            {
                // An empty subject skips the scrub. A null subject throws here, is caught and
                // logged, and leaves subject empty.
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    subject = mailMessages.Subject.ToString();
                    // Each character is replaced by a space rather than removed, so the length
                    // stays the same; "Re: a/b" becomes "Re  a b".
                    subject = subject.Replace(':', ' ');
                    subject = subject.Replace('/', ' ');
                    subject = subject.Replace('<', ' ');
                    subject = subject.Replace('>', ' ');
                    subject = subject.Replace('\\', ' ');
                    subject = subject.Replace('"', ' ');
                    subject = subject.Replace('|', ' ');
                    subject = subject.Replace('?', ' ');
                    subject = subject.Replace('*', ' ');
                    subject = subject.Replace('\r', ' ');
                    subject = subject.Replace('\n', ' ');
                }
            }
            catch (Exception ex)
            {
                string Message = String.Format(@"Output -- {0}", ex);
                LogDll.WriteErrorLog("-" + Message + Environment.NewLine);
            }
            try
            {
                // The sender's string form gets the same replacements as the subject, with the
                // same empty result if it is empty or the read throws.
                if (mailMessages.From.ToString().Length > 0)
                {
                    emailfrom = mailMessages.From.ToString();
                    emailfrom = emailfrom.Replace(':', ' ');
                    emailfrom = emailfrom.Replace('/', ' ');
                    emailfrom = emailfrom.Replace('<', ' ');
                    emailfrom = emailfrom.Replace('>', ' ');
                    emailfrom = emailfrom.Replace('\\', ' ');
                    emailfrom = emailfrom.Replace('"', ' ');
                    emailfrom = emailfrom.Replace('|', ' ');
                    emailfrom = emailfrom.Replace('?', ' ');
                    emailfrom = emailfrom.Replace('*', ' ');
                    emailfrom = emailfrom.Replace('\r', ' ');
                    emailfrom = emailfrom.Replace('\n', ' ');
                }
            }
            catch (Exception ex)
            {
                string Message = String.Format(@"Output -- {0}", ex);
                bool Log = LogDll.WriteErrorLog("-" + Message + Environment.NewLine);
            }
            try
            {
                // Each one-digit part gets a leading zero, so day 5 becomes "05" and the parts
                // have a fixed width.
                days = mapiMessage.DeliveryTime.Day.ToString();
                if (days.Length == 1)
                {
                    days = days.Insert(0, "0");
                }
                mon = mapiMessage.DeliveryTime.Month.ToString();
                if (mon.Length == 1)
                {
                    mon = mon.Insert(0, "0");
                }

                years = mapiMessage.DeliveryTime.Year.ToString();
                // DateTime.Year runs from 1 to 9999. Year 24 becomes "2024", year 123 becomes
                // "2123" and year 5 becomes only "05". Four-digit years pass unchanged.
                if (years.Length == 2)
                {
                    years = years.Insert(0, "20");
                }
                else if (years.Length == 3)
                {
                    years = years.Insert(0, "2");
                }
                else if (years.Length == 1)
                {
                    years = years.Insert(0, "0");
                }
                hours = mapiMessage.DeliveryTime.Hour.ToString();
                if (hours.Length == 1)
                {
                    hours = hours.Insert(0, "0");
                }
                minutes = mapiMessage.DeliveryTime.Minute.ToString();
                if (minutes.Length == 1)
                {
                    minutes = minutes.Insert(0, "0");
                }
                seconds = mapiMessage.DeliveryTime.Second.ToString();
                if (seconds.Length == 1)
                {
                    seconds = seconds.Insert(0, "0");
                }
            }
            catch (Exception ex)
            {
                // The same padding is applied to the MailMessage date. The error is logged only
                // after this fallback finishes, so if the fallback throws too, that exception
                // leaves the method.
                string Message = String.Format(@"Output -- {0}", ex);
                days = mailMessages.Date.Day.ToString();
                if (days.Length == 1)
                {
                    days = days.Insert(0, "0");
                }
                mon = mailMessages.Date.Month.ToString();
                if (mon.Length == 1)
                {
                    mon = mon.Insert(0, "0");
                }
                years = mailMessages.Date.Year.ToString();
                if (years.Length == 2)
                {
                    years = years.Insert(0, "20");
                }
                else if (years.Length == 3)
                {
                    years = years.Insert(0, "2");
                }
                else if (years.Length == 1)
                {
                    years = years.Insert(0, "0");
                }
                hours = mailMessages.Date.Hour.ToString();
                if (hours.Length == 1)
                {
                    hours = hours.Insert(0, "0");
                }
                minutes = mailMessages.Date.Minute.ToString();
                if (minutes.Length == 1)
                {
                    minutes = minutes.Insert(0, "0");
                }
                seconds = mailMessages.Date.Second.ToString();
                if (seconds.Length == 1)
                {
                    seconds = seconds.Insert(0, "0");
                }
                bool Log = LogDll.WriteErrorLog("-" + Message + Environment.NewLine);
            }

            // With subject "Report" and 5 March 2024, choice 0 gives "Report 05.03.2024".
            if (SelectedNamingCon == 0)
            {
                SavingName = subject + " " + days + "." + mon + "." + years;
            }
            else if (SelectedNamingCon == 1)
            {
                // Choices 1 and 2 differ only in date order: year first in choice 1, day first in
                // choice 2.
                SavingName = emailfrom + " " + subject + " " + years + "." + mon + "." + days;
            }
            else if (SelectedNamingCon == 2)
            {
                SavingName = emailfrom + " " + subject + " " + days + "." + mon + "." + years;
            }
            else if (SelectedNamingCon == 3)
            {
                SavingName = days + "." + mon + "." + years + " " + emailfrom + " " + subject;
            }
            else if (SelectedNamingCon == 4)
            {
                // Hour, minute and second are separated by spaces, not colons. 09:07:02 gives
                // "2024.03.05-09 07 02 sender subject".
                SavingName = years + "." + mon + "." + days + "-" + hours + " " + minutes + " " + seconds + " " + emailfrom + " " + subject;
            }
            else if (SelectedNamingCon == 5)
            {
                // Hour and minute run together with no separator, so 09:07 gives
                // "2024.03.05.0907".
                SavingName = years + "." + mon + "." + days + "." + hours + minutes;
            }
            else if (SelectedNamingCon == 6)
            {
                SavingName = emailfrom + " " + years + "." + mon + "." + days + "." + hours + minutes;
            }
            else if (SelectedNamingCon == 7)
            {
                // This is the only layout with the month first, as in "03.05.2024 Report sender".
                SavingName = mon + "." + days + "." + years + " " + subject + " " + emailfrom;
            }
            else if (SelectedNamingCon == 8)
            {
                SavingName = years + "." + mon + "." + days + " " + emailfrom + " " + subject;
            }
            else if (SelectedNamingCon == 9)
            {
                // This layout uses only the counter, so 3 becomes "3" and nothing from the message
                // goes into the name.
                SavingName = iFileNo.ToString();
            }
            else if (SelectedNamingCon == 10)
            {
                // fileName is returned as passed, without the character replacement used for
                // subject and sender.
                SavingName = fileName;
            }
            // Any choice outside 0 to 10 returns the empty string.
            return SavingName;
        }
        #endregion
    }
}
