// Stand-in for MailBee.NET (MailBee.Global): not AfterLogic's code; the licence key is only stored, it unlocks nothing.
namespace MailBee
{
    public static class Global
    {
        public static string LicenseKey { get; set; }
    }
}
