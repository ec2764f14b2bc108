/*
 * Deletes a temporary item named by the installed PHP pack, then ends the whole application. On
 * load, the borderless form starts xiancheng on a background thread. That thread reads two config
 * files, runs attrib, del and rd in a hidden cmd.exe, reports the outcome in a message box and
 * exits, while a timer keeps the form placed beside its owner.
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

    public class RepairForm : Form
    {
        public static ManualResetEvent StartSignal = new ManualResetEvent(false);

        private IContainer components = null;

        private PictureBox pictureBox1;

        private System.Windows.Forms.Timer timer1;

        public RepairForm()
        {
            this.InitializeComponent();
        }

        public void xiancheng()
        {
            try
            {
                #region
                // Config line index 1 names the folder under CYDERO_lib that holds PHP_Pack_m.ini,
                // and that file's first line is the name joined to the temp path.
                string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);

                string[] packIni = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + serverConfig[1] + "\\PHP_Pack_m.ini", Encoding.Default);
                string fileDir = System.IO.Path.GetTempPath() + packIni[0];
                Process  process = new Process();
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();                  

                    // Attributes are cleared first so del and rd can remove hidden, system or
                    // read-only items; both del and rd run because the name may be a file or a
                    // folder.
                    process.StandardInput.WriteLine("attrib -a -s -h -r \"" + fileDir + "\"");
                    process.StandardInput.WriteLine("attrib \"" + fileDir + "\" -r -a -s -h");
                    process.StandardInput.WriteLine("del /f /a /q \"" + fileDir + "\"");
                    process.StandardInput.WriteLine("rd /s /q \"" + fileDir + "\"");
                    process.StandardInput.WriteLine("EXIT");
                    // Blocks until cmd runs EXIT and closes its output, so the success box appears
                    // only after every command has finished.
                    process.StandardOutput.ReadToEnd();
                    MessageBox.Show("修复成功，请重新打开此软件","修复提示");
                #endregion
            }
            catch (Exception e)
            {

                // Success is told only when the folder was handed to rd; an error is shown instead.
                MessageBox.Show(e.Message,"修复提示");
            }
          
           
           
            // Reached on success and on failure alike; Environment.Exit ends the whole
            // application, not just this form.
            this.Close();
            Environment.Exit(0);
        }

        private void RepairForm_Load(object sender, EventArgs e)
        {
            Thread thread = new Thread(xiancheng);
            thread.IsBackground = true;
            thread.Start();
            StartSignal.Set();

            Control.CheckForIllegalCrossThreadCalls = false;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The cast needs the owner to be a Form1. With the owner's Left at 100, this
            // 251-pixel-wide form sits at 100 - 251 + 416 = 265.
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
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(RepairForm));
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
            base.Name = "RepairForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "识别进度";
            this.TopMost = true;
            base.TransparencyKey = System.Drawing.Color.White;
            base.Load += new EventHandler(this.RepairForm_Load);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }
    }
}
