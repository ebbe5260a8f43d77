using System;
using System.Diagnostics;
using System.IO;

namespace EMLConverter.Tests
{
    // Runs the built program (`dotnet TalsaTixEMLConverter.dll`, copied beside the tests with its Info.plist and
    // Main.storyboard) as a child process with HOME set to `home`, types `events` on its standard input, and returns
    // what it printed. The program ends at the end of its input. A stand-in for the desktop's opener (`xdg-open`) is
    // first on PATH: it writes each URL or path the program hands it as a line of `opened.txt` in the home (see Opened).
    public static class ProgramRunner
    {
        public static string Run(string home, params string[] events)
        {
            // The opener lives under the test's own home, so tests running side by side never
            // share or overwrite it.
            string bin = Directory.CreateDirectory(Path.Combine(home, ".opener")).FullName;
            string opener = Path.Combine(bin, "xdg-open");
            File.WriteAllText(opener, "#!/bin/sh\necho \"$*\" >> \"$HOME/opened.txt\"\n");
            // Without the execute bit the program could not run the script as a command.
            File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            // Uses the host named in DOTNET_HOST_PATH when it is set, and otherwise whatever
            // `dotnet` is first on PATH.
            var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TalsaTixEMLConverter.dll"));
            info.Environment["HOME"] = home;
            // `bin` goes first so this xdg-open is found before any other on the machine.
            info.Environment["PATH"] = bin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            Directory.CreateDirectory(Path.Combine(home, "Desktop")); // a user's home has one; the logs go there
            using (var process = Process.Start(info))
            {
                // Both reads start before any input is written, so a child blocked on a full
                // output or error pipe cannot stall the writes or the wait.
                var output = process.StandardOutput.ReadToEndAsync();
                var errors = process.StandardError.ReadToEndAsync();
                foreach (var line in events)
                    process.StandardInput.WriteLine(line);
                // Closing standard input is what ends the program; without it the wait runs out.
                process.StandardInput.Close();
                // 120000 ms is two minutes. Kill(true) takes the child's own children too, and the
                // read tasks then end because the pipes close.
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the program did not end: " + output.Result + errors.Result);
                }
                return output.Result;
            }
        }

        // What the program handed to the desktop's opener, in order.
        public static string[] Opened(string home)
        {
            System.Threading.Thread.Sleep(100); // the opener runs beside the program: let its last line land
            string file = Path.Combine(home, "opened.txt");
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }
    }
}
