/*
 * A dialog that shows an upgrade package's introduction and dependency text and, on the button,
 * applies it. First it copies the package's IXBEROServer folder over the parent of the working
 * directory, overwriting files. Then it runs update.php with php through cmd, whatever the copy's
 * result. Each step writes its outcome into UpdateRet, and both paths are fixed in the constructor
 * from the extraction folder MainWindow passes in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ServerMon
{
    /// <summary>
    /// UpdateInfo.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateInfo : Window
    {
        public string srcpath = "";
        public string phppath = "";
        public UpdateInfo(string info,string depent,string path)
        {
            InitializeComponent();
            Info.Text = info;
            // An empty dependency section is shown as "无".
            Depent.Content = depent == "" ? "无" : depent;
            // Both paths sit directly under the extraction folder, matching where Button_Click
            // looks for them.
            srcpath = path + "\\IXBEROServer";
            phppath = path + "\\update.php";
        }


        /// <summary>     
        /// Copy一个目录到指定的目录     
        /// </summary>     
        /// <param name="SourcePath">原始目录，绝对路径</param>     
        /// <param name="DestinationPath">目标目录，绝对路径</param>     
        /// <param name="overwriteexisting">如果目标存在是否覆盖，True/False</param>     
        bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            // Copies files, then subfolders, recursively. It returns true only if the source
            // exists and no copy at any depth throws or fails. A trailing backslash is added so
            // that names can be appended directly: "C:\a" becomes "C:\a\", and a file b.txt goes
            // to DestinationPath + "b.txt".
            bool ret = false;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

                // A missing source gives false without creating the destination.
                if (Directory.Exists(SourcePath))
                {
                    ret = true;
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);

                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                    }
                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);
                        if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                            ret = false;
                    }
                }
            }
            catch (Exception)
            {
                // An exception stops the rest of this level's copy, but files already copied stay
                // in place.
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Same behavior as MainWindow.Execute: cmd /C, stdout returned, "" for an empty command or
        /// a failed start.
        /// </summary>
        public string Execute(string command, int seconds)
        {
            string output = ""; //输出字符串

            if (command != null && !command.Equals(""))
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();//创建进程对象
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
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


        private void Button_Click(object sender, RoutedEventArgs e)
        {

            UpdateRet.Text = "";
            // The copy target is the parent of the current working directory, so the package tree
            // overlays the files there.
            string srcpath_ = "..//";
            try
            {
                if (!Directory.Exists(srcpath))
                {
                    UpdateRet.Text +="没有文件升级\r\n";
                }
                else
                {
                    UpdateRet.Text += "文件升级开始\r\n";
                    UpdateRet.Text += CopyDirectory(srcpath, srcpath_, true) ? "文件升级完成\r\n" : "文件升级失败\r\n";
                }

                // The php step runs whether or not the file copy succeeded.
                if (File.Exists(phppath))
                {
                    UpdateRet.Text += "数据升级开始,请稍候...\r\n";
                    // The script path is quoted for spaces, and cmd resolves php from the PATH.
                    string strs = Execute("php \"" + phppath + "\"", 15);
                    UpdateRet.Text += "数据升级结果:\r\n";
                    UpdateRet.Text += strs+"\r\n";
                }

                UpdateRet.Text += "升级结束\r\n";
            }
            catch(Exception err)
            {
                // Text written by earlier steps stays, so the log shows how far the upgrade got
                // before the error.
                UpdateRet.Text += "出错，升级终止。";
                UpdateRet.Text += "信息:" + err.Message;
            }
           
           
        }
    }
}
