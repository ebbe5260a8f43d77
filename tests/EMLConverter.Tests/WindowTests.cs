using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EMLConverter.Tests
{
    public class WindowTests
    {
        const string ExitAlert = "alert Warning: Exit Application | Are you sure, you want to exit the application? | [No, Exit]";

        [Fact]
        public void QuitAsksFirstAndEndsOnlyOnExit()
        {
            string home = Directory.CreateTempSubdirectory("emlconverter").FullName;

            string output = ProgramRunner.Run(home, "answer 1000", "quit", "show", "answer 1001", "quit", "show");

            Assert.Contains(ExitAlert + " -> No\n> show\nwindow ", output);
            Assert.EndsWith(ExitAlert + " -> Exit\n", output);
            Assert.Single(Regex.Matches(output, "> show"));
            Directory.Delete(home, true);
        }
    }
}
