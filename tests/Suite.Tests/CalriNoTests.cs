/*
 * Runs CalriNo's forms inside the test process and checks the files and service state they leave
 * behind. The static constructor finds the repository root and puts its windows-host tools first
 * on PATH. Each test's constructor copies a fresh CYDERO_lib bundle next to the binaries and
 * empties the Host directory, where services.txt holds the service table and cmd.log the command
 * log. OnUiThread runs a test body on its own STA thread, where a timer records and answers every
 * message box. Start shows Form1 and waits until the blocked start has emptied the services.
 * Handlers are invoked through reflection with Call, and private controls are read with Field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CalriNo;
using Xunit;

namespace Suite.Tests
{
    /// <summary>
    /// CalriNo in this process, on a fresh copy of the sample bundle, with the cmd.exe and
    /// netstat stand-ins on PATH. The bundle's expiry date is past, so every start is blocked
    /// by the expiry check; the jobs behind it are reached by calling their handlers. Repair
    /// (AutoRepairMenuItem_Click, RepairForm) ends with Environment.Exit, so it has no test here.
    /// </summary>
    [Collection("CalriNo")]
    public class CalriNoTests
    {
        /// <summary>
        /// Field initializers run in textual order before the static constructor body, so Bin, and
        /// with it the adjusted ApplicationBase, exists before Repo is derived from it.
        /// </summary>
        private static readonly string Bin = AppBase();
        private static readonly string Lib = Path.Combine(Bin, "CYDERO_lib");
        /// <summary>
        /// ServiceController.GetServices reads services.txt from this same temp-path directory, so
        /// writing it here decides which services CalriNo sees as running.
        /// </summary>
        private static readonly string Host = Path.Combine(Path.GetTempPath(), "windows-host");
        /// <summary>
        /// The expired-start test creates this site and expects the blocked start to have deleted
        /// it.
        /// </summary>
        private static readonly string Site = Path.Combine(Path.GetTempPath(), "CalriNo_site", "www");
        private static readonly string Repo;
        /// <summary>
        /// The OnUiThread timer fills captions and messages in the order the boxes are seen, so
        /// index 0 is the expiry notice that every Start produces.
        /// </summary>
        private readonly List<string> captions = new List<string>();
        private readonly List<string> messages = new List<string>();
        /// <summary>
        /// Every recorded box is closed with this result. Only the kill test changes it, to OK.
        /// </summary>
        private DialogResult answer = DialogResult.No;

        static CalriNoTests()
        {
            Repo = Bin;
            while (!File.Exists(Path.Combine(Repo, "Suite.slnx"))) Repo = Path.GetDirectoryName(Repo.TrimEnd('/'));
            // The ':' separator is the Unix PATH separator. The change is process-wide and lasts
            // for every test in this class.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Repo, "stubs", "windows-host") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// CalriNo joins its paths to the base directory with no separator, as a started exe's
        /// base directory ends with one. The test runner's does not, so it is given one here.
        /// </summary>
        private static string AppBase()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            // ApplicationBase is read-only through the public API, so the setup object behind the
            // current domain is fetched through its non-public property and changed in place.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = bin;
            return bin;
        }

        /// <summary>
        /// xUnit creates a new instance for each test. Each test therefore starts with empty
        /// captions and messages, an untouched copy of the sample bundle and an empty Host
        /// directory.
        /// </summary>
        public CalriNoTests()
        {
            if (Directory.Exists(Lib)) Directory.Delete(Lib, true);
            string sample = Path.Combine(Repo, "CalriNo", "CYDERO_lib");
            foreach (string file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                // The substring keeps the leading separator, so sample/system/x becomes
                // Lib/system/x.
                string copy = Lib + file.Substring(sample.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            if (Directory.Exists(Host)) Directory.Delete(Host, true);
            Directory.CreateDirectory(Host);
            // Relative paths opened while a test runs resolve against Bin, where the bundle was
            // copied.
            Directory.SetCurrentDirectory(Bin);
        }

        private static string LibFile(string name)
        {
            // Tests name bundle files Windows-style. The backslashes become '/' so the same names
            // work on this file system.
            return Path.Combine(Lib, name.Replace('\\', '/'));
        }

        /// <summary>
        /// The index is zero-based, so index 301 is the file's 302nd line. The file is rewritten
        /// with CRLF separators and no trailing newline, and an index past the end throws.
        /// </summary>
        private static void SetLine(string file, int index, string value)
        {
            string[] lines = File.ReadAllLines(LibFile(file));
            lines[index] = value;
            File.WriteAllText(LibFile(file), string.Join("\r\n", lines));
        }

        private static void SetServices(params string[] running)
        {
            // Only Running entries are written, one "NAME\tRunning" line each, which is the format
            // GetServices parses. With no names the table is an empty file.
            File.WriteAllLines(Path.Combine(Host, "services.txt"), running.Select(name => name + "\tRunning"));
        }

        private static string Services()
        {
            string table = Path.Combine(Host, "services.txt");
            // Trimming makes an absent table and an empty table both read as "", which is the
            // condition Start waits for. Several services come back joined by "\n" in the order
            // they were written.
            return File.Exists(table) ? File.ReadAllText(table).Trim() : "";
        }

        private static string Log()
        {
            string log = Path.Combine(Host, "cmd.log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        private static object Field(object target, string name)
        {
            // This finds only non-public instance fields declared on the runtime type. A wrong
            // name makes GetField return null and the GetValue call throw.
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        private static void Call(object target, string handler)
        {
            // Handlers get a null sender and EventArgs.Empty. Anything they throw arrives wrapped
            // in TargetInvocationException, which OnUiThread unwraps.
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        private static T OpenForm<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The loop polls for up to 20 seconds. DoEvents lets timers and queued UI work of the form
        /// under test run meanwhile. The condition is evaluated once more at the end so a success
        /// in the last interval still counts.
        /// </summary>
        private static bool Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// Runs the test on its own UI thread. A timer answers each message box with the
        /// test's answer and keeps its caption and text.
        /// </summary>
        private void OnUiThread(Action test)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                // A Windows Forms timer ticks on this thread's message loop, which keeps running
                // inside a modal MessageBox loop, so it can close boxes a handler is blocked on.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (sender, e) =>
                {
                    // Message boxes are found as open forms whose type name contains "MessageBox".
                    // The copy into an array lets the loop close boxes while OpenForms changes.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray())
                    {
                        captions.Add(box.Text);
                        // The text is recovered by joining every private string field of the box
                        // with "|". Assertions therefore use Contains rather than equality.
                        messages.Add(string.Join("|", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                        // Setting DialogResult on a modal form ends its modal loop, and the
                        // handler that showed it receives this value.
                        box.DialogResult = answer;
                    }
                };
                closer.Start();
                try
                {
                    test();
                }
                catch (Exception e)
                {
                    // Failures from Call arrive wrapped by reflection. The inner exception is kept
                    // so the test reports the handler's own error.
                    failure = e is TargetInvocationException ? e.InnerException : e;
                }
                closer.Stop();
                // Forms are disposed on the thread that created them, so the next test's OpenForm
                // lookups and Pump conditions do not see this test's forms.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray()) form.Dispose();
            });
            // Windows Forms controls and modal dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000), "the UI thread did not finish");
            // Rethrowing through ExceptionDispatchInfo keeps the original stack trace of the UI
            // thread's exception.
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Starts Form1 as the program does and waits for the blocked start's uninstall.</summary>
        private Form1 Start()
        {
            Form1 form = new Form1();
            form.Show();
            // Every blocked start ends by removing the services and closing its uninstall form.
            // Waiting for both keeps that work from overlapping the rest of the test.
            Assert.True(Pump(() => Services() == "" && OpenForm<uninstall>() == null));
            return form;
        }

        [Fact]
        public void ExpiredStartIsBlocked()
        {
            // Running services and a site file are set up first so the test can see that the
            // blocked start stopped and removed them.
            SetServices(".CalriNo_Apache", ".CalriNo_mysql");
            Directory.CreateDirectory(Site);
            File.WriteAllText(Path.Combine(Site, "index.php"), "site");
            OnUiThread(() =>
            {
                Form1 form = Start();

                Assert.Equal(new[] { "到期提醒" }, captions);
                Assert.Contains("已经超过使用时间限制", messages[0]);
                // The second argument names the item in the failure message when one is still
                // enabled.
                foreach (string item in new[] { "openSiteMenuItem", "startServiceMenuItem", "restartServiceMenuItem", "viewServicesMenuItem", "queryPortMenuItem", "changePortMenuItem" })
                    Assert.False(((ToolStripMenuItem)Field(form, item)).Enabled, item);
                Assert.Equal("", Services());
                Assert.False(Directory.Exists(Site));
            });
        }

        [Fact]
        public void RunCountPastItsLimitIsBlocked()
        {
            SetLine("system\\limit.dll", 301, "2");
            SetLine("system\\limit.dll", 303, "2");
            OnUiThread(() =>
            {
                Start();

                Assert.Equal(new[] { "到期提醒" }, captions);
                Assert.Contains("已经超过使用次数限制", messages[0]);
                string[] limit = File.ReadAllLines(LibFile("system\\limit.dll"));
                Assert.Equal("3", limit[303]);
                Assert.Equal("3", limit[304]);
            });
        }

        [Fact]
        public void RevocationAtStartIsBlocked()
        {
            SetLine("system\\limit.dll", 68, "no");
            SetServices(".CalriNo_Apache", ".CalriNo_mysql");
            OnUiThread(() =>
            {
                Start();

                Assert.Equal("权限回收", captions[0]);
                Assert.Contains("禁止您继续再使用", messages[0]);
            });
        }

        [Fact]
        public void RevocationOnATakebackTickShowsForm3AndUninstalls()
        {
            OnUiThread(() =>
            {
                Form1 form = Start();
                SetServices(".CalriNo_Apache", ".CalriNo_mysql");
                SetLine("system\\limit.dll", 68, "No");

                // The timer's handler is called directly, so the test does not wait for the
                // timer's interval.
                Call(form, "TakebackTimer_Tick");

                Assert.Equal("权限回收", OpenForm<Form3>().Text);
                Assert.True(Pump(() => Services() == ""));
            });
        }

        /// <summary>
        /// The second rule, system-v.ini of 88 bytes, reads the file through a relative path with
        /// backslashes, which MONO_IOMAP does not map for FileInfo: on Mono that rule throws and is
        /// skipped, so only the first rule is tried here.
        /// </summary>
        [Fact]
        public void IntegrityTimerClosesTheProgramWithoutSystemIni()
        {
            OnUiThread(() =>
            {
                Form1 form = Start();
                // The file is removed after Start so that only the integrity tick, not the start,
                // can react to its absence.
                File.Delete(LibFile("system\\system.ini"));

                Call(form, "IntegrityTimer_Tick");

                // The program is treated as closed once no form remains open.
                Assert.True(Pump(() => Application.OpenForms.Count == 0));
            });
        }

        [Fact]
        public void StartButtonRunsApacheAndMySqlAndRewritesTheSiteLines()
        {
            SetLine("system\\phpsys_cydero.config", 4, "1");
            OnUiThread(() =>
            {
                Form1 form = Start();

                Call(form, "Button1_Click");

                // The two services may be written to the table in either order, so both orders are
                // accepted. Services() is also the assertion message.
                Assert.True(Pump(() => Services() == ".CalriNo_Apache\tRunning\n.CalriNo_mysql\tRunning" || Services() == ".CalriNo_mysql\tRunning\n.CalriNo_Apache\tRunning"), Services());
                string site = File.ReadAllText(LibFile("Apache\\bin\\apr_crypto_openssl1-12a.dll"));
                // The expected DocumentRoot and Directory lines join the temp path and the site
                // folder with a backslash.
                Assert.Contains("    DocumentRoot \"" + Path.GetTempPath() + "CalriNo_site\\www\"", site);
                Assert.Contains("  <Directory \"" + Path.GetTempPath() + "CalriNo_site\\www\">", site);
                Assert.Contains("Include bin/apr_crypto_openssl1-12a.dll", File.ReadAllText(LibFile("Apache\\bin\\apr_crypto_openssl1-18a.dll")));
                Assert.Contains("ServerRoot", File.ReadAllText(LibFile("Apache\\bin\\apr_crypto_openssl1-12.dll")));
                // The log must show httpd.exe installing the .CalriNo_Apache service from the
                // bundle, with the given configuration file.
                Assert.Contains("\"" + Bin + "CYDERO_lib\\Apache\\bin\\httpd.exe\" -f \"" + Bin + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-18a.dll\" -k install -n .CalriNo_Apache", Log());
            });
        }

        [Theory]
        [InlineData("0", "9008")]
        [InlineData("1", "9010")]
        public void StartButtonRunsNginxWithItsFastCgiPortAndMySql(string mode, string fastCgiPort)
        {
            SetLine("system\\phpsys_cydero.config", 0, "Nginx-PHPWNMP");
            SetLine("system\\phpsys_cydero.config", 4, mode);
            OnUiThread(() =>
            {
                Form1 form = Start();

                Call(form, "Button1_Click");

                Assert.True(Pump(() => Services() == ".CalriNo_mysql\tRunning" && Log().Contains("start nginx")), Services());
                // Single throws unless exactly one logged line starts the nginx launcher.
                string launcher = Log().Split('\n').Single(line => line.Contains("nginx_Pack.exe"));
                Assert.StartsWith("\"" + Bin + "CYDERO_lib\\system\\nginx_Pack.exe\" \"" + Bin + "CYDERO_lib\\system\\php-cgi_Pack.exe\" \"", launcher);
                Assert.EndsWith("php.ini\" -n 2 -i 127.0.0.1 -p " + fastCgiPort, launcher);
            });
        }

        /// <summary>
        /// MySQL that does not start: a command interpreter that runs nothing stands before the
        /// stand-in on PATH, so the port check reads my.ini, here with a port line spaced by hand.
        /// </summary>
        [Fact]
        public void StartMySqlReportsItsPortTakenWhenTheServiceDoesNotRun()
        {
            // Port 0 lets the OS pick a free port. The listener keeps it occupied until after the
            // UI thread has finished.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            SetLine("MySQL\\my.ini", 1, "port = " + port);
            string idle = Path.Combine(Host, "idle");
            Directory.CreateDirectory(idle);
            // This cmd.exe reads its input up to a line starting with EXIT and prints nothing, so
            // the commands CalriNo sends run nowhere and MySQL never starts.
            File.WriteAllText(Path.Combine(idle, "cmd.exe"), "#!/bin/sh\nsed -n '/^EXIT/q'\n");
            Process.Start("chmod", "+x " + Path.Combine(idle, "cmd.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            OnUiThread(() =>
            {
                Form1 form = Start();
                // PATH is swapped only around the MySQL start, after Start has already run with
                // the normal tools, and the finally restores it even when the call throws.
                Environment.SetEnvironmentVariable("PATH", idle + ":" + path);
                try
                {
                    new startmsql { Owner = form }.xiancheng();
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            });
            listener.Stop();

            // Two boxes are expected: the expiry notice from Start, then the port report from the
            // MySQL start.
            Assert.Equal(new[] { "到期提醒", "Lccee提示" }, captions);
            Assert.Contains("数据库端口：" + port + "已经被占用", messages[1]);
        }

        [Fact]
        public void UninstallStopsNginxAndRemovesMySql()
        {
            SetLine("system\\phpsys_cydero.config", 0, "Nginx-PHPWNMP");
            OnUiThread(() =>
            {
                Form1 form = Start();
                // MySQL is marked running and the old log deleted, so the assertions see only what
                // the uninstall does.
                SetServices(".CalriNo_mysql");
                File.Delete(Path.Combine(Host, "cmd.log"));

                Call(form, "UninstallServiceMenuItem_Click");

                Assert.True(Pump(() => Services() == "" && Log().Contains("EXIT")));
                Assert.Contains("nginx.exe -s stop", Log());
            });
        }

        /// <summary>
        /// Columns are: the server, the mode, the website and FastCGI ports the form should show, a
        /// file with its expected website line, and a second check. For Apache the second check is
        /// more text in the same file; otherwise it is another file. Last come the FastCGI file and
        /// line, where null skips that check.
        /// </summary>
        [Theory]
        [InlineData("Apache", "0", "80", "", "Apache\\conf\\extra\\PHP_Pack.ini", "Listen 8090", "<VirtualHost *:8090>", null, null)]
        [InlineData("Nginx-PHPWNMP", "0", "80", "9008", "Nginx-PHPWNMP\\conf\\nginx.conf", "        listen       8090;", null, "Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf", "fastcgi_pass   127.0.0.1:9020;")]
        [InlineData("Nginx-PHPWNMP", "1", "8080", "9010", "Nginx-PHPWNMP\\docs\\php.dll", "        listen       8090;", "Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", "Nginx-PHPWNMP\\docs\\php.dll", "fastcgi_pass   127.0.0.1:9020;")]
        public void PortChangeShowsAndChangesTheWebsiteAndFastCgiPorts(string server, string mode, string website, string fastCgi, string websiteFile, string websiteLine, string alsoFile, string fastCgiFile, string fastCgiLine)
        {
            SetLine("system\\phpsys_cydero.config", 0, server);
            SetLine("system\\phpsys_cydero.config", 4, mode);
            OnUiThread(() =>
            {
                Form1 form = Start();
                Call(form, "ChangePortMenuItem_Click");
                Formduan change = OpenForm<Formduan>();
                TextBox websiteBox = (TextBox)Field(change, "textBox3");
                TextBox fastCgiBox = (TextBox)Field(change, "textBox1");
                Assert.Equal(website, websiteBox.Text);
                Assert.Equal(fastCgi, fastCgiBox.Text);

                websiteBox.Text = "8090";
                Call(change, "button3_Click");
                Assert.Contains(websiteLine, File.ReadAllText(LibFile(websiteFile)));
                // For Apache, alsoFile holds a second expected line of websiteFile rather than a
                // file name.
                if (server == "Apache") Assert.Contains(alsoFile, File.ReadAllText(LibFile(websiteFile)));
                else if (alsoFile != null) Assert.Contains(websiteLine, File.ReadAllText(LibFile(alsoFile)));
                if (fastCgiFile != null)
                {
                    fastCgiBox.Text = "9020";
                    Call(change, "button1_Click");
                    Assert.Contains(fastCgiLine, File.ReadAllText(LibFile(fastCgiFile)));
                }
                // Boxes after the expiry notice, one per applied change, must all carry the same
                // caption.
                Assert.All(captions.Skip(1), caption => Assert.Equal("关于软件", caption));
            });
        }

        [Theory]
        [InlineData("", "端口不能为空")]
        [InlineData("eighty", "必须为数字")]
        [InlineData("70000", "超过范围")]
        [InlineData("taken", "已经被占用")]
        [InlineData("80.5", "必须为数字")]
        [InlineData("90.5", "必须为数字", "textBox1", "button1_Click")]
        public void PortChangeRefusesABadPort(string input, string message, string box = "textBox3", string handler = "button3_Click")
        {
            // The listener's port stands in for the "taken" input, so the port check finds a real
            // occupied port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string before = File.ReadAllText(LibFile("Apache\\conf\\extra\\PHP_Pack.ini"));
            OnUiThread(() =>
            {
                Form1 form = Start();
                Call(form, "ChangePortMenuItem_Click");
                Formduan change = OpenForm<Formduan>();
                ((TextBox)Field(change, box)).Text = input == "taken" ? ((IPEndPoint)listener.LocalEndpoint).Port.ToString() : input;

                Call(change, handler);

                // Index 1 is the first box after Start's expiry notice.
                Assert.Equal("Lccee提示", captions[1]);
                Assert.Contains(message, messages[1]);
            });
            listener.Stop();
            // The Apache port file must be byte-for-byte unchanged after any refused input.
            Assert.Equal(before, File.ReadAllText(LibFile("Apache\\conf\\extra\\PHP_Pack.ini")));
        }

        [Theory]
        [InlineData("free", "Lccee提醒", "没有被占用")]
        [InlineData("taken", "Lccee提示", "已被占用")]
        [InlineData("", "Lccee提示", "端口号不能为空")]
        [InlineData("x", "Lccee提示", "必须为数字")]
        [InlineData("-1", "Lccee提示", "超过范围")]
        [InlineData("80.5", "Lccee提示", "必须为数字")]
        public void PortQueryChecksOnePort(string input, string caption, string message)
        {
            // The listener keeps one port occupied. The probe is opened and closed at once to
            // obtain a port that was just free.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int taken = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            OnUiThread(() =>
            {
                // Formcha is opened on its own, without Form1, so no expiry box appears and
                // exactly one box is expected.
                Formcha query = new Formcha();
                query.Show();
                ((TextBox)Field(query, "portTextBox")).Text = input == "free" ? free.ToString() : input == "taken" ? taken.ToString() : input;

                Call(query, "checkPortButton_Click");

                Assert.Equal(caption, captions.Single());
                Assert.Contains(message, messages.Single());
            });
            listener.Stop();
        }

        [Fact]
        public void PortQueryListsAListenerAndKillsItsProcess()
        {
            // The Python child binds an ephemeral loopback port, prints it and then sleeps for 60
            // seconds. ReadLine returns only once the socket is bound and listening.
            ProcessStartInfo info = new ProcessStartInfo("python3", "-c \"import socket,time; s=socket.socket(); s.bind(('127.0.0.1',0)); s.listen(1); print(s.getsockname()[1], flush=True); time.sleep(60)\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process holder = Process.Start(info);
            string port = holder.StandardOutput.ReadLine();
            // Every box in this test, including any confirmation before the kill, is answered with
            // OK.
            answer = DialogResult.OK;
            try
            {
                OnUiThread(() =>
                {
                    Formcha query = new Formcha();
                    query.Show();

                    Call(query, "showListButton_Click");

                    DataGridView grid = (DataGridView)Field(query, "dataGridView1");
                    // The row is found by its port, which must appear in exactly one row. Its PID
                    // cell must equal the Python child's process ID.
                    DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["C_Port"].Value == port);
                    Assert.Equal(holder.Id.ToString(), row.Cells["c_pid"].Value);
                    Assert.Equal("LISTENING", row.Cells["C_State"].Value);
                    // The row's PID cell becomes the current cell before the kill handler runs.
                    grid.CurrentCell = row.Cells["c_pid"];

                    Call(query, "killProcessMenuItem_Click");

                    // The child must exit within 5 seconds of the kill handler.
                    Assert.True(holder.WaitForExit(5000));
                });
            }
            finally
            {
                // If the child was not killed, it is ended here so it does not outlive the test.
                if (!holder.HasExited) holder.Kill();
            }
        }
    }
}
