/*
 * A fixed dialog that reads and rewrites the website listen port and the FastCGI port in text
 * configuration files under the application's CYDERO_lib folder. The first line of
 * system\phpsys_cydero.config picks the Nginx-PHPWNMP layout, and any other value picks the Apache
 * layout; its fifth line, when "1", picks which Nginx files are used. On load the current ports
 * are pulled from those files into the two text boxes. Each Modify button checks its box, refuses
 * a port that a local TCP listener already holds, and then replaces the matching line in place.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace CalriNo
{
    /// <summary>
    /// Holds two port rows. textBox3 and button3 handle the website port, and textBox1 and button1
    /// handle the FastCGI port.
    /// </summary>
    public class Formduan : Form
    {
        public Formduan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves the website port from textBox3. The checks run in order: empty, not an integer,
        /// outside 0 to 65535, and already listened on. Each failure shows a message and returns
        /// before any file is touched.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            if (textBox3.Text.Length == 0)
            { MessageBox.Show("端口不能为空！请输入数字！", "Lccee提示"); return; }
            int n;
            bool isNum;
            // Only a whole number gets through, so Int32.Parse below cannot throw on a decimal
            // point or a thousands separator.
            isNum = int.TryParse(textBox3.Text, out n);
            if (!isNum)
            {
                MessageBox.Show("输入的内容必须为数字！", "Lccee提示");
                textBox3.Text = "";
                return;
            }
            // TryParse has already accepted the text, so this parse succeeds and serves only the
            // range check. For example, "70000" passes TryParse but stops here, and so does "-5".
            float port = float.Parse(textBox3.Text);
            if (port < 0 || port > 65535)
            {
                MessageBox.Show("设置的数值超过范围，端口号的范围是0到65535，请重新输入！", "Lccee提示");
                textBox3.Text = "";
                return;
            }
            string _Port = textBox3.Text;
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            // These are the endpoints of the TCP listeners on this machine. A count above zero for
            // the typed port means it is taken.
            IPEndPoint[] endPoints = ipGlobalProperties.GetActiveTcpListeners();
            var portInUse = endPoints.Count(x => x.Port == Int32.Parse(_Port));
            if (portInUse > 0)
            {
                // Yes opens a help page and keeps the typed text, while No clears the box; either
                // way the method returns without writing.
                if (MessageBox.Show("很遗憾，您输入的端口：" + _Port + "已经被占用，请修改为其他端口！\n你也可以选择解除此端口的占用，是否打开\"解除端口占用教程\"？", "Lccee提示", MessageBoxButtons.YesNo) == DialogResult.No)                   
                textBox3.Text = "";
                else  System.Diagnostics.Process.Start("http://www.privolia.example/content-97.html");
                return;
            }
            // The first line of the settings file selects the server layout, and the fifth line
            // (index 4) selects the Nginx file set.
            string[] lines1 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
            if (lines1[0] == "Nginx-PHPWNMP")
            {
                string[] lines2 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                // When the fifth line is "1", both docs\php.dll and the vhosts conf are edited.
                // Otherwise only nginx.conf is edited.
                if (lines2[4] == "1")
                {
                    string str3 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                    // The eight leading spaces make only an indented listen directive match, and
                    // only the first occurrence counts. If the text is absent, IndexOf gives -1,
                    // the cut below leaves an empty prefix and the line index comes out 0.
                    int index = str3.IndexOf("        listen");
                    // Keeping index + 1 characters cuts the text just inside the match, so only
                    // line breaks before the directive's line are counted.
                    str3 = str3.Substring(0, index + 1);
                    // Replacing each two-character CRLF with three characters
                    // lengthens the text by one per line break, so the difference is the number of
                    // line breaks before the match, which is the zero-based line index of the
                    // "listen" line. Example: a match on the fourth line has three CRLFs before
                    // it, so the index is 3.
                    int val2 = str3.Replace("\r\n", "111").Length - str3.Length;
                    // Adding one and then subtracting one leaves num4 equal to val2, the
                    // zero-based index into the array from ReadAllLines.
                    val2 = val2 + 1;
                    int num4 = val2 - 1;

                    // An index of 0 is treated as nothing to change, so the file is not rewritten.
                    if (num4 != 0)
                    {
                        string[] lines3 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);

                        // The whole line is replaced with fixed indentation and spacing, and
                        // anything else on it is dropped. For port 8080 it becomes "        listen
                        // 8080;".
                        lines3[num4] = "        listen       " + textBox3.Text + ";";
                        // The lines are rejoined with CRLF and the file gets no trailing line
                        // break. It is written in the encoding it was read with.
                        string replacetxt1 = string.Join("\r\n", lines3);
                        System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", replacetxt1, System.Text.Encoding.Default);
                    }

                    // The vhosts conf gets the same find, count and replace steps and the same
                    // encoding as php.dll.
                    string str31 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", System.Text.Encoding.Default);
                    int index1 = str31.IndexOf("        listen");
                    str31 = str31.Substring(0, index1 + 1);
                    int val3 = str31.Replace("\r\n", "111").Length - str31.Length;
                    val3 = val3 + 1;
                    int num5 = val3 - 1;
                    if (num5 != 0)
                    {

                        string[] lines31 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", System.Text.Encoding.Default);

                        lines31[num5] = "        listen       " + textBox3.Text + ";";
                        string replacetxt11 = string.Join("\r\n", lines31);
                        System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", replacetxt11, System.Text.Encoding.Default);
                    }
                }
                else
                {
                    // The line index comes from a read in the system default encoding. The lines
                    // are then reread as UTF-8 and written back with the File.WriteAllText
                    // default, UTF-8 without a byte-order mark.
                    string str4 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default);
                    int index1 = str4.IndexOf("        listen");
                    str4 = str4.Substring(0, index1 + 1);
                    int val2 = str4.Replace("\r\n", "111").Length - str4.Length;
                    val2 = val2 + 1;
                    int num3 = val2 - 1;
                    if (num3 != 0)
                    {

                        string[] lines35 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.UTF8);

                        lines35[num3] = "        listen       " + textBox3.Text + ";";
                        string replacetxt2 = string.Join("\r\n", lines35);
                        System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", replacetxt2);
                    }
                }
            }
            else
            {
                // In the Apache layout, PHP_Pack.ini is searched for the first "Listen" anywhere,
                // case-sensitive and with no indentation needed.
                string str5 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.Default);
                int index2 = str5.IndexOf("Listen");
                str5 = str5.Substring(0, index2 + 1);
                int val3 = str5.Replace("\r\n", "111").Length - str5.Length;
                val3 = val3 + 1;
                int num4 = val3 - 1;
                // This guard tests the match itself rather than the line index, so a Listen
                // directive on the first line is still edited.
                if (index2 >= 0)
                {

                    string[] lines34 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.UTF8);

                    // For port 81 the line becomes "Listen 81".
                    lines34[num4] = "Listen " + textBox3.Text + "";
                    string replacetxt3 = string.Join("\r\n", lines34);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", replacetxt3);
                }

                // The file is read again after the Listen write, so the VirtualHost line index is
                // counted against the text as just saved with CRLF breaks.
                string str51 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.Default);
                int index21 = str51.IndexOf("VirtualHost *:");
                str51 = str51.Substring(0, index21 + 1);
                int val31 = str51.Replace("\r\n", "111").Length - str51.Length;
                val31 = val31 + 1;
                int num41 = val31 - 1;
                if (index21 >= 0)
                {

                    string[] lines31 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.UTF8);

                    // The whole line is replaced, so for port 81 it reads "<VirtualHost *:81>".
                    lines31[num41] = "<VirtualHost *:" + textBox3.Text + ">";
                    string replacetxt1 = string.Join("\r\n", lines31);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", replacetxt1);
                }
            }
            // This message shows on every path that gets here, including when no directive was
            // found and no file was written.
            MessageBox.Show("网站端口修改成功，重启服务后生效", "关于软件");




        }

        /// <summary>
        /// Saves the FastCGI port from textBox1 with the same checks and messages as the website
        /// port. It branches only on the fifth settings line, so it always edits Nginx files. In
        /// the Apache layout its row is moved out of view on load.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (textBox1.Text.Length == 0)
            { MessageBox.Show("端口不能为空！请输入数字！", "Lccee提示"); return; }
            int n;
            bool isNum;
            isNum = int.TryParse(textBox1.Text, out n);
            if (!isNum)
            {
                MessageBox.Show("输入的内容必须为数字！", "Lccee提示");
                textBox1.Text = "";
                return;
            }
            float port = float.Parse(textBox1.Text);
            if (port < 0 || port > 65535)
            {
                MessageBox.Show("设置的数值超过范围，端口号的范围是0到65535，请重新输入！", "Lccee提示");
                textBox1.Text = "";
                return;
            }
            string _Port = textBox1.Text;
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] endPoints = ipGlobalProperties.GetActiveTcpListeners();
            var portInUse = endPoints.Count(x => x.Port == Int32.Parse(_Port));
            if (portInUse > 0)
            {
                if (MessageBox.Show("很遗憾，您输入的端口：" + _Port + "已经被占用，请修改为其他端口！\n你也可以选择解除此端口的占用，是否打开\"解除端口占用教程\"？", "Lccee提示", MessageBoxButtons.YesNo) == DialogResult.No)
                    textBox1.Text = "";
                else System.Diagnostics.Process.Start("http://www.privolia.example/content-97.html");
                return;
            }
            string[] lines1 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
            if (lines1[4] == "1")
            {
                
                string str31 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                // This matches the first "fastcgi_pass" anywhere in the text, with no indentation
                // needed.
                int index1 = str31.IndexOf("fastcgi_pass");
                str31 = str31.Substring(0, index1 + 1);
                int val3 = str31.Replace("\r\n", "111").Length - str31.Length;
                val3 = val3 + 1;
                int num5 = val3 - 1;
                if (num5 != 0)
                {

                    string[] lines31 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);

                    lines31[num5] = "            fastcgi_pass   127.0.0.1:" + textBox1.Text + ";";
                    string replacetxt11 = string.Join("\r\n", lines31);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", replacetxt11, System.Text.Encoding.Default);
                }

                // The vhosts conf gets the same steps in the system default encoding.
                string str311 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", System.Text.Encoding.Default);
                int index11 = str311.IndexOf("fastcgi_pass");
                str311 = str311.Substring(0, index11 + 1);
                int val33 = str311.Replace("\r\n", "111").Length - str311.Length;
                val33 = val33 + 1;
                int num53 = val33 - 1;
                if (num53 != 0)
                {

                    string[] lines31 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", System.Text.Encoding.Default);

                    lines31[num53] = "            fastcgi_pass   127.0.0.1:" + textBox1.Text + ";";
                    string replacetxt11 = string.Join("\r\n", lines31);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", replacetxt11, System.Text.Encoding.Default);
                }
                MessageBox.Show("FCGI端口修改成功，重启服务后生效", "关于软件");
            }
            else
            {
                // Outside the "1" mode only DefaultWebsite_php.conf is edited. As with nginx.conf,
                // its lines are reread as UTF-8 and written back as UTF-8 without a byte-order
                // mark.
                string str5 = System.IO.File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf", System.Text.Encoding.Default);
                int index1 = str5.IndexOf("fastcgi_pass");
                str5 = str5.Substring(0, index1 + 1);
                int val3 = str5.Replace("\r\n", "111").Length - str5.Length;
                val3 = val3 + 1;
                int num4 = val3 - 1;
                if (num4 != 0)
                {

                    string[] lines34 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf", System.Text.Encoding.UTF8);

                    lines34[num4] = "            fastcgi_pass   127.0.0.1:" + textBox1.Text + ";";
                    string replacetxt3 = string.Join("\r\n", lines34);
                    System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf", replacetxt3);
                }
                MessageBox.Show("FCGI端口修改成功，重启服务后生效", "关于软件");
            }
        }
        //加载
        private void Formduan_Load(object sender, EventArgs e)
        {
            // The same settings lines used by the save handlers choose which files fill the boxes,
            // so the boxes show the ports those handlers would rewrite.
            string[] lines = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
            if (lines[0] == "Nginx-PHPWNMP")
            {
                string[] file2 = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                if (file2[4] == "1")
                {
                    foreach (var line in System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default))
                    {
                        // Any line starting with optional whitespace and "listen" matches. Every
                        // match overwrites the box, so the last matching line wins.
                        if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*listen\s*"))
                        {
                            // Every non-digit is stripped, so "        listen       80;" gives
                            // "80". Any other digits on the line would be joined onto the port.
                            var digits = System.Text.RegularExpressions.Regex.Replace(line, @"[^0-9]+", "");
                            this.textBox3.Text = digits;
                        }
                    }
                    foreach (var line in System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default))
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*fastcgi_pass   127.0.0.1:"))
                        {
                            var digits = System.Text.RegularExpressions.Regex.Replace(line, @"[^0-9]+", "");

                            this.textBox1.Text = digits.Substring(6);
                        }
                    }
                }
                else
                {
                    foreach (var line in System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default))
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*listen\s*"))
                        {
                            var digits = System.Text.RegularExpressions.Regex.Replace(line, @"[^0-9]+", "");
                            this.textBox3.Text = digits;
                        }
                    }
                    foreach (var line in System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf", System.Text.Encoding.Default))
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*fastcgi_pass   127.0.0.1:"))
                        {
                            var digits = System.Text.RegularExpressions.Regex.Replace(line, @"[^0-9]+", "");
                            this.textBox1.Text = digits.Substring(6);
                        }
                    }
                }
            }
            else
            {
                // Moving the FCGI label, box and button to (688, 688), outside the 348 by 102
                // client area, hides that row in the Apache layout without changing Visible.
                this.label1.Location = new System.Drawing.Point(688, 688);
                this.textBox1.Location = new System.Drawing.Point(688, 688);
                this.button1.Location = new System.Drawing.Point(688, 688);
                foreach (var line in System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.Default))
                {
                    // This pattern is anchored at both ends, so only a line of "Listen" followed
                    // by nothing but digits matches, such as "Listen 8080", which gives "8080".
                    if (System.Text.RegularExpressions.Regex.IsMatch(line, @"^\s*Listen\s*\d+$"))
                    {
                        var digits = System.Text.RegularExpressions.Regex.Replace(line, @"[^0-9]+", "");
                        this.textBox3.Text = digits;
                    }
                }

            }
        }


        //释放资源
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when called from Dispose() and only if it was
            // created. The base Form then releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Formduan));
            this.button3 = new System.Windows.Forms.Button();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(219, 30);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 24;
            this.button3.Text = "修改";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(104, 31);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(111, 21);
            this.textBox3.TabIndex = 23;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F);
            this.label2.Location = new System.Drawing.Point(46, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "网站端口：";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(219, 59);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 27;
            this.button1.Text = "修改";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(104, 60);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(111, 21);
            this.textBox1.TabIndex = 26;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F);
            this.label1.Location = new System.Drawing.Point(46, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 25;
            this.label1.Text = "FCGI端口：";
            // 
            // Formduan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(348, 102);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Formduan";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "端口修改-cydero";
            this.Load += new System.EventHandler(this.Formduan_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button button3;
        /// <summary>
        /// This box holds the website port; the load handler fills it and button3_Click reads it.
        /// </summary>
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// This box holds the FastCGI port; the load handler fills it from the fastcgi_pass line
        /// and button1_Click reads it.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
