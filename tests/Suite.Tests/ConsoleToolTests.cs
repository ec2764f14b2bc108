/*
 * Runs the CloudEV console tools as separate Mono processes in a per-test temp folder and checks
 * what they print and what files they leave behind. Run starts a process and collects its whole
 * standard output, and Mono points it at an exe in the test's output folder. StartServer launches
 * CloudEVServer on a port from FreePort and keeps the process so Dispose can kill it, and Dispose
 * then deletes the folder. Each test seeds station.txt or port.txt, runs one tool and compares the
 * printed text or the stored files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// CloudEVCmd, CloudEVCmdPlus and CloudEVRegist, each run as its built exe under Mono from a
    /// fresh temp folder, against the server stand-in on a free loopback port.
    /// </summary>
    public class ConsoleToolTests : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A new GUID per instance gives each test its own folder, since xUnit builds a fresh
        /// instance for every test case.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "suite-" + Guid.NewGuid().ToString("N"));
        private Process server;

        public ConsoleToolTests()
        {
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            if (server != null && !server.HasExited) server.Kill();
            Directory.Delete(work, true);
        }

        private static string Run(string command, string arguments, string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // MONO_IOMAP=all makes Mono match file paths without regard to case or separator
            // style.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit, so a child that fills the
                // pipe buffer cannot block both processes; carriage returns are then dropped so
                // expected strings can use plain \n.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Replace("\r", "").Trim();
            }
        }

        private static string Mono(string exe, string arguments, string folder)
        {
            return Run("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments, folder);
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port; once the listener stops nothing listens there,
            // which the no-server tests rely on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private int StartServer()
        {
            int port = FreePort();
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "CloudEVServer.exe") + "\" " + port);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            // Blocks until the server prints its first line, which is taken as the sign that it is
            // ready before the tool connects.
            server.StandardOutput.ReadLine();
            return port;
        }

        [Theory]
        [InlineData("hello", "POST /xb/php/hello")]
        [InlineData("hello /xb/other", "POST /xb/other/hello")]
        [InlineData("hello /xb/other \"a=1&b=2\"", "POST /xb/other/hello\na=1&b=2")]
        public void CloudEVCmdPostsToTheSavedStationAndPrintsTheReply(string arguments, string reply)
        {
            File.WriteAllText(Path.Combine(work, "station.txt"), "127.0.0.1:" + StartServer());

            Assert.Equal(reply, Mono("CloudEVCmd.exe", arguments, work));
        }

        [Fact]
        public void CloudEVCmdBlanksTheStationWhenTheServerDoesNotAnswer()
        {
            File.WriteAllText(Path.Combine(work, "station.txt"), "127.0.0.1:" + FreePort());

            Assert.Equal("", Mono("CloudEVCmd.exe", "hello", work));
            // The BOM and line ends are trimmed, so a station file rewritten as empty still
            // compares equal to "".
            Assert.Equal("", File.ReadAllText(Path.Combine(work, "station.txt")).Trim('\uFEFF', '\r', '\n'));
        }

        [Theory]
        [InlineData(true, "", "127.0.0.1")]
        [InlineData(false, "errfile", null)]
        public void CloudEVCmdProbesThisHostWhenNoStationIsSaved(bool serverOnPort80, string output, string saved)
        {
            // unshare -rn gives the script its own user and network namespace, where only a
            // loopback device exists and has to be brought up, and where the server may bind port
            // 80; $! is the background server, so the kill only matters when one was started.
            string script = "ip link set lo up; " +
                (serverOnPort80 ? "mono '" + Path.Combine(Bin, "CloudEVServer.exe") + "' 80 >/dev/null & sleep 2; " : "") +
                "MONO_IOMAP=all mono '" + Path.Combine(Bin, "CloudEVCmd.exe") + "'; kill $! 2>/dev/null";
            string printed = Run("unshare", "-rn sh -c \"" + script + "\"", work);

            Assert.Equal(output, printed);
            string station = Path.Combine(work, "station.txt");
            // With no server the tool prints errfile and no station.txt may exist, so null is
            // expected.
            Assert.Equal(saved, File.Exists(station) ? File.ReadAllText(station).Trim('\uFEFF', '\r', '\n') : null);
        }

        [Fact]
        public void CloudEVCmdPlusPutsThePasswordInPlaceOfThePlaceholder()
        {
            string folder = Path.Combine(work, "tool");
            Directory.CreateDirectory(folder);
            // port.txt goes in the parent of the tool's working folder, while station.txt is later
            // looked for in the working folder itself.
            File.WriteAllText(Path.Combine(work, "port.txt"), StartServer() + "\r\n");

            string printed = Mono("CloudEVCmdPlus.exe", "login /xb/php \"{'p':'DFD5C8D02B06CA4785B96A51644C6DD9','n':1}\"", folder);

            // The placeholder is uppercase hex, so this lowercase-only pattern succeeds only if
            // the tool sent some other 32-character value in its place.
            Match sent = Regex.Match(printed, "^POST /xb/php/login\n\\{'p':'([0-9a-f]{32})','n':1\\}$");
            Assert.True(sent.Success, printed);
        }

        [Fact]
        public void CloudEVCmdPlusSendsNothingAndBlanksTheStationWithoutAServer()
        {
            string folder = Path.Combine(work, "tool");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(work, "port.txt"), FreePort().ToString());

            Assert.Equal("", Mono("CloudEVCmdPlus.exe", "login /xb/php \"{}\"", folder));
            Assert.Equal("", File.ReadAllText(Path.Combine(folder, "station.txt")).Trim('\uFEFF', '\r', '\n'));
        }

        [Fact]
        public void CloudEVRegistRefusesAWrongHash()
        {
            // A hash that doesn't match leaves only the start line printed and no regist.ini
            // written.
            Assert.Equal("start", Mono("CloudEVRegist.exe", "B 4102444800 0123456789abcdef0123456789abcdef", work));
            Assert.False(File.Exists(Path.Combine(work, "regist.ini")));
        }

        [Fact]
        public void CloudEVRegistRegistrationIsStoredAndReadBackButAPastDateIsNotAccepted()
        {
            string ini = Path.Combine(work, "regist.ini");
            Assert.Equal("start\nerr", Mono("CloudEVRegist.exe", "C x", work));

            // The registration that B guards, called directly, with a date already past.
            MethodInfo register = Assembly.Load("CloudEVRegist").GetType("CloudEVRegist.Program").GetMethod("IniPHPValue", BindingFlags.NonPublic | BindingFlags.Static);
            // The method is private, so it is reached by reflection; it writes the [zreg] section
            // and returns true.
            Assert.True((bool)register.Invoke(null, new object[] { ini, "1600000000" }));

            string stored = File.ReadAllText(ini);
            Assert.Matches("\\[zreg\\]\r\ndeviceid=.+\r\nregdate=1600000000\r\nvdate=\\d+\r\nhash=[0-9a-f]{32}\r\n", stored);
            // R reads back the stored regdate, yet C still prints err for the past date.
            Assert.Equal("start\n1600000000", Mono("CloudEVRegist.exe", "R", work));
            Assert.Equal("start\nerr", Mono("CloudEVRegist.exe", "C x", work));

            // Swapping in a different 32-character hash still gives err.
            File.WriteAllText(ini, Regex.Replace(stored, "hash=\\w+", "hash=00000000000000000000000000000000"));
            Assert.Equal("start\nerr", Mono("CloudEVRegist.exe", "C x", work));
        }
    }
}
