/*
 * Reinstalls and starts the MySQL Windows service named .CalriNo_mysql, then checks whether it
 * came up. The background worker xiancheng sends stop, delete, install and start commands to a
 * hidden cmd.exe, waits for it to exit, and looks for a running service with that display name. If
 * none is running, it reads the port from my.ini and, when a listener already holds that port,
 * asks whether to open a help page. The form closes itself on every path, while its timer keeps it
 * placed beside the owning Form1.
 */
namespace CalriNo
{
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows.Forms;
    using System.ServiceProcess;
    using System;
    using System.Text.RegularExpressions;
    using System.Text;

    public class startmsql : Form
    {
        public static ManualResetEvent StartSignal = new ManualResetEvent(false);
        private IContainer components = null;
        private PictureBox pictureBox1;
        private System.Windows.Forms.Timer timer1;

        public startmsql()
        {
            this.InitializeComponent();
        }

        public void xiancheng()
        {
            string ServerdirectoryPath = AppDomain.CurrentDomain.BaseDirectory;//服务器根目录
            //绝对路径
            string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
            Process process = new Process();
            process.StartInfo.FileName = "cmd.exe";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            process.Start();

            // Stopping and deleting first lets --install succeed when a service of that name
            // already exists; when none exists, these two commands only print errors into the
            // discarded output.
            process.StandardInput.WriteLine("net stop .CalriNo_mysql");
            process.StandardInput.WriteLine("sc delete .CalriNo_mysql");
            // Config line index 2 is the MySQL folder under CYDERO_lib; a config with fewer
            // than three lines throws.
            process.StandardInput.WriteLine("\"" + ServerdirectoryPath + "CYDERO_lib\\" + serverConfig[2] + "\\bin\\mysqld\" --install .CalriNo_mysql");
            process.StandardInput.WriteLine("net start .CalriNo_mysql");

            process.StandardInput.WriteLine("EXIT");
            // Blocks until cmd runs EXIT, so the service check below sees the state after net
            // start has returned.
            process.StandardOutput.ReadToEnd();
            process.Dispose();

            ServiceController[] services = ServiceController.GetServices();
            bool running = false;
            for (int i = 0; i < services.Length; i++)
            {
              
                // Display names are compared in upper case, so differences in case are ignored; a
                // service that exists but is stopped or still starting counts as not running.
                if (services[i].DisplayName.ToUpper().Equals(".CalriNo_mysql".ToUpper()) && services[i].Status == ServiceControllerStatus.Running)
                {                    
                    running = true;
                    break;
                }
            }
            if (!running)
            {
             
                string mysqlPort = "";//数据库端口
             
                //配置端口
                string[] serverConfigLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
                // The config is read again here, and index 2 again selects the MySQL folder whose
                // my.ini holds the port.
                string mysql_path = ServerdirectoryPath + "CYDERO_lib\\" + serverConfigLines[2] + "\\my.ini";
               
                // The last line matching wins; any spaces or tabs may stand around "=".
                // If nothing matches, mysqlPort stays empty and no listener is counted below.
                foreach (string line in File.ReadAllLines(mysql_path, Encoding.Default))
                {
                    //mysql            
                    if (Regex.IsMatch(line, @"^\s*port\s*=\s*\d+$"))
                    {

                        // Keeps only the digits, e.g. "port = 3306" gives "3306".
                        mysqlPort = Regex.Replace(line, "[^0-9]+", "");
                    }
                }
             
                IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                System.Net.IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();

                // Counts every active TCP listener on the machine whose port prints the same as
                // mysqlPort; for example, any listener on 3306 when my.ini says 3306.
                int count = ipEndPoints.Count((System.Net.IPEndPoint o) => o.Port.ToString() == mysqlPort);
                if (count > 0)
                {
                    // Answering No just closes the form; answering Yes opens the help page with
                    // the default handler and then closes the form too.
                    if (MessageBox.Show("很遗憾，您的数据库端口：" + mysqlPort + "已经被占用，请修改为其他端口！\n你也可以选择解除此端口的占用，是否打开\"解除端口占用教程\"？", "Lccee提示", MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        this.Close();
                        return;
                    }
                    Process.Start("http://www.privolia.com/content-97.html");
                    this.Close();
                    return;
                }
            }
            // Reached when the service is running or when no listener holds the port; no message
            // is shown in either case.
            this.Close();
        }

        private void startmsql_Load(object sender, EventArgs e)
        {
            Thread thread = new Thread(xiancheng);
            thread.IsBackground = true;
            thread.Start();
            StartSignal.Set();

            Control.CheckForIllegalCrossThreadCalls = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on every tick to follow the owner, and the cast fails unless the owner is a
            // Form1.
            Form1 f1 = (Form1)this.Owner;
            this.Left = f1.Left - this.Width+416;
            this.Top = f1.Top + 168;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(startmsql));
            this.pictureBox1 = new PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = (System.Drawing.Image)componentResourceManager.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new System.Drawing.Point(-15, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(311, 77);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(251, 20);
            base.Controls.Add(this.pictureBox1);
            base.FormBorderStyle = FormBorderStyle.None;
            base.Name = "startmsql";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "识别进度";
            this.TopMost = true;
            base.TransparencyKey = System.Drawing.Color.White;
            base.Load += new EventHandler(this.startmsql_Load);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }
    }
}
