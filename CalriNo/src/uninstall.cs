/*
 * Stops and removes the web server and the MySQL service. Its background worker reads config line
 * index 0. For Nginx-PHPWNMP it asks nginx to stop and then kills the nginx, nginx_Pack and
 * php-cgi_Pack processes; for any other value it stops and deletes the .CalriNo_Apache service.
 * The MySQL service is stopped and deleted in both cases, with every shell command going through
 * one hidden cmd.exe.
 */
namespace CalriNo
{
    using System.IO;
    using System.ComponentModel;
    using System.Diagnostics;

    using System.Threading;
    using System.Windows.Forms;
    using System;
    using System.Text;

    public class uninstall : Form
    {
        public static ManualResetEvent StartSignal = new ManualResetEvent(false);

        private IContainer components = null;

        private PictureBox pictureBox1;

        private System.Windows.Forms.Timer timer1;

        public uninstall()
        {
            this.InitializeComponent();
        }

        public void xiancheng()
        {


            Process process = new Process();
            process.StartInfo.FileName = "cmd.exe";
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            // cmd is started before the config is read, and the branch below only decides which
            // commands are written to it.
            process.Start();
            string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
            if (serverConfig[0]=="Nginx-PHPWNMP")
            {
                // cd /d changes the drive as well as the folder, so nginx.exe -s stop runs in the
                // Nginx-PHPWNMP folder even when that folder is on another drive.
                process.StandardInput.WriteLine("cd /d \"" + AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\"");
                // Commands written to cmd run on their own, so the kill loops below may start
                // before nginx has handled this stop request.
                process.StandardInput.WriteLine("nginx.exe -s stop");
                //杀死nginx进程
                foreach (Process thisproc in Process.GetProcessesByName("nginx"))
                {
                    // Each process is killed and waited for separately, so one that has already
                    // exited or cannot be killed does not stop the others.
                    try
                    {
                        thisproc.Kill();
                        thisproc.WaitForExit();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        // The error is also written to the Windows event log under the source
                        // AlchemySearch:KillProcess.
                        EventLog.WriteEntry("AlchemySearch:KillProcess", e.Message, EventLogEntryType.Error);
                    }

                }

                //杀死nginx进程
                foreach (Process thisproc in Process.GetProcessesByName("nginx_Pack"))
                {
                    try
                    {
                        thisproc.Kill();
                        thisproc.WaitForExit();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        EventLog.WriteEntry("AlchemySearch:KillProcess", e.Message, EventLogEntryType.Error);
                    }

                }
                //杀死php进程
                foreach (Process thisproc in Process.GetProcessesByName("php-cgi_Pack"))
                {
                    try
                    {
                        thisproc.Kill();
                        thisproc.WaitForExit();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                        EventLog.WriteEntry("AlchemySearch:KillProcess", e.Message, EventLogEntryType.Error);
                    }

                }
            }
            else
            {
                process.StandardInput.WriteLine("net stop .CalriNo_Apache");
                process.StandardInput.WriteLine("sc delete .CalriNo_Apache");
            }
            // Runs for both server types, after the branch has queued its own commands.
            process.StandardInput.WriteLine("net stop .CalriNo_mysql");
            process.StandardInput.WriteLine("sc delete .CalriNo_mysql");
            process.StandardInput.WriteLine("EXIT");
            // Blocks until cmd has run every queued command and exited; then the form closes.
            process.StandardOutput.ReadToEnd();
            process.Dispose();

            this.Close();
        }

        private void uninstall_Load(object sender, EventArgs e)
        {
            Thread thread = new Thread(xiancheng);
            thread.IsBackground = true;
            thread.Start();
            StartSignal.Set();

            Control.CheckForIllegalCrossThreadCalls = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Follows the owner on each tick; for example, with Form1.Top at 50, this form's Top
            // becomes 218.
            Form1 f1 = (Form1)this.Owner;
            this.Left = f1.Left - this.Width + 416;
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(uninstall));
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
            base.Name = "uninstall";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "识别进度";
            this.TopMost = true;
            base.TransparencyKey = System.Drawing.Color.White;
            base.Load += new EventHandler(this.uninstall_Load);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }
    }
}
