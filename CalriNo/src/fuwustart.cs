/*
 * A small borderless splash window that, on a background thread, rewrites Nginx or Apache
 * configuration text and then starts the chosen local PHP web server. The Load handler starts
 * xiancheng on a worker thread and sets ReadyEvent, while a 1 ms timer keeps the window at a fixed
 * offset from its Form1 owner. xiancheng reads phpsys_cydero.config and limit.dll as settings
 * addressed by line index. It finds include, DocumentRoot and Directory lines by counting CRLFs
 * before a marker string and replaces them, then feeds start commands to a hidden cmd.exe through
 * standard input. Flags in limit.dll decide whether the site opens in the default browser. For
 * Apache it checks the service and the Listen port before closing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Media;
using Microsoft.Win32;
using System.Resources;
using System.Linq;
using System.ServiceProcess;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace CalriNo
{
    /// <summary>
    /// Shown as a small topmost progress picture; all server work happens in xiancheng, which this
    /// form runs on a worker thread and which closes the form when done.
    /// </summary>
    public class fuwustart : Form
    {
        /// <summary>
        /// Starts unset and is set in fuwustart_Load right after the worker thread starts; nothing
        /// here resets it, so once set it stays set for every later wait.
        /// </summary>
        public static ManualResetEvent ReadyEvent = new ManualResetEvent(false);
        /// <summary>
        /// Owns timer1, which is created with this container, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private PictureBox pictureBox1;
        /// <summary>
        /// Ticks on the interval set in InitializeComponent and repositions the form beside its
        /// owner on each tick.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        public fuwustart()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs on a worker thread. Line 0 of phpsys_cydero.config picks Nginx or Apache, line 1
        /// names the PHP folder, line 3 names the site folder, and line 4 chooses between a site
        /// unpacked in the temp folder ("1") and the bundled htdocs. Every path ends in Close().
        /// </summary>
        public void xiancheng()
        {
            string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
            // The three blocks below each rewrite the first line of conf\nginx.conf that mentions
            // nginx.htaccess: active for htdocs\nginx.htaccess, commented out when that file is
            // absent, and pointed at htdocs\public\nginx.htaccess when that file exists.
            if (serverConfig[0] == "Nginx-PHPWNMP")
            {
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\htdocs\\nginx.htaccess"))
                {
                    string confText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default);
                    // IndexOf finds the first occurrence of the marker. Each CRLF becomes three
                    // characters, so the text grows by one per line break and that growth plus one
                    // is the 1-based line number. For example, the head "a\r\nb\r\nn" has two
                    // CRLFs, grows by 2, and gives lineCount 3 and lineIndex 2.
                    int includeIndex = confText.IndexOf("nginx.htaccess");
                    // Taking one character past the match keeps the head non-empty when the marker
                    // is found. If it is missing, IndexOf returns -1, the head is empty, lineIndex
                    // becomes 0 and the edit is skipped.
                    string confHead = confText.Substring(0, includeIndex + 1);
                    int lineCount = confHead.Replace("\r\n", "111").Length - confHead.Length + 1;
                    int lineIndex = lineCount - 1;
                    // Index 0 means either that no marker was found or that the marker sits on the
                    // first line; in both cases the file is left untouched.
                    if (lineIndex != 0)
                    {
                        string[] confLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.UTF8);
                        // The replacement still contains nginx.htaccess, so the next run's search
                        // lands on this same line whichever of the three forms it was left in.
                        confLines[lineIndex] = "            include ../htdocs/nginx.htaccess;";
                        // Lines are rejoined with CRLF and no trailing line break. WriteAllText
                        // without an encoding writes UTF-8, matching the UTF-8 read just above.
                        string newConf = String.Join("\r\n", confLines);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", newConf);
                    }
                }
                else
                {
                    // Runs when the htdocs root has no nginx.htaccess. It uses the same line
                    // search, but the leading '#' makes the include an nginx comment and so
                    // disables it.
                    string confText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default);
                    int includeIndex = confText.IndexOf("nginx.htaccess");
                    string confHead = confText.Substring(0, includeIndex + 1);
                    int lineCount = confHead.Replace("\r\n", "111").Length - confHead.Length + 1;
                    int lineIndex = lineCount - 1;
                    if (lineIndex != 0)
                    {
                        string[] confLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.UTF8);
                        confLines[lineIndex] = "#           include ../htdocs/nginx.htaccess;";
                        string newConf = String.Join("\r\n", confLines);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", newConf);
                    }
                }
                // Runs after the two blocks above and overwrites the same line, so a
                // public\nginx.htaccess takes precedence over one in htdocs itself.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\htdocs\\public\\nginx.htaccess"))
                {
                    string confText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default);
                    int includeIndex = confText.IndexOf("nginx.htaccess");
                    string confHead = confText.Substring(0, includeIndex + 1);
                    int lineCount = confHead.Replace("\r\n", "111").Length - confHead.Length + 1;
                    int lineIndex = lineCount - 1;
                    if (lineIndex != 0)
                    {
                        string[] confLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.UTF8);
                        confLines[lineIndex] = "            include ../htdocs/public/nginx.htaccess;";
                        string newConf = String.Join("\r\n", confLines);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", newConf);
                    }
                }
            }
            //══════判断是否开始提交的目录规则══════
            string[] systemConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
            if (systemConfig[0] == "Nginx-PHPWNMP")
            {
                string[] nginxConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                if (nginxConfig[4] == "1")
                {
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    string[] packConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string[] packIni = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + packConfig[1] + "\\PHP_Pack_m.ini", System.Text.Encoding.Default);
                    string[] siteConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string[] limits = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.Default);
                    string htaccessPath = Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\\nginx.htaccess";
                    // For example, with the flag set, a site folder shop under pack gives
                    // %TEMP%\pack\shop\public\nginx.htaccess instead of
                    // %TEMP%\pack\shop\nginx.htaccess.
                    if (limits[118] == "1") htaccessPath = Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\\public\\nginx.htaccess";
                    if (File.Exists(htaccessPath))
                    {
                        // docs\php.dll is handled as nginx configuration text. Its first line
                        // mentioning nginx.htaccess is located with the same CRLF-counting search
                        // used for nginx.conf.
                        string phpConfText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                        int includeIndex = phpConfText.IndexOf("nginx.htaccess");
                        string phpConfHead = phpConfText.Substring(0, includeIndex + 1);
                        int lineCount = phpConfHead.Replace("\r\n", "111").Length - phpConfHead.Length + 1;// 注意：不替换的话，替换\r\n后就读不出来啦
                        int lineIndex = lineCount - 1;
                        if (lineIndex != 0)
                        {
                            string[] phpConfLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                            string tempSitePath = Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3];
                            // For example, C:\Temp\pack\shop becomes C:/Temp/pack/shop before it
                            // is written into the include directive.
                            string tempSitePathSlashes = tempSitePath.Replace("\\", "/");// 替换
                            phpConfLines[lineIndex] = "             include " + tempSitePathSlashes + "/nginx.htaccess;";
                            // Flag 118 moves the include to the public subfolder, matching the
                            // file check above; the line keeps the nginx.htaccess marker either
                            // way.
                            if (limits[118] == "1") phpConfLines[lineIndex] = "             include " + tempSitePathSlashes + "/public/nginx.htaccess;";
                            string newPhpConf = String.Join("\r\n", phpConfLines);
                            // Unlike the nginx.conf edits, php.dll is both read and written with
                            // Encoding.Default.
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", newPhpConf, System.Text.Encoding.Default);
                        }
                    }
                    else
                    {
                        string phpConfText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                        int includeIndex = phpConfText.IndexOf("nginx.htaccess");
                        string phpConfHead = phpConfText.Substring(0, includeIndex + 1);
                        int lineCount = phpConfHead.Replace("\r\n", "111").Length - phpConfHead.Length + 1;// 注意：不替换的话，替换\r\n后就读不出来啦
                        int lineIndex = lineCount - 1;
                        if (lineIndex != 0)
                        {
                            string[] phpConfLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", System.Text.Encoding.Default);
                            // With no htaccess in the temp site the include is commented out. This
                            // form keeps backslashes and has no public variant, but still contains
                            // nginx.htaccess, so later runs find the same line.
                            phpConfLines[lineIndex] = "#            include " + Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\\nginx.htaccess;";
                            string newPhpConf = String.Join("\r\n", phpConfLines);
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", newPhpConf, System.Text.Encoding.Default);
                        }
                    }
                    // Both conditions already hold inside this branch, so the bundled htdocs
                    // include in nginx.conf is commented out whenever the site is served from the
                    // temp folder.
                    if (nginxConfig[4] == "1" && systemConfig[0] == "Nginx-PHPWNMP")
                    {
                        string confText = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.Default);
                        int includeIndex = confText.IndexOf("nginx.htaccess");
                        string confHead = confText.Substring(0, includeIndex + 1);
                        int lineCount = confHead.Replace("\r\n", "111").Length - confHead.Length + 1;
                        int lineIndex = lineCount - 1;
                        if (lineIndex != 0)
                        {
                            string[] confLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", System.Text.Encoding.UTF8);
                            confLines[lineIndex] = "#           include ../htdocs/nginx.htaccess;";
                            string newConf = String.Join("\r\n", confLines);
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", newConf);
                        }
                    }
                    string phpConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll";
                    string fastCgiPort = "9008";
                    foreach (string line in File.ReadAllLines(phpConfPath, System.Text.Encoding.Default))
                        if (Regex.IsMatch(line, "^\\s*fastcgi_pass   127.0.0.1:"))
                        {
                            string digits = Regex.Replace(line, "[^0-9]+", "");
                            fastCgiPort = digits.Substring(6);
                        }
                    string[] configReload = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string startCommand = "\"" + baseDir + "CYDERO_lib\\system\\nginx_Pack.exe\" \"" + baseDir + "CYDERO_lib\\system\\php-cgi_Pack.exe\" \"" + baseDir + "CYDERO_lib\\" + systemConfig[1] + "\\php-cgi.exe -c " + baseDir + "CYDERO_lib\\" + systemConfig[1] + "\\php.ini\" -n 2 -i 127.0.0.1 -p " + fastCgiPort;
                    // cmd.exe runs hidden with its input redirected; each WriteLine queues one
                    // command and EXIT ends the shell. Output is redirected but never read on this
                    // path, so the method carries on without waiting for cmd.
                    Process process = new Process();
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.StandardInput.WriteLine(startCommand);
                    // cd /d changes drive as well as folder, so start nginx launches nginx from
                    // the Nginx-PHPWNMP folder as its working directory and returns at once.
                    process.StandardInput.WriteLine("cd /d \"" + baseDir + "CYDERO_lib\\Nginx-PHPWNMP\"");
                    process.StandardInput.WriteLine("start nginx");
                    process.StandardInput.WriteLine("EXIT");
                    string[] limitLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.Default);
                    if (limitLines[16] == "1")
                    {
                        string[] limitLinesUtf8 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.UTF8);
                        if (limitLinesUtf8[300] == "1")
                        {
                            string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll";
                            foreach (string line in File.ReadAllLines(listenConfPath, System.Text.Encoding.Default))
                                if (Regex.IsMatch(line, "^\\s*listen\\s*"))
                                {
                                    string listenPort = Regex.Replace(line, "[^0-9]+", "");
                                    Process.Start("http://localhost:" + listenPort + "/");
                                }
                        }
                    }
                    Close();
                }
                else
                {
                    // Bundled-site path: nginx.conf stays as the first block left it, and the
                    // FastCGI port comes from conf\DefaultWebsite_php.conf rather than php.dll;
                    // the launch commands match the temp-site path.
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    string defaultConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\DefaultWebsite_php.conf";
                    string fastCgiPort = "9008";
                    foreach (string line in File.ReadAllLines(defaultConfPath, System.Text.Encoding.Default))
                        if (Regex.IsMatch(line, "^\\s*fastcgi_pass   127.0.0.1:"))
                        {
                            string digits = Regex.Replace(line, "[^0-9]+", "");
                            fastCgiPort = digits.Substring(6);
                        }
                    string[] configReload = File.ReadAllLines(baseDir + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string startCommand = "\"" + baseDir + "CYDERO_lib\\system\\nginx_Pack.exe\" \"" + baseDir + "CYDERO_lib\\system\\php-cgi_Pack.exe\" \"" + baseDir + "CYDERO_lib\\" + systemConfig[1] + "\\php-cgi.exe -c " + baseDir + "CYDERO_lib\\" + systemConfig[1] + "\\php.ini\" -n 2 -i 127.0.0.1 -p " + fastCgiPort;
                    Process process = new Process();
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.StandardInput.WriteLine(startCommand);
                    process.StandardInput.WriteLine("cd /d \"" + baseDir + "CYDERO_lib\\Nginx-PHPWNMP\"");
                    process.StandardInput.WriteLine("start nginx");
                    process.StandardInput.WriteLine("EXIT");
                    string[] limitLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.Default);
                    if (limitLines[16] == "1")
                    {
                        string[] limitLinesUtf8 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.UTF8);
                        if (limitLinesUtf8[300] == "1")
                        {
                            // Browser ports here come from nginx.conf, not from php.dll as in the
                            // temp-site path.
                            string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf";
                            foreach (string line in File.ReadAllLines(listenConfPath, System.Text.Encoding.Default))
                                if (Regex.IsMatch(line, "^\\s*listen\\s*"))
                                {
                                    string listenPort = Regex.Replace(line, "[^0-9]+", "");
                                    Process.Start("http://localhost:" + listenPort + "/");
                                }
                        }
                    }
                    Close();
                }
            }
            else
            {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string[] apacheConfig = File.ReadAllLines(baseDir + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                // Temp-site Apache path: fresh copies of the Record.dll template are filled in on
                // every run and used as configuration in place of conf\httpd.conf.
                if (apacheConfig[4] == "1")
                {
                    string templatePath = baseDir + "CYDERO_lib\\system\\Record.dll";
                    string httpdCopyPath = baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12.dll";
                    // overwrite: true replaces copies left by an earlier run, so each run edits a
                    // fresh copy of the template.
                    File.Copy(templatePath, httpdCopyPath, overwrite: true);
                    string templatePath2 = baseDir + "CYDERO_lib\\system\\Record.dll";
                    string siteCopyPath = baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll";
                    File.Copy(templatePath2, siteCopyPath, overwrite: true);
                    string[] httpdLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\conf\\httpd.conf", System.Text.Encoding.Default);
                    string[] httpdCopyLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12.dll", System.Text.Encoding.UTF8);
                    httpdCopyLines[164] = httpdLines[0] + "\r\n" + httpdLines[1] + "\r\n" + httpdLines[2] + "\r\n" + httpdLines[3] + "\r\n" + httpdLines[4] + "\r\n" + httpdLines[5] + "\r\n" + httpdLines[6] + "\r\n" + httpdLines[7] + "\r\n" + httpdLines[8] + "\r\n" + httpdLines[9] + "\r\n" + httpdLines[10] + "\r\n" + httpdLines[11] + "\r\n" + httpdLines[12] + "\r\n" + httpdLines[13] + "\r\n" + httpdLines[14] + "\r\n" + httpdLines[15] + "\r\n" + httpdLines[16] + "\r\n" + httpdLines[17] + "\r\n" + httpdLines[18] + "\r\n" + httpdLines[19] + "\r\n" + httpdLines[20] + "\r\n" + httpdLines[21] + "\r\n" + httpdLines[22] + "\r\n" + httpdLines[23];
                    string httpdCopyText = String.Join("\r\n", httpdCopyLines);
                    File.WriteAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12.dll", httpdCopyText);
                    string[] siteIniLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", System.Text.Encoding.Default);
                    string[] siteCopyLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", System.Text.Encoding.UTF8);
                    siteCopyLines[164] = siteIniLines[0] + "\r\n" + siteIniLines[1] + "\r\n" + siteIniLines[2] + "\r\n" + siteIniLines[3] + "\r\n" + siteIniLines[4] + "\r\n" + siteIniLines[5] + "\r\n" + siteIniLines[6] + "\r\n" + siteIniLines[7] + "\r\n" + siteIniLines[8] + "\r\n" + siteIniLines[9] + "\r\n" + siteIniLines[10] + "\r\n" + siteIniLines[11] + "\r\n" + siteIniLines[12] + "\r\n" + siteIniLines[13] + "\r\n" + siteIniLines[14] + "\r\n" + siteIniLines[15] + "\r\n" + siteIniLines[16];
                    string siteCopyText = String.Join("\r\n", siteCopyLines);
                    File.WriteAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", siteCopyText);
                    // In the 18a file, the first line mentioning PHP_Pack.ini becomes an Include
                    // of the second copy. The new text no longer contains PHP_Pack.ini, so later
                    // runs no longer match that line.
                    string mainConfText = File.ReadAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-18a.dll", System.Text.Encoding.Default);
                    int includeIndex = mainConfText.IndexOf("PHP_Pack.ini");
                    string mainConfHead = mainConfText.Substring(0, includeIndex + 1);
                    int includeLineCount = mainConfHead.Replace("\r\n", "111").Length - mainConfHead.Length + 1;
                    int includeLineIndex = includeLineCount - 1;
                    if (includeLineIndex != 0)
                    {
                        string[] mainConfLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-18a.dll", System.Text.Encoding.UTF8);
                        mainConfLines[includeLineIndex] = "Include bin/apr_crypto_openssl1-12a.dll";
                        string newMainConf = String.Join("\r\n", mainConfLines);
                        File.WriteAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-18a.dll", newMainConf);
                    }
                    string[] siteConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string siteText = File.ReadAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", System.Text.Encoding.Default);
                    int docRootIndex = siteText.IndexOf("DocumentRoot");
                    string siteHead = siteText.Substring(0, docRootIndex + 1);
                    int docRootLineCount = siteHead.Replace("\r\n", "111").Length - siteHead.Length + 1;// 注意：不替换的话，替换\r\n后就读不出来啦
                    string[] packConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string[] packIni = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + packConfig[1] + "\\PHP_Pack_m.ini", System.Text.Encoding.Default);
                    int docRootLineIndex = docRootLineCount - 1;
                    if (docRootLineIndex != 0)
                    {
                        string[] siteLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", System.Text.Encoding.UTF8);
                        siteLines[docRootLineIndex] = "    DocumentRoot \"" + Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\"";
                        if (systemConfig[0] == "Apache_tp") siteLines[docRootLineIndex] = "    DocumentRoot \"" + Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\\public\"";
                        string newSiteText = String.Join("\r\n", siteLines);
                        File.WriteAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", newSiteText);
                    }
                    string directoryText = File.ReadAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", System.Text.Encoding.Default);
                    // The first <Directory line gets the site folder itself, with no \public
                    // suffix even for Apache_tp.
                    int directoryIndex = directoryText.IndexOf("<Directory");// 注意：不替换的话，替换\r\n后就读不出来啦
                    string directoryHead = directoryText.Substring(0, directoryIndex + 1);
                    int directoryLineCount = directoryHead.Replace("\r\n", "111").Length - directoryHead.Length + 1;
                    int directoryLineIndex = directoryLineCount - 1;
                    if (directoryLineIndex != 0)
                    {
                        string[] directoryLines = File.ReadAllLines(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", System.Text.Encoding.UTF8);
                        directoryLines[directoryLineIndex] = "  <Directory \"" + Path.GetTempPath() + packIni[0] + "\\" + siteConfig[3] + "\">";
                        string newDirectoryText = String.Join("\r\n", directoryLines);
                        File.WriteAllText(baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll", newDirectoryText);
                    }

                    //多条命令写法
                    string installCommand = "\"" + baseDir + "CYDERO_lib\\Apache\\bin\\httpd.exe\" -f \"" + baseDir + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-18a.dll\"" + " -k install -n .CalriNo_Apache";
                    // The cmd sequence stops and deletes any existing .CalriNo_Apache service,
                    // then registers it again with httpd -k install using the 18a file as its -f
                    // configuration, and starts it.
                    Process process = new Process();
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.StandardInput.WriteLine("net stop .CalriNo_Apache");// 先停止服务并删除（否则有些浏览器打不开）
                    process.StandardInput.WriteLine("sc delete .CalriNo_Apache");
                    process.StandardInput.WriteLine(installCommand);
                    process.StandardInput.WriteLine("net start .CalriNo_Apache");
                    process.StandardInput.WriteLine("EXIT");
                    // ReadToEnd returns only after cmd has run EXIT and closed its output, so
                    // every queued service command has finished before the flag and service checks
                    // below.
                    string output = process.StandardOutput.ReadToEnd();
                    process.Dispose();
                    string[] limitLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.Default);
                    if (limitLines[16] == "1")
                    {
                        string[] limitLinesUtf8 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.UTF8);
                        if (limitLinesUtf8[300] == "1")
                        {
                            string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\bin\\apr_crypto_openssl1-12a.dll";
                            // Only lines made up of Listen and a bare port match, such as "Listen
                            // 8080"; lines that include an address are skipped.
                            foreach (string line in File.ReadAllLines(listenConfPath, System.Text.Encoding.Default))
                                if (Regex.IsMatch(line, "^\\s*Listen\\s*\\d+$"))
                                {
                                    string listenPort = Regex.Replace(line, "[^0-9]+", "");
                                    Process.Start("http://localhost:" + listenPort + "/");
                                }
                        }
                    }
                }
                else
                {
                    // Bundled Apache path: the service is recreated from conf\httpd.conf as is,
                    // and for the browser the Listen port is read from conf\extra\PHP_Pack.ini.
                    string[] siteConfig = File.ReadAllLines(baseDir + "CYDERO_lib\\system\\phpsys_cydero.config", System.Text.Encoding.Default);
                    string installCommand = "\"" + baseDir + "CYDERO_lib\\Apache\\bin\\httpd.exe\" -f \"" + baseDir + "CYDERO_lib\\Apache\\conf\\httpd.conf\"" + " -k install -n .CalriNo_Apache";
                    Process process = new Process();
                    process.StartInfo.FileName = "cmd.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.RedirectStandardInput = true;
                    process.StartInfo.RedirectStandardOutput = true;
                    process.StartInfo.CreateNoWindow = true;
                    process.Start();
                    process.StandardInput.WriteLine("net stop .CalriNo_Apache");
                    process.StandardInput.WriteLine("sc delete .CalriNo_Apache");
                    process.StandardInput.WriteLine(installCommand);
                    process.StandardInput.WriteLine("net start .CalriNo_Apache");
                    process.StandardInput.WriteLine("EXIT");
                    string output = process.StandardOutput.ReadToEnd();
                    process.Dispose();
                    string[] limitLines = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.Default);
                    if (limitLines[16] == "1")
                    {
                        string[] limitLinesUtf8 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", System.Text.Encoding.UTF8);
                        if (limitLinesUtf8[300] == "1")
                        {
                            string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini";
                            foreach (string line in File.ReadAllLines(listenConfPath, System.Text.Encoding.Default))
                                if (Regex.IsMatch(line, "^\\s*Listen\\s*\\d+$"))
                                {
                                    string listenPort = Regex.Replace(line, "[^0-9]+", "");
                                    Process.Start("http://localhost:" + listenPort + "/");
                                }
                        }
                    }
                }


                // After either Apache path, services are matched by display name ignoring case,
                // and only a match in the Running state counts. A missing or stopped service leads
                // to the port check below.
                ServiceController[] services = ServiceController.GetServices();
                bool running = false;
                for (int i = 0; i < services.Length; i++)
                {
                    if (services[i].DisplayName.ToUpper().Equals(".CalriNo_Apache".ToUpper()) && services[i].Status == ServiceControllerStatus.Running)
                    {
                        running = true;
                        break;
                    }
                }
                if (running == false)
                {
                    string listenIniPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini";
                    string listenPort = "";
                    // The last bare Listen line in PHP_Pack.ini sets the port. If none matches,
                    // listenPort stays empty, no listener's port text equals it, and no warning
                    // appears.
                    foreach (string line in File.ReadAllLines(listenIniPath, System.Text.Encoding.Default))
                        if (Regex.IsMatch(line, "^\\s*Listen\\s*\\d+$"))
                        {
                            listenPort = Regex.Replace(line, "[^0-9]+", "");
                        }
                    // GetActiveTcpListeners lists local TCP endpoints in the listening state; any
                    // entry with the configured port counts as that port being taken.
                    IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
                    IPEndPoint[] listeners = ipProperties.GetActiveTcpListeners();
                    int usedCount = listeners.Count(listener => listener.Port.ToString() == listenPort);
                    if (usedCount > 0)
                    {
                        // Yes opens a help page in the browser. Either answer closes the form and
                        // returns, so the last Close below runs only when the service is running
                        // or the port is free.
                        if (MessageBox.Show("很遗憾，您的网站端口：" + listenPort + "已经被占用，请修改为其他端口！\n你也可以选择解除此端口的占用，是否打开\"解除端口占用教程\"？", "Lccee提示", MessageBoxButtons.YesNo) == DialogResult.Yes) Process.Start("http://www.privolia.com/content-97.html");
                        else
                        {
                            Close();
                            return;
                        }
                        Close();
                        return;
                    }
                }
            }

            Close();

        }
        /// <summary>
        /// Running xiancheng on a background thread lets the form paint while files are edited and
        /// servers start, and IsBackground keeps that thread from holding the process open once the
        /// application exits.
        /// </summary>
        private void fuwustart_Load(object sender, EventArgs e)
        {
            Thread worker = new Thread(new System.Threading.ThreadStart(xiancheng));
            worker.IsBackground = true;
            worker.Start();
            // Signals only that the worker has started, not that any server is up.
            ReadyEvent.Set();

            // With the check off, xiancheng can call Close() on this form from its worker thread
            // without WinForms raising InvalidOperationException. The switch is static, so it
            // applies to every control in the application.
            Control.CheckForIllegalCrossThreadCalls = false;
        }
        /// <summary>
        /// With an owner at 300,200 and a form width of 251, Left becomes 300 - 251 + 416 = 465 and
        /// Top becomes 368, so the form moves with Form1. A null or non-Form1 owner throws inside
        /// the try, the exception is ignored, and the position stays as it was.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                Form1 ownerForm = (Form1)Owner;
                Left = ownerForm.Left - Width + 416;
                Top = ownerForm.Top + 168;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes timer1, which was created inside that container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: a borderless, topmost 251×20 window that is hidden from the taskbar.
        /// TransparencyKey White makes white pixels see-through, so only the non-white parts of the
        /// picture show, and the 1 ms interval asks for ticks as fast as the WinForms timer allows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(fuwustart));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(-15, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(311, 77);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // start
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(251, 20);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "start";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "识别进度";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.White;
            this.Load += new System.EventHandler(this.fuwustart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
