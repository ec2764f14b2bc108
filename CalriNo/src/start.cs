/*
 * Runs as a small borderless splash form that, on a background thread, rewrites the web-server
 * configuration files under CYDERO_lib and then starts either an nginx/PHP-CGI pair or an Apache
 * Windows service. The first line of CYDERO_lib\system\phpsys_cydero.config picks the server:
 * "Nginx-PHPWNMP" selects nginx and any other value selects Apache. Its fifth line, when "1",
 * points the server at a site folder inside the user's temp directory instead of the default
 * configuration. Config lines are found by the first occurrence of a marker text, replaced whole
 * and written back, and commands reach a hidden cmd.exe through redirected standard input. A timer
 * keeps the form pinned beside its owner window, and the worker closes the form when it finishes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CalriNo
{
    /// <summary>
    /// Splash window whose load handler starts the configuration work on a background thread; the
    /// form itself only shows a picture and follows its owner.
    /// </summary>
    public class start : Form
    {
        /// <summary>
        /// Starts unsignaled and is set in start_Load as soon as the worker thread has been
        /// started, not when that work finishes; being public and static, other code can wait on it
        /// to know the form has loaded.
        /// </summary>
        public static ManualResetEvent LoadedSignal = new ManualResetEvent(false);

        /// <summary>
        /// Owns the designer components, here the timer, so Dispose can release them together.
        /// </summary>
        private IContainer components;
        private PictureBox pictureBox1;
        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread; it is enabled in InitializeComponent
        /// and moves the form on every tick.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        public start()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Worker body run on the thread created in start_Load; it reads files with fixed indexes
        /// and does no error handling, so a missing file or a config with too few lines throws out
        /// of the thread unhandled.
        /// </summary>
        public void xiancheng()
        {
            #region Nginx
            // Only indexes 0, 1, 3 and 4 of this config are used: 0 names the server, 1 a PHP
            // folder under CYDERO_lib, 3 a site folder name and 4 a "1" switch.
            string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
            if (serverConfig[0] == "Nginx-PHPWNMP")
            {
                // Enables the htdocs include in nginx.conf when htdocs\nginx.htaccess exists, and
                // comments it out otherwise.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\htdocs\nginx.htaccess"))
                {
                    string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", Encoding.Default);
                    int FirstIndex = Content.IndexOf("nginx.htaccess");
                    Content = Content.Substring(0, FirstIndex + 1);
                    // Counts CRLF breaks before the marker: each two-char "\r\n" becomes three
                    // chars, so the length grows by one per break. Example: marker on the third
                    // line gives two breaks, Line = 3 and nline = 2, the zero-based index into
                    // ReadAllLines. The count assumes CRLF line endings.
                    int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                    int nline = Line - 1;
                    // nline is 0 both when the marker is missing (IndexOf gives -1, Substring(0,
                    // 0) is empty) and when it sits on the first line; in both cases the file is
                    // left unchanged.
                    if (nline != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", System.Text.Encoding.UTF8);
                        word[nline] = "            include ../htdocs/nginx.htaccess;";
                        // Rejoining with CRLF keeps the break count above valid on the next run,
                        // and the replaced line still contains the marker so it can be found
                        // again.
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", str);
                    }
                }
                else
                {
                    // Writes the same include with a leading '#', disabling it while keeping the
                    // marker text on that line.
                    string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", Encoding.Default);
                    int FirstIndex = Content.IndexOf("nginx.htaccess");
                    Content = Content.Substring(0, FirstIndex + 1);
                    int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                    int nline = Line - 1;
                    if (nline != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", System.Text.Encoding.UTF8);
                        word[nline] = "#           include ../htdocs/nginx.htaccess;";
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", str);
                    }
                }
                // IndexOf finds the first "nginx.htaccess", which is the line just written above,
                // so when htdocs\public\nginx.htaccess exists this overwrites that line again to
                // include the public file instead.
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\htdocs\public\nginx.htaccess"))
                {
                    string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", Encoding.Default);
                    int FirstIndex = Content.IndexOf("nginx.htaccess");
                    Content = Content.Substring(0, FirstIndex + 1);
                    int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                    int nline = Line - 1;
                    if (nline != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", System.Text.Encoding.UTF8);
                        word[nline] = "            include ../htdocs/public/nginx.htaccess;";
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", str);
                    }
                }
            }
            // The config is read again here and in the next lines; all these arrays hold the same
            // content as serverConfig.
            string[] systemConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
            if (systemConfig[0] == "Nginx-PHPWNMP")
            {
                string[] nginxConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                if (nginxConfig[4] == "1")
                {
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                    string[] packConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    string[] packIni = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\" + packConfig[1] + @"\PHP_Pack_m.ini", Encoding.Default);
                    string[] siteConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    // Path.GetTempPath ends with a backslash, so the pieces join as
                    // temp\packName\siteName.
                    if (File.Exists(Path.GetTempPath() + @packIni[0] + @"\" + @siteConfig[3] + @"\nginx.htaccess"))
                    {
                        string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", Encoding.Default);
                        int FirstIndex = Content.IndexOf("nginx.htaccess");
                        Content = Content.Substring(0, FirstIndex + 1);
                        int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                        int nline = Line - 1;
                        if (nline != 0)
                        {
                            string[] word2 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", Encoding.Default);
                            string addrb = (Path.GetTempPath() + @packIni[0] + @"\" + @siteConfig[3]);
                            // The enabled include is written with forward slashes, while the
                            // disabled one below keeps backslashes; both lines still carry the
                            // marker.
                            string addra = addrb.Replace(@"\", @"/");
                            word2[nline] = "             include " + addra + @"/nginx.htaccess;";
                            string str = String.Join("\r\n", word2);
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", str, Encoding.Default);
                        }
                    }
                    else
                    {
                        string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", Encoding.Default);
                        int FirstIndex = Content.IndexOf("nginx.htaccess");
                        Content = Content.Substring(0, FirstIndex + 1);
                        int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                        int nline = Line - 1;
                        if (nline != 0)
                        {
                            string[] word2 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", Encoding.Default);
                            word2[nline] = "#            include " + @Path.GetTempPath() + @packIni[0] + @"\" + @siteConfig[3] + @"\nginx.htaccess;";
                            string str = String.Join("\r\n", word2);
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll", str, Encoding.Default);
                        }
                    }
                    // Both conditions already hold inside this branch, so the htdocs include in
                    // nginx.conf is always commented out when the temp-site switch is on.
                    if (nginxConfig[4] == "1" && systemConfig[0] == "Nginx-PHPWNMP")
                    {
                        string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", Encoding.Default);
                        int FirstIndex = Content.IndexOf("nginx.htaccess");
                        Content = Content.Substring(0, FirstIndex + 1);
                        int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                        int nline = Line - 1;
                        if (nline != 0)
                        {
                            string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", System.Text.Encoding.UTF8);
                            word[nline] = "#           include ../htdocs/nginx.htaccess;";
                            string str = String.Join("\r\n", word);
                            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf", str);
                        }
                    }
                    #region
                    {
                        string file1a = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll";
                        // Port used when no fastcgi_pass line is found; when several lines match,
                        // the last one wins.
                        string fastCgiPort = "9008";
                        foreach (string line1a in File.ReadAllLines(file1a, Encoding.Default))
                        {
                            if (Regex.IsMatch(line1a, @"^\s*fastcgi_pass   127.0.0.1:"))
                            {
                                string digits = Regex.Replace(line1a, "[^0-9]+", "");
                                fastCgiPort = digits.Substring(6);
                            }
                        }
                        string[] files1aa = File.ReadAllLines(baseDir + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                        string startCommand = '\u0022' + baseDir + @"CYDERO_lib\system\nginx_Pack.exe" + '\u0022' + " \u0022" + baseDir + @"CYDERO_lib\system\php-cgi_Pack.exe" + '\u0022' + " \u0022" + baseDir + @"CYDERO_lib\" + systemConfig[1] + @"\php-cgi.exe -c " + baseDir + @"CYDERO_lib\" + systemConfig[1] + @"\php.ini" + '\u0022' + @" -n 2 -i 127.0.0.1 -p " + fastCgiPort;
                        Process p2 = new Process();
                        // cmd.exe is fed commands through redirected stdin; no window is created
                        // and standard output is redirected but never read in this branch.
                        p2.StartInfo.FileName = "cmd.exe";
                        p2.StartInfo.UseShellExecute = false;
                        p2.StartInfo.RedirectStandardInput = true;
                        p2.StartInfo.RedirectStandardOutput = true;
                        p2.StartInfo.CreateNoWindow = true;
                        p2.Start();
                        // Order: run the pack command, change to the nginx folder on any drive
                        // with cd /d, launch nginx with start so cmd does not wait for it, then
                        // EXIT. Nothing waits for cmd, so the method continues at once.
                        p2.StandardInput.WriteLine(startCommand);
                        p2.StandardInput.WriteLine("cd /d \u0022" + baseDir + @"CYDERO_lib\Nginx-PHPWNMP" + @"""");
                        p2.StandardInput.WriteLine("start nginx");
                        p2.StandardInput.WriteLine("EXIT");
                        string[] filess1a = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\limit.dll", Encoding.UTF8);
                        if (filess1a[300] == "1")
                        {
                            string file1 = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\docs\php.dll";
                            foreach (string line1 in File.ReadAllLines(file1, Encoding.Default))
                            {
                                if (Regex.IsMatch(line1, @"^\s*listen\s*"))
                                {
                                    // Every digit on the line is kept, so "listen       8080;"
                                    // gives "8080"; each matching listen line opens one browser
                                    // page.
                                    string port = Regex.Replace(line1, "[^0-9]+", "");
                                    Process.Start("http://localhost:" + port + @"/");
                                }
                            }
                        }
                        // Close runs on this worker thread; start_Load turns off the cross-thread
                        // check. Close is called again at the end of the method.
                        Close();
                    }
                    #endregion
                }
                else
                {
                    // Same start sequence as above, but the fastcgi port and listen ports are read
                    // from nginx.conf instead of docs\php.dll, and no include lines are rewritten
                    // in this branch.
                    string baseDir = AppDomain.CurrentDomain.BaseDirectory;

                    string file1a = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf";
                    string fastCgiPort = "9008";
                    foreach (string line1a in File.ReadAllLines(file1a, Encoding.Default))
                    {
                        if (Regex.IsMatch(line1a, @"^\s*fastcgi_pass   127.0.0.1:"))
                        {
                            string digits = Regex.Replace(line1a, "[^0-9]+", "");
                            fastCgiPort = digits.Substring(6);
                        }
                    }
                    string[] files1aa = File.ReadAllLines(baseDir + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    string startCommand = '\u0022' + baseDir + @"CYDERO_lib\system\nginx_Pack.exe" + '\u0022' + " \u0022" + baseDir + @"CYDERO_lib\system\php-cgi_Pack.exe" + '\u0022' + " \u0022" + baseDir + @"CYDERO_lib\" + systemConfig[1] + @"\php-cgi.exe -c " + baseDir + @"CYDERO_lib\" + systemConfig[1] + @"\php.ini" + '\u0022' + @" -n 2 -i 127.0.0.1 -p " + fastCgiPort;
                    Process p2 = new Process();
                    p2.StartInfo.FileName = "cmd.exe";
                    p2.StartInfo.UseShellExecute = false;
                    p2.StartInfo.RedirectStandardInput = true;
                    p2.StartInfo.RedirectStandardOutput = true;
                    p2.StartInfo.CreateNoWindow = true;
                    p2.Start();
                    p2.StandardInput.WriteLine(startCommand);
                    p2.StandardInput.WriteLine("cd /d \u0022" + baseDir + @"CYDERO_lib\Nginx-PHPWNMP" + @"""");
                    p2.StandardInput.WriteLine("start nginx");
                    p2.StandardInput.WriteLine("EXIT");
                    string[] filess1a = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\limit.dll", Encoding.UTF8);
                    if (filess1a[300] == "1")
                    {
                        string file1 = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Nginx-PHPWNMP\conf\nginx.conf";
                        foreach (string line1 in File.ReadAllLines(file1, Encoding.Default))
                        {
                            if (Regex.IsMatch(line1, @"^\s*listen\s*"))
                            {
                                string port = Regex.Replace(line1, "[^0-9]+", "");
                                Process.Start("http://localhost:" + port + @"/");
                            }
                        }
                    }
                    Close();
                }
            }
            #endregion
            else
            {
                #region apache
                // Apache path: installs httpd as the Windows service .CalriNo_Apache, checks that
                // it runs, and reports a busy site port otherwise.
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string[] apacheConfig = File.ReadAllLines(baseDir + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                // With the switch on, two working configs are generated from the Record.dll
                // template; otherwise httpd is installed with the original 5.6 conf.
                if (apacheConfig[4] == "1")
                {
                    string file1aa = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\Record.dll";
                    string file2aa = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll";
                    // Both copies overwrite earlier ones, so each run starts from a fresh template
                    // and earlier edits are lost.
                    File.Copy(file1aa, file2aa, overwrite: true);
                    string file1bb = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\Record.dll";
                    string file2bb = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll";
                    File.Copy(file1bb, file2bb, overwrite: true);

                    string[] word1a = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\conf\cydero.com\cydero.com-privolia.com-5.6.conf", Encoding.Default);
                    string[] word2a = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll", Encoding.UTF8);
                    word2a[164] = word1a[0] + "\r\n" + word1a[1] + "\r\n" + word1a[2] + "\r\n" + word1a[3] + "\r\n" + word1a[4] + "\r\n" + word1a[5] + "\r\n" + word1a[6] + "\r\n" + word1a[7] + "\r\n" + word1a[8] + "\r\n" + word1a[9] + "\r\n" + word1a[10] + "\r\n" + word1a[11] + "\r\n" + word1a[12] + "\r\n" + word1a[13] + "\r\n" + word1a[14] + "\r\n" + word1a[15] + "\r\n" + word1a[16] + "\r\n" + word1a[17] + "\r\n" + word1a[18] + "\r\n" + word1a[19] + "\r\n" + word1a[20] + "\r\n" + word1a[21] + "\r\n" + word1a[22] + "\r\n" + word1a[23];
                    string str13 = String.Join("\r\n", word2a);
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll", str13);
                    string[] word1aar = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\conf\extra\PHP_Pack.ini", Encoding.Default);
                    string[] word2aar = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", Encoding.UTF8);
                    word2aar[164] = word1aar[0] + "\r\n" + word1aar[1] + "\r\n" + word1aar[2] + "\r\n" + word1aar[3] + "\r\n" + word1aar[4] + "\r\n" + word1aar[5] + "\r\n" + word1aar[6] + "\r\n" + word1aar[7] + "\r\n" + word1aar[8] + "\r\n" + word1aar[9] + "\r\n" + word1aar[10] + "\r\n" + word1aar[11] + "\r\n" + word1aar[12] + "\r\n" + word1aar[13] + "\r\n" + word1aar[14] + "\r\n" + word1aar[15] + "\r\n" + word1aar[16];
                    string str13a = String.Join("\r\n", word2aar);
                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", str13a);

                    // Points the include line that mentions PHP_Pack.ini, in the main config that
                    // httpd is installed with below, at the generated vhost file. The line is found
                    // with the same break-count method as above.
                    string Content = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll", Encoding.Default);
                    int FirstIndex = Content.IndexOf("PHP_Pack.ini");
                    Content = Content.Substring(0, FirstIndex + 1);
                    int Line = Content.Replace("\r\n", "111").Length - Content.Length + 1;
                    int nline = Line - 1;
                    if (nline != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll", System.Text.Encoding.UTF8);
                        word[nline] = "Include bin/apr_crypto_openssl1-12a.dll";
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll", str);
                    }



                    string[] filess = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    string Contentz = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", Encoding.Default);
                    // The first DocumentRoot line of the vhost copy is pointed at the temp site
                    // folder, found with the same break count.
                    int FirstIndex1 = Contentz.IndexOf("DocumentRoot");
                    Contentz = Contentz.Substring(0, FirstIndex1 + 1);
                    int Line1 = Contentz.Replace("\r\n", "111").Length - Contentz.Length + 1;
                    string[] file = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    string[] word1 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\" + file[1] + @"\PHP_Pack_m.ini", Encoding.Default);
                    int nline1 = Line1 - 1;
                    if (nline1 != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", System.Text.Encoding.UTF8);
                        word[nline1] = "    DocumentRoot \u0022" + @Path.GetTempPath() + @word1[0] + @"\" + @filess[3] + '\u0022';
                        // For "Apache_tp" the document root gets a \public suffix.
                        if (systemConfig[0] == "Apache_tp")
                        {
                            word[nline1] = "    DocumentRoot \u0022" + @Path.GetTempPath() + @word1[0] + @"\" + @filess[3] + @"\public" + '\u0022';
                        }
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", str);
                    }
                    string Contentx = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", Encoding.Default);
                    // The first <Directory line is pointed at the temp site folder too; here no
                    // \public suffix is added, even for Apache_tp.
                    int FirstIndex2 = Contentx.IndexOf("<Directory");
                    Contentx = Contentx.Substring(0, FirstIndex2 + 1);
                    int Line2 = Contentx.Replace("\r\n", "111").Length - Contentx.Length + 1;
                    int nline2 = Line2 - 1;
                    if (nline2 != 0)
                    {
                        string[] word = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", System.Text.Encoding.UTF8);
                        word[nline2] = "  <Directory \u0022" + @Path.GetTempPath() + @word1[0] + @"\" + @filess[3] + '\u0022' + ">";
                        string str = String.Join("\r\n", word);
                        File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12a.dll", str);
                    }
                    // httpd -f names the main config file and -k install -n registers it as a
                    // service under that name.
                    string installCommand = '\u0022' + baseDir + @"CYDERO_lib\Apache\bin\httpd.exe" + '\u0022' + " -f \u0022" + baseDir + @"CYDERO_lib\Apache\bin\apr_crypto_openssl1-12.dll" + '\u0022' + " -k install -n .CalriNo_Apache";
                    Process p = new Process();
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    // Stopping and deleting any earlier service first lets install run again on
                    // every start; errors from these commands when no service exists end up in the
                    // redirected output.
                    p.StandardInput.WriteLine("net stop .CalriNo_Apache");
                    p.StandardInput.WriteLine("sc delete .CalriNo_Apache");
                    p.StandardInput.WriteLine(installCommand);
                    p.StandardInput.WriteLine("net start .CalriNo_Apache");
                    p.StandardInput.WriteLine("EXIT");
                    // ReadToEnd returns only when cmd exits after EXIT, so the service has been
                    // installed and started before the status check below.
                    string output = p.StandardOutput.ReadToEnd();
                }
                else
                {
                    string[] files1ab = File.ReadAllLines(baseDir + @"CYDERO_lib\system\phpsys_cydero.config", Encoding.Default);
                    // The unmodified 5.6 conf is used directly as the service config.
                    string installCommand = '\u0022' + baseDir + @"CYDERO_lib\Apache\bin\httpd.exe" + '\u0022' + " -f \u0022" + baseDir + @"CYDERO_lib\Apache\conf\cydero.com\cydero.com-privolia.com-5.6.conf" + '\u0022' + " -k install -n .CalriNo_Apache";
                    Process p = new Process();
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardInput = true;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.CreateNoWindow = true;
                    p.Start();
                    p.StandardInput.WriteLine("net stop .CalriNo_Apache");
                    p.StandardInput.WriteLine("sc delete .CalriNo_Apache");
                    p.StandardInput.WriteLine(installCommand);
                    p.StandardInput.WriteLine("net start .CalriNo_Apache");
                    p.StandardInput.WriteLine("EXIT");
                    string output = p.StandardOutput.ReadToEnd();
                }
                {//检测端口
                    // Finds a service whose display name equals .CalriNo_Apache ignoring case and
                    // whose status is Running.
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
                    if (!running)
                    {
                        string file1a = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\conf\extra\PHP_Pack.ini";
                        string sitePort = "";
                        foreach (string line1a in File.ReadAllLines(file1a, Encoding.Default))
                        {
                            if (Regex.IsMatch(line1a, @"^\s*Listen\s*\d+$"))
                            {
                                sitePort = Regex.Replace(line1a, "[^0-9]+", "");
                            }
                        }
                        IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
                        IPEndPoint[] ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
                        // If no Listen line matched, sitePort stays empty, no port equals it and
                        // the count is 0.
                        int count = ipEndPoints.Count(o => o.Port.ToString() == sitePort);
                        if (count > 0)
                        {
                            // The prompt says the site port is already taken and asks whether to
                            // open a tutorial on freeing it; Yes opens that page, and either
                            // answer closes the form and ends the method.
                            if (MessageBox.Show("很遗憾，您的网站端口：" + sitePort + "已经被占用，请修改为其他端口！\n你也可以选择解除此端口的占用，是否打开\u0022解除端口占用教程\u0022？", "Lccee提示", MessageBoxButtons.YesNo) != DialogResult.No)
                            {
                                System.Diagnostics.Process.Start("http://www.privolia.example/content-97.html");
                                Close();
                                return;
                            }
                            Close();
                            return;
                        }
                    }
                }
                // The same line-301 switch of limit.dll as in the nginx path is checked here.
                string[] files1aa = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\system\limit.dll", Encoding.UTF8);
                if (files1aa[300] == "1")
                {
                    string file1a = AppDomain.CurrentDomain.BaseDirectory + @"CYDERO_lib\Apache\conf\extra\PHP_Pack.ini";
                    foreach (string line1a in File.ReadAllLines(file1a, Encoding.Default))
                    {
                        if (Regex.IsMatch(line1a, @"^\s*Listen\s*\d+$"))
                        {
                            string port = Regex.Replace(line1a, "[^0-9]+", "");
                        }
                    }
                }
                #endregion
            }
            // Final close for every path that reaches the end, including the nginx branches that
            // already called Close.
            Close();
        }
        #region win
        private void start_Load(object o, EventArgs ak)
        {
            // The config work runs off the UI thread so the splash keeps painting; IsBackground
            // lets the process exit without waiting for it.
            Thread t = new Thread(xiancheng);
            t.IsBackground = true;
            t.Start();
            // Signalled right after the thread starts, before any file is touched.
            LoadedSignal.Set();
            //关闭窗口错误检测
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        private void timer1_Tick(object o, EventArgs ak)
        {//追踪窗口
            try
            {
                Form1 f = (Form1)Owner;
                // Example: owner at Left 100 and Top 50 with this form's width of 251 gives Left
                // 100 - 251 + 416 = 265 and Top 218.
                Left = f.Left - this.Width + 416;
                Top = f.Top + 168;
            }
            catch (Exception e3)
            {
                // A missing owner or an owner that is not a Form1 throws inside the try, and the
                // exception is discarded so the timer keeps ticking.
                e3.ToString();
            }
        }
        #endregion

        /// <summary>
        /// Disposes the timer through components before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Borderless, topmost and hidden from the taskbar; TransparencyKey white matches the
        /// picture box's white background, so white pixels show through. The 311x77 picture at x =
        /// -15 is clipped by the 251x20 client area, and the timer starts enabled with a 1 ms
        /// interval.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(start));
            this.pictureBox1 = new PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            this.pictureBox1.BackColor = Color.White;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(-15, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(311, 77);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(251, 20);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "start";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "识别进度";
            this.TopMost = true;
            this.TransparencyKey = Color.White;
            this.Load += new EventHandler(this.start_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
