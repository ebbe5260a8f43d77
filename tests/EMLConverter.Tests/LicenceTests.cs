/*
 * Checks the licence flow with HOME pointed at a fresh temp folder for each test. The tests cover
 * the activation dialog driven through the window, ActivateLic writing the licence file, TwentyOne
 * reporting the licence type, and the file's encrypted lines. XDG_CONFIG_HOME is cleared because
 * the tests expect the file under HOME/.config. Dispose restores HOME and deletes the folder.
 */
using System;
using System.IO;
using Xunit;

namespace EMLConverter.Tests
{
    // The licence check stays in force: no key is made, the checker stand-in always refuses.
    // These tests set the process's HOME (the library reads the licence file from it): other classes that do so join "HOME".
    [Collection("HOME")]
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor, so oldHome holds HOME as it was before
        /// the test changed it.
        /// </summary>
        readonly string home = Directory.CreateTempSubdirectory("emlconverter").FullName;
        readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
        readonly string licFile;

        public LicenceTests()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            licFile = Path.Combine(home, ".config", "Fendatix", "EMLConverter", ".EMLConverter");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }

        /// <summary>
        /// TwentyOne fills all three values by reference; only the type is returned.
        /// </summary>
        static string Type()
        {
            string type = "", email = "", lic = "";
            new MailConverter().TwentyOne(ref type, ref email, ref lic);
            return type;
        }

        [Fact]
        public void ActivateDialogRefusesAndWindowStaysDemo()
        {
            // The three Apply clicks meet, in turn, an empty form, an email without a key, and
            // both filled in. OK then closes the dialog before "show".
            string output = ProgramRunner.Run(home, "click ActLic", "click Apply", "type EmailText me@example.com", "click Apply",
                "type LicText 0123ABCD", "click Apply", "click OK", "show");

            Assert.Contains("> click Apply\nalert Warning: Email id is missing. Please enter Email id.", output);
            Assert.Contains("> click Apply\nalert Warning: License key is missing. Please enter License key.", output);
            Assert.Contains("> click Apply\nalert Warning: Activation failed | Wrong Email id or License key. Please enter the correct details.", output);
            Assert.Contains("> show\nwindow \"EML Converter Demo\"", output);
            // A refused activation must leave no licence file behind.
            Assert.False(File.Exists(licFile));
        }

        [Fact]
        public void LicenceFileIsRefusedAtNextStart()
        {
            // In this process the fresh file gives type ThreeSix. After the program has started
            // once, the window still says Demo and TwentyOne reports "PdfEml".
            Assert.True(new MailConverter().ActivateLic(3, "me@example.com", "0123ABCD"));
            Assert.True(File.Exists(licFile));
            Assert.Equal(ConstantsDll.ThreeSix, Type());

            string output = ProgramRunner.Run(home, "show");

            Assert.Contains("> show\nwindow \"EML Converter Demo\"", output);
            Assert.Equal("PdfEml", Type());
        }

        [Fact]
        public void LicenceFileRoundTripsThroughSecurity()
        {
            new MailConverter().ActivateLic(2, "me@example.com", "0123ABCD");

            string[] lines = File.ReadAllLines(licFile);

            // The email never appears in plain text. Each line decrypts with ENC_DEC_KEY to, in
            // order: "EMLConverter" with a newline, EMAIL_RE, the email and the key.
            Assert.DoesNotContain("me@example.com", File.ReadAllText(licFile));
            Assert.Equal(new[] { "EMLConverter\n", ConstantsDll.EMAIL_RE, "me@example.com", "0123ABCD" },
                Array.ConvertAll(lines, l => Security.Decrypt(l, ConstantsDll.ENC_DEC_KEY)));
            Assert.Equal("0123ABCD", Security.Decrypt(Security.Encrypt("0123ABCD", ConstantsDll.ENC_DEC_KEY), ConstantsDll.ENC_DEC_KEY));
        }
    }
}
