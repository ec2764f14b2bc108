/*
 * Watches a local service from a window that lives in the tray. The constructor shows the install
 * directory, a version read from an HTML file and the host's IP addresses. It then runs a web
 * check on port 8068 and a TCP connect check on port 8282, and appends colored CInfo lines to
 * DyncLines, which ItemShow turns into list box items. A 300-second timer and the open-page button
 * repeat those checks and trim the log to 100 entries. Closing or minimizing hides the window to
 * the tray, and only the tray Exit item really closes it. Two more buttons do other jobs: one
 * unpacks an upgrade zip with 7za and hands its ctrl.txt sections to UpdateInfo, the other stops a
 * service through net stop.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows;

using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using System.Windows.Media;
using System.Windows.Threading;
using System.Net.Sockets;

namespace ServerMon
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    { 
        WindowState ws;
        WindowState wsl;
        /// <summary>
        /// Created in SetNotifyIcon, which has to run before contextMenu because contextMenu
        /// attaches its menu to this icon.
        /// </summary>
        NotifyIcon notifyIcon = null;

        /// <summary>
        /// 执行http Get请求并返回数据
        /// </summary>
        private string HttpGet(string Url, string postDataStr)
        {
            // A "?" and the query text are added only when postDataStr is non-empty; webCheck
            // passes "" so the URL is used unchanged.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);

            try
            {
                // 指定请求方式为GET
                request.Method = "GET";
                request.ContentType = "application/json";
                // 发送get请求并获取响应对象
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                // 读取返回消息
                Stream myResponseStream = response.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the response declares.
                StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.GetEncoding("utf-8"));
                string retString = myStreamReader.ReadToEnd();
                myStreamReader.Close();

                if (myResponseStream != null)
                {
                    myResponseStream.Close();
                }

                return retString;
            }
            catch (Exception err)
            {
                // On any failure the exception message is returned in place of a body, so callers
                // can only tell an error from content by its text, which is how webCheck judges
                // the result.
                return err.Message;
            }
        }

        /// <summary>
        /// Runs the command through cmd.exe /C with standard output redirected and returns what it
        /// printed; returns "" for a null or empty command, or when starting fails (the error goes
        /// only to the console). The output is read after the wait, and ReadToEnd returns once the
        /// child closes its standard output.
        /// </summary>
        public string Execute(string command, int seconds)
        {
            string output = ""; //输出字符串
            if (command != null && !command.Equals(""))
            {
                Process process = new Process();//创建进程对象
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = "cmd.exe";//设定需要执行的命令
                startInfo.Arguments = "/C " + command;//“/C”表示执行完命令后马上退出
                startInfo.UseShellExecute = false;//不使用系统外壳程序启动
                startInfo.RedirectStandardInput = false;//不重定向输入
                startInfo.RedirectStandardOutput = true; //重定向输出
                startInfo.CreateNoWindow = true;//不创建窗口
                process.StartInfo = startInfo;
                try
                {
                    if (process.Start())//开始进程
                    {
                        if (seconds == 0)
                        {
                            process.WaitForExit();//这里无限等待进程结束
                        }
                        else
                        {
                            process.WaitForExit(seconds); //等待进程结束，等待时间为指定的毫秒
                        }
                        output = process.StandardOutput.ReadToEnd();//读取进程的输出
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }

                finally
                {
                    if (process != null)
                        process.Close();
                }
            }
            return output;
        }

        /// <summary>
        /// Cuts the value after the tag from at most 100 characters starting at the tag's first
        /// match, keeping only that first line; returns "" when the tag is absent. Trim runs before
        /// the tag is removed, so for "TAG 2.1\r\n&lt;br&gt;" the result is " 2.1", with the space
        /// kept.
        /// </summary>
        public string getHtmlVer(string addition)
        {
            string tag = "服务端版本:";
            int num = addition.IndexOf(tag);
            if (num == -1)
                return "";

            // Math.Min keeps the length inside the string when the tag sits near its end.
            string cutstr = addition.Substring(num, Math.Min(100, addition.Length - num));

            cutstr = cutstr.Split('\n')[0];
            cutstr = cutstr.Replace("\r", "").Trim();
            cutstr = cutstr.Replace(tag, "");
            return cutstr;
        }

        /// <summary>
        /// Returns one section of an INI-like text: the lines after a "[key]" header up to the next
        /// bracketed line, skipping blank and // lines, or "" if the header never appears. The
        /// original line, with its "\r", is kept: for "[introduce]\r\nline A\r\n//
        /// note\r\n[depent]\r\nx" and key "introduce", the result is "line A\r\n".
        /// </summary>
        public string getCtrlInfo(string ctrlstr,string key)
        {
            string[] lines = ctrlstr.Split('\n');
            bool stat = false;
            string retstr = "";
            foreach(string line in lines)
            {
                string usestr = line.Replace("\r", "").Trim();
                if (usestr == "")
                {
                    continue;
                }

                if (usestr.StartsWith("//"))
                {
                    continue;
                }

                // The header test comes before the stop test, so a repeated "[key]" inside the
                // section is skipped instead of ending it.
                if (usestr == "[" + key + "]")
                {
                    stat = true;
                    continue;
                }

                if (stat)
                {
                    // usestr is non-empty here, so both Substring calls are in range; any line
                    // that starts with "[" and ends with "]" ends the section.
                    if (usestr.Substring(0, 1) == "[" && usestr.Substring(usestr.Length-1, 1) == "]")
                    {
                        break;
                    }

                    retstr+=line+"\n";
                }
            }

            return retstr;
        }



        /// <summary>
        /// The log shown in dynctext. Each entry's color is a name that ItemShow passes to
        /// ColorConverter, so only names WPF recognizes work. The timer and button handlers trim it
        /// to the newest 100 entries.
        /// </summary>
        private List<CInfo> DyncLines = new List<CInfo>();
        private DispatcherTimer dispatcherTimer = null;
        /// <summary>
        /// Set only by the tray Exit item; while it is false, Window_Closing cancels every close.
        /// </summary>
        private bool isContentClose = false;
        /// <summary>
        /// Replaced in the constructor by getVerFromFile, which gives "" when the file can't be
        /// read or has no version tag.
        /// </summary>
        string server_ver = "未发现";
        public MainWindow()
        {
            InitializeComponent();
            this.SetNotifyIcon();
            // Must follow SetNotifyIcon, since it sets notifyIcon.ContextMenuStrip.
            contextMenu();
            MyDirectory.Text = "安装目录    "+ System.Environment.CurrentDirectory;
            List<string> ips = getIPS();
            server_ver = getVerFromFile();
            // Inserted at index 0 so the version line heads the IP list.
            ips.Insert(0,"服务端版本号:  "+ server_ver);
            netlist.ItemsSource = ips;
            CInfo info_ = new CInfo(System.DateTime.Now.ToString());
            DyncLines.Add(info_);
            // HttpGet catches its own request errors, so an exception here comes from elsewhere in
            // the checks, such as socket setup; it is logged in red and startup goes on.
            try
            {                
                webCheck();
                socketCheck();
            }
            catch(Exception err)
            {
                CInfo info1 = new CInfo("异常:  " + err.Message, "Red");               
                DyncLines.Add(info1);
            }
            ItemShow();

            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(300000); //每隔300秒自检
            dispatcherTimer.Tick += DispatcherTimer_Tick;
            dispatcherTimer.Start();
        }

        /// <summary>
        /// Adds a separator and a blue timestamp, reruns both checks (an exception adds a red
        /// message and a blue suggestion), trims the log, redraws it and scrolls to the newest
        /// line.
        /// </summary>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {           
            DyncLines.Add(new CInfo("-------------------------------------------------"));
            DyncLines.Add(new CInfo(System.DateTime.Now.ToString(), "Blue"));

            try
            {
                webCheck();
                socketCheck();
            }
            catch (Exception err)
            {
                DyncLines.Add(new CInfo("异常:  " + err.Message, "Red"));
                CInfo info = new CInfo("建议:  安装没有完成或其他底层错误，请尝试卸载后重新安装CEV服务端");
                info.setcolor("Blue");
                DyncLines.Add(info);
            }

            // Drops the oldest entries from the front: with 107 entries, 7 are removed and the
            // newest 100 stay.
            if (DyncLines.Count > 100)
            {
                int sortItem = DyncLines.Count;
                for(var i =0; i<sortItem-100; ++i)
                {
                    DyncLines.RemoveAt(0);
                }
            }

            // ItemShow fills Items directly, and WPF won't allow changes to Items while
            // ItemsSource is set, so it is cleared first.
            dynctext.ItemsSource = null;
            ItemShow();
            // ItemShow has just added every entry and the log is never empty here, so Count - 1 is
            // a valid index.
            dynctext.ScrollIntoView(dynctext.Items[dynctext.Items.Count - 1]);
        }
        /// <summary>
        /// Fetches the local index page on port 8068 and logs the address, then the first 50
        /// characters of the reply. Only a reply containing "W3C//DTD" counts as success (green).
        /// Anything else is red, including an error message from HttpGet, and then the blue
        /// suggestion goes in before the result line.
        /// </summary>
        private void webCheck() {

            string url = "http://127.0.0.1:8068/index.html";
            DyncLines.Add(new CInfo("地址:  " + url));
            string result = HttpGet(url, "");
            // Math.Min keeps Substring in range for replies shorter than 50 characters.
            CInfo info = new CInfo("结果:  " + result.Substring(0, Math.Min(50, result.Length)));
            if (!result.Contains("W3C//DTD"))
            {               
                info.setcolor("Red");
                CInfo suggestion_info = new CInfo("建议:  这项错误说明服务器网页打开失败，请确保安装正确，并设置防火墙允许访问8068端口");
                suggestion_info.setcolor("Blue");
                DyncLines.Add(suggestion_info);
            }
            else
            {
                info.setcolor("LimeGreen");                
            }
            DyncLines.Add(info);
            
        }

        private void socketCheck()
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 1000);

           var result = socket.BeginConnect("127.0.0.1", 8282, null, null);
            string ip = socket.LocalEndPoint.ToString();
            Console.WriteLine("开始连接服务器:"+ip);
            DyncLines.Add(new CInfo("校验服务端口:  8282"));
            result.AsyncWaitHandle.WaitOne(300, false);

            // Both tests are needed: the wait can end with the attempt still pending, and an
            // attempt that has completed may still have failed.
            if (!result.IsCompleted || !socket.Connected)
            {
                CInfo info1 = new CInfo("结果:  端口连接失败");
                info1.setcolor("Red");
                DyncLines.Add(info1);

                CInfo info2 = new CInfo("建议:  请检查安全软件是否禁止了CEVPORT.VBS自动运行，如果有，请将该项设置为允许自动运行");
                info2.setcolor("Blue");
                DyncLines.Add(info2);
            }
            else
            {
                CInfo info1 = new CInfo("结果:  端口连接成功");
                info1.setcolor("LimeGreen");
                DyncLines.Add(info1);
            }
            socket.Close();
        }

        /// <summary>
        /// Returns every address DNS gives for the local host name, IPv4 and IPv6 alike, in the
        /// order returned.
        /// </summary>
        private List<string> getIPS()
        {
            List<string> ips = new List<string>();
            string name = Dns.GetHostName();
            System.Net.IPAddress[] ipadrlist = Dns.GetHostAddresses(name);
            foreach (System.Net.IPAddress ipa in ipadrlist)
            {
                string ip = ipa.ToString();
                ips.Add(ip);
            }
            return ips;
        }

        /// <summary> 
        /// 设置托盘
        /// </summary> 
        public void SetNotifyIcon()
        {
            //设置托盘的各个属性 
            notifyIcon = new NotifyIcon();
            notifyIcon.Text = "CEV服务监视器";
            Console.WriteLine("当前目录：" + System.Environment.CurrentDirectory);
            Uri uri = new Uri("500762.ico", UriKind.Relative);
            Console.WriteLine(uri.ToString());

            // The tray icon comes from Mon1.ico in the application's WPF resources.
            Icon icon = new Icon(System.Windows.Application.GetResourceStream(new Uri("Mon1.ico", UriKind.Relative)).Stream);

            notifyIcon.Icon = icon;
            notifyIcon.Visible = true;
            wsl = this.WindowState;
            notifyIcon.ShowBalloonTip(20, "程序启动", "CEV服务监视器已添加到托盘区域", ToolTipIcon.Info);
        }

        /// <summary>
        /// Builds the tray menu with Show, Hide and Exit, in that order.
        /// </summary>
        private void contextMenu()
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            notifyIcon.ContextMenuStrip = cms;
            System.Windows.Forms.ToolStripMenuItem exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exitMenuItem.Text = "退出";
            exitMenuItem.Click += new EventHandler(exitMenuItem_Click);

            System.Windows.Forms.ToolStripMenuItem hideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            hideMenuItem.Text = "隐藏";
            hideMenuItem.Click += new EventHandler(hideMenuItem_Click);

            System.Windows.Forms.ToolStripMenuItem showMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showMenuItem.Text = "显示";
            showMenuItem.Click += new EventHandler(showMenuItem_Click);


            cms.Items.Add(showMenuItem);
            cms.Items.Add(hideMenuItem);
            cms.Items.Add(exitMenuItem);
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            // Set before Shutdown so that Window_Closing takes its dispose branch and does not
            // cancel.
            isContentClose = true;
            App.Current.Shutdown();
        }

        private void hideMenuItem_Click(object sender, EventArgs e)
        {
            this.Hide();
            // Reset to Normal so the window reappears restored when shown again.
            this.WindowState = WindowState.Normal;
        }

        private void showMenuItem_Click(object sender, EventArgs e)
        {
            this.WindowState = WindowState.Normal;
            this.Show();
        }
    
        /// <summary>
        /// Unless the Exit item set isContentClose, cancels the close and hides to the tray with a
        /// balloon. On a real exit it hides the icon, blocks the UI thread for two seconds, then
        /// disposes the icon.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (isContentClose)
            {
                notifyIcon.Visible = false;
                System.Threading.Thread.Sleep(2000);
                notifyIcon.Dispose();
            }
            else
            {
                e.Cancel = true;
                this.WindowState = WindowState.Normal;
                this.Hide();
                notifyIcon.Visible = true;
                //显示托盘提示信息
                notifyIcon.ShowBalloonTip(20, "运行中", "程序已最小化到托盘", ToolTipIcon.Info);
            }           
        }

        /// <summary>
        /// Turns minimizing into hiding. Setting WindowState to Normal raises this event again, but
        /// then the state is not Minimized, so the branch doesn't repeat.
        /// </summary>
        private void Window_StateChanged_1(object sender, EventArgs e)
        {
            ws = this.WindowState;
            if (ws == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
                this.Hide();
                notifyIcon.Visible = true;
                notifyIcon.ShowBalloonTip(20, "运行中", "程序已最小化到托盘", ToolTipIcon.Info);              
            }
        }

        /// <summary>
        /// Opens the management page in the default browser, logs a separator and a black
        /// timestamp, and runs both checks. It then trims to 100 entries and only afterwards adds
        /// the browser note, so the log can hold 101 entries.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {           
            string destination = "http://127.0.0.1:8068";
            System.Diagnostics.Process.Start(destination);
            DyncLines.Add(new CInfo("-------------------------------------------------"));
            DyncLines.Add(new CInfo(System.DateTime.Now.ToString()));
            webCheck();
            socketCheck();
            if(DyncLines.Count > 100)
            {
                int dpcount = DyncLines.Count;
                for(var i=0; i<dpcount-100; ++i)
                {
                    DyncLines.RemoveAt(0);
                }
            }
            
            DyncLines.Add(new CInfo("通过默认浏览器打开CEV服务器管理页面 http://127.0.0.1:8068"));
            dynctext.ItemsSource = null;
            ItemShow();
        }

        /// <summary>
        /// Rebuilds dynctext from scratch: one ListBoxItem per CInfo, with text from Info and a
        /// foreground brush from the color name, which ColorConverter must recognize or the
        /// conversion throws.
        /// </summary>
        private void ItemShow()
        {
            dynctext.Items.Clear();
            foreach (CInfo info in DyncLines)
            {
                Style itemContainerStyle = new Style();
                itemContainerStyle.TargetType = typeof(System.Windows.Controls.ListBoxItem);
                System.Windows.Media.Color color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(info.color);
                SolidColorBrush brush = new SolidColorBrush(color);
                System.Windows.Controls.ListBoxItem item = new System.Windows.Controls.ListBoxItem();              
                item.Foreground = brush;
                item.Content = info.Info;

                dynctext.Items.Add(item);
            }
        }


        /// <summary>
        /// Disposes the tray icon and tells the GC no finalizer work remains.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (notifyIcon != null)
                    notifyIcon.Dispose();
            }
        }

        /// <summary>
        /// The path is relative to the current working directory. Only the first 1500 characters
        /// are searched for the version tag, and any read error gives "".
        /// </summary>
        private string getVerFromFile()
        {
            try
            {
                string httxt = File.ReadAllText("..\\CYDERO_lib\\wwwroot\\XB\\pp\\addition.html", System.Text.Encoding.UTF8);
                return getHtmlVer(httxt.Substring(0, Math.Min(1500, httxt.Length)));
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// Lets the user pick a .zip and extracts it with 7za into %TMP%\cevupdate. It then
        /// requires ctrl.txt at the extracted root and opens UpdateInfo modally with its
        /// "introduce" and "depent" sections. Any exception ends in a message box.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = "请选择升级包";
            openFileDialog.Filter = "CEV服务器升级包|*.zip";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                
                try
                {
                    string zipfile = openFileDialog.FileName;
                    string dpkdir = "..\\CYDERO_lib\\wwwroot\\XB\\PHP\\";
                    string poverpath = System.Environment.GetEnvironmentVariable("TMP") + "\\cevupdate";
                    if (System.IO.Directory.Exists(poverpath))
                    {
                        // Cleared first so files left by an earlier package can't mix with the new
                        // one.
                        System.IO.Directory.Delete(poverpath, true);
                    }

                    // {0} becomes the zip path and {1} the output folder, both quoted; 7za's -o
                    // switch takes the path attached with no space, and x keeps the archive's
                    // folder structure.
                    string cmd = dpkdir + "7za x \"{0}\" -o\"{1}\"";
                    cmd = string.Format(cmd,zipfile,poverpath);
                    string retstr = Execute(cmd, 3);

                    string ctrlFile = poverpath + "\\ctrl.txt";
                    // Whether extraction worked is judged only by ctrl.txt existing, not by the
                    // command's output.
                    if (!System.IO.File.Exists(ctrlFile))
                    {
                        throw new Exception("文件格式不正确，使用正确的升级文件");
                    }


                    string ctrldata = File.ReadAllText(ctrlFile, System.Text.Encoding.UTF8);
                    string infostr = getCtrlInfo(ctrldata, "introduce");
                    string depentinfo = getCtrlInfo(ctrldata, "depent");

                    UpdateInfo infoSet = new UpdateInfo(infostr,depentinfo,poverpath);

                    infoSet.ShowDialog();
                }
                catch(Exception err)
                {
                    System.Windows.MessageBox.Show("升级不成功："+err.Message);
                }
            }

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            if(System.Windows.MessageBox.Show("点击确认将暂停CEV数据服务，必须重启服务器才能恢复，服务暂停后您才可以覆盖数据目录以恢复数据备份？","提示：",MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // An empty output is treated as failure with a permission hint; any other output
                // is shown as it is.
                String stopServerMsg = Execute("net stop .CalriNo_Mysql",15);
                if(stopServerMsg.Trim() == "")
                {
                    System.Windows.MessageBox.Show("停止服务失败，有可能是权限不足引起的，请以管理员身份启动程序后再试","结果");
                }
                else
                    System.Windows.MessageBox.Show(stopServerMsg,"结果");
            }
        }
    }

    /// <summary>
    /// One log line: text plus a WPF color name, Black unless given or changed with setcolor.
    /// </summary>
    class CInfo
    {
        public string Info = "";
        public string color = "Black";
        public CInfo(string str, string c)
        {
            Info = str;
            color = c;
        }
        public CInfo(string str)
        {
            Info = str;
            color = "Black";
        }

        public void setcolor(string c)
        {
            color = c;
        }
    }
}
