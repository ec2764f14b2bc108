/*
 * Runs a packaged PHP website from the folder beside the executable. On load it rewrites the PHP,
 * Nginx and Apache config files so their paths point at this install, and it enforces usage limits
 * kept as numbered lines of CYDERO_lib\system\limit.dll. It then starts or checks the web and
 * database services and hides itself in the tray. Text config files are read with
 * File.ReadAllLines and addressed by line index, so phpsys_cydero.config and limit.dll are the
 * state shared by the load routine, the menu handlers and three timers. A failed limit disables
 * the menu, kills the server processes and deletes the extracted site copy, and a timer later
 * closes the app when marker files or the executable size stop matching.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace CalriNo
{
	public class Form1 : Form
	{
		public static ManualResetEvent StartupSignal = new ManualResetEvent(initialState: false);

		private IContainer components;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripMenuItem openSiteMenuItem;

		private ToolStripMenuItem restartServiceMenuItem;

		private ToolStripMenuItem closeMenuItem;

		private ToolStripMenuItem aboutMenuItem;

		private ToolStripMenuItem changePortMenuItem;

		private NotifyIcon notifyIcon1;

		private ToolStripMenuItem uninstallServiceMenuItem;

		private ToolStripMenuItem queryPortMenuItem;

		private ToolStripMenuItem startServiceMenuItem;

		private ToolStripMenuItem viewServicesMenuItem;

		private Label label1;

		private Label label2;

		private ToolStripMenuItem autoRepairMenuItem;

		private Timer takebackTimer;

		/// <summary>
		/// Placed outside the client area at 20x20, so it is never seen. Its loaded page supplies
		/// the Takeback element that TakebackTimer_Tick reads.
		/// </summary>
		private WebBrowser statusBrowser;

		/// <summary>
		/// Ticks every 6000 ms and reloads the status page, so the Takeback value read by the other
		/// timer stays current.
		/// </summary>
		private Timer refreshTimer;

		/// <summary>
		/// Ticks every 600 ms and runs the file and size checks in IntegrityTimer_Tick, which can
		/// end the application.
		/// </summary>
		private Timer integrityTimer;

		private Button button1;

		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Removes a file or a whole directory tree at the given path and does nothing when neither
		/// exists. The attributes of every entry are reset to Normal first, because File.Delete and
		/// Directory.Delete fail on read-only entries. Callers wrap it in try/catch, so a locked
		/// file silently leaves the folder partly deleted.
		/// </summary>
		private static void DeleteSiteFolder(string path)
		{
			if (File.Exists(path))
			{
				File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
			}
			if (Directory.Exists(path))
			{
				foreach (string entry in Directory.GetFileSystemEntries(path, "*", SearchOption.AllDirectories))
				{
					File.SetAttributes(entry, FileAttributes.Normal);
				}
				File.SetAttributes(path, FileAttributes.Normal);
				Directory.Delete(path, true);
			}
		}

		/// <summary>
		/// The order is load-bearing. Config rewrites come first, then the connectivity, takeback,
		/// launch-count and expiry checks. Each failed check returns early, so the final Hide is
		/// skipped and the window with its two warning labels stays visible. Only a run that passes
		/// every check reaches service startup and the tray icon. Many steps are not inside try
		/// blocks, so a missing config file or a line index past the end of a file throws out of
		/// Load.
		/// </summary>
		private void Form1_Load(object sender, EventArgs e)
		{
			string path = AppDomain.CurrentDomain.BaseDirectory;
			try
			{
				string[] array = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
				string text = array[1];
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + text + "\\php.ini"))
				{
					string text2 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + text + "\\php.ini", Encoding.Default);
					int num = text2.IndexOf("auto_prepend_file =");
					text2 = text2.Substring(0, num + 1);
					int num2 = text2.Replace("\r\n", "111").Length - text2.Length + 1;
					int num3 = num2 - 1;
					if (num3 != 0)
					{
						string[] array2 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + text + "\\php.ini", Encoding.UTF8);
						array2[num3] = ";auto_prepend_file =";
						// The file is rejoined with CRLF whatever its original breaks were. This
						// keeps later line-index searches, which count CRLF breaks,
						// consistent.
						string contents = string.Join("\r\n", array2);
						File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + text + "\\php.ini", contents);
					}
				}
			}
			catch (Exception ex)
			{
				// The exception text is built and discarded, so a missing config or php.ini only
				// skips this rewrite and loading continues.
				ex.ToString();
			}
			string[] array3 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
			array3[16] = "1";
			string contents2 = string.Join("\r\n", array3);
			File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents2);
			try
			{
				string sourceFileName = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\system-v.ini";
				string destFileName = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\system.ini";
				// Copying without overwrite throws when system.ini already exists. The catch then
				// keeps the existing file, so only a missing system.ini is recreated from
				// system-v.ini. IntegrityTimer_Tick exits the app if system.ini is absent.
				File.Copy(sourceFileName, destFileName);
			}
			catch (Exception ex2)
			{
				ex2.ToString();
			}
			string[] array4 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
			try
			{
				statusBrowser.Url = new Uri(array4[58]);
			}
			catch (Exception ex3)
			{
				ex3.ToString();
			}
			if (array4[18] == "1")
			{
				Ping ping = new Ping();
				try
				{
					// Only an exception from Send blocks the launch, for example when the host
					// name cannot be resolved. A reply that comes back with a timeout status
					// returns normally and lets loading continue.
					ping.Send("www.baidu.com").ToString();
				}
				catch (Exception)
				{
					// The same six items are disabled in every blocking branch. Auto repair,
					// uninstall, about and close stay usable from the tray menu.
					openSiteMenuItem.Enabled = false;
					startServiceMenuItem.Enabled = false;
					restartServiceMenuItem.Enabled = false;
					viewServicesMenuItem.Enabled = false;
					queryPortMenuItem.Enabled = false;
					changePortMenuItem.Enabled = false;
					MessageBox.Show("检测到您电脑未联网，所以本次被禁止访问，\n因为该网站被发布者设置成了联网才能使用!", "禁止使用");
					// Called with null arguments because the handler ignores them. It kills every
					// server process by name and then opens the uninstall form.
					UninstallServiceMenuItem_Click(null, null);
					try
					{
						string[] array5 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string[] array6 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array5[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						string[] array7 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						// The extracted site lives under the user temp folder, at the first line
						// of PHP_Pack_m.ini followed by line 3 of phpsys_cydero.config. The same
						// path is rebuilt in every blocking branch and in the Nginx root lines, so
						// these must stay in agreement.
						string text2 = Path.GetTempPath() + array6[0] + "\\" + array7[3];
						DeleteSiteFolder(text2);
					}
					catch (Exception ex4)
					{
						ex4.ToString();
					}
					// Returning here skips the Hide at the end of Load, so the main window with
					// its expiry labels is what the user sees.
					return;
				}
			}
			try
			{
				string[] array8 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
				// Only the exact values "no" and "No" block. Any other text, including "NO", lets
				// loading continue. TakebackTimer_Tick keeps this line updated from the status
				// page.
				if (array8[68] == "no" || array8[68] == "No")
				{
					openSiteMenuItem.Enabled = false;
					startServiceMenuItem.Enabled = false;
					restartServiceMenuItem.Enabled = false;
					viewServicesMenuItem.Enabled = false;
					queryPortMenuItem.Enabled = false;
					changePortMenuItem.Enabled = false;
					MessageBox.Show("发布此网站的人已经禁止您继续再使用！", "权限回收");
					UninstallServiceMenuItem_Click(null, null);
					try
					{
						string[] array9 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string[] array10 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array9[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						string[] array11 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string text2 = Path.GetTempPath() + array10[0] + "\\" + array11[3];
						DeleteSiteFolder(text2);
					}
					catch (Exception ex5)
					{
						ex5.ToString();
					}
					return;
				}
			}
			catch (Exception ex6)
			{
				ex6.ToString();
			}
			string[] array12 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
			// extension_dir takes forward slashes, while zend_extension and session.save_path
			// below keep the backslashes of the base directory.
			string text3 = path.Replace("\\", "/");
			// The base directory ends with a separator, so it can be joined straight to
			// "CYDERO_lib/".
			string text4 = "extension_dir=\"" + text3 + "CYDERO_lib/" + array12[1] + "/ext\"";
			try
			{
				string text5 = File.ReadAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.Default);
				int num4 = text5.IndexOf("zend_extension =");
				text5 = text5.Substring(0, num4 + 1);
				int num5 = text5.Replace("\r\n", "111").Length - text5.Length + 1;
				int num6 = num5 - 1;
				if (num6 != 0)
				{
					string[] array13 = File.ReadAllLines(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.UTF8);
					array13[num6] = "zend_extension = \"" + path + "CYDERO_lib\\" + array12[1] + "\\ext\\php_ZendLoader.dll\"";
					string contents3 = string.Join("\r\n", array13);
					File.WriteAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", contents3);
				}
			}
			catch (Exception ex7)
			{
				ex7.ToString();
			}
			try
			{
				if (File.Exists(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini"))
				{
					string text6 = File.ReadAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.Default);
					// Sends PHP session files to CYDERO_lib\temp under the install, whatever path
					// the shipped php.ini held.
					int num7 = text6.IndexOf("session.save_path");
					text6 = text6.Substring(0, num7 + 1);
					int num8 = text6.Replace("\r\n", "111").Length - text6.Length + 1;
					int num9 = num8 - 1;
					if (num9 != 0)
					{
						string[] array14 = File.ReadAllLines(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.UTF8);
						array14[num9] = "session.save_path = \"" + path + "CYDERO_lib\\temp\"";
						string contents4 = string.Join("\r\n", array14);
						File.WriteAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", contents4);
					}
				}
			}
			catch (Exception ex8)
			{
				ex8.ToString();
			}
			try
			{
				if (File.Exists(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini"))
				{
					string text7 = File.ReadAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.Default);
					// The first occurrence of "extension_dir" anywhere in the file is replaced by
					// the absolute line built above.
					int num10 = text7.IndexOf("extension_dir");
					text7 = text7.Substring(0, num10 + 1);
					int num11 = text7.Replace("\r\n", "111").Length - text7.Length + 1;
					int num12 = num11 - 1;
					if (num12 != 0)
					{
						string[] array15 = File.ReadAllLines(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", Encoding.UTF8);
						array15[num12] = text4;
						string contents5 = string.Join("\r\n", array15);
						File.WriteAllText(path + "CYDERO_lib\\" + array12[1] + "\\PHP.ini", contents5);
					}
				}
			}
			catch (Exception ex9)
			{
				ex9.ToString();
			}
			string[] array16 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
			// Line 0 of phpsys_cydero.config names the server stack: "Nginx-PHPWNMP", "Apache" or
			// "Apache_tp". Line 1 names the PHP folder, line 3 the site folder and line 4 a mode
			// flag.
			if (array16[0] == "Nginx-PHPWNMP")
			{
				try
				{
					string text8 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
					// Comments out the first line mentioning the vhosts file, so Nginx does not
					// load that virtual host config directly.
					int num13 = text8.IndexOf("nginx-vhosts-phpwnmp.conf");
					text8 = text8.Substring(0, num13 + 1);
					int num14 = text8.Replace("\r\n", "111").Length - text8.Length + 1;
					int num15 = num14 - 1;
					if (num15 != 0)
					{
						string[] array17 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
						array17[num15] = "#include nginx-vhosts-phpwnmp.conf;";
						string contents6 = string.Join("\r\n", array17);
						File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents6);
					}
				}
				catch (Exception ex10)
				{
					ex10.ToString();
				}
			}
			string[] array18 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
			if (array18[4] == "1")
			{
				if (array16[0] == "Nginx-PHPWNMP")
				{
					try
					{
						string text9 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
						// The line holding "another virtual" becomes an include of nginx_php.dll,
						// which brings the generated vhost into nginx.conf.
						int num16 = text9.IndexOf("another virtual");
						text9 = text9.Substring(0, num16 + 1);
						int num17 = text9.Replace("\r\n", "111").Length - text9.Length + 1;
						int num18 = num17 - 1;
						if (num18 != 0)
						{
							string[] array19 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
							array19[num18] = "include nginx_php.dll;";
							string contents7 = string.Join("\r\n", array19);
							File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents7);
						}
					}
					catch (Exception ex11)
					{
						ex11.ToString();
					}
					try
					{
						string text10 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
						// Matches eight leading spaces before "listen", so only a server-block
						// listen line qualifies. The first such line is blanked to "#".
						int num19 = text10.IndexOf("        listen");
						text10 = text10.Substring(0, num19 + 1);
						int num20 = text10.Replace("\r\n", "111").Length - text10.Length + 1;
						int num21 = num20 - 1;
						if (num21 != 0)
						{
							string[] array20 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
							array20[num21] = "#";
							string contents8 = string.Join("\r\n", array20);
							File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents8);
						}
					}
					catch (Exception ex12)
					{
						ex12.ToString();
					}
					try
					{
						string text11 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
						int num22 = text11.IndexOf("fastcgi_pass   127.0.0.1");
						text11 = text11.Substring(0, num22 + 1);
						int num23 = text11.Replace("\r\n", "111").Length - text11.Length + 1;
						int num24 = num23 - 1;
						if (num24 != 0)
						{
							string[] array21 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
							array21[num24] = "#";
							string contents9 = string.Join("\r\n", array21);
							File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents9);
						}
					}
					catch (Exception ex13)
					{
						ex13.ToString();
					}
					// docs\php.dll is overwritten from the nginx_php_fcgi.dll template on each
					// launch, so the rewrites below always start from a fresh copy.
					string sourceFileName2 = path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx_php_fcgi.dll";
					string destFileName2 = path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll";
					File.Copy(sourceFileName2, destFileName2, overwrite: true);
					string[] array22 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx-vhosts-phpwnmp-nginx.conf", Encoding.Default);
					string[] array23 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", Encoding.Default);
					array23[260] = array22[0] + "\r\n" + array22[1] + "\r\n" + array22[2] + "\r\n" + array22[3] + "\r\n" + array22[4] + "\r\n" + array22[5] + "\r\n" + array22[6] + "\r\n" + array22[7] + "\r\n" + array22[8] + "\r\n" + array22[9] + "\r\n" + array22[10] + "\r\n" + array22[11] + "\r\n" + array22[12] + "\r\n" + array22[13] + "\r\n" + array22[14] + "\r\n" + array22[15] + "\r\n" + array22[16];
					string contents10 = string.Join("\r\n", array23);
					File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", contents10, Encoding.Default);
					string[] array24 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
					try
					{
						string text12 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", Encoding.Default);
						// The search runs on the freshly written php.dll, so the line index counts
						// the 17 inserted lines as separate lines.
						int num25 = text12.IndexOf("root C:/Users/");
						text12 = text12.Substring(0, num25 + 1);
						int num26 = text12.Replace("\r\n", "111").Length - text12.Length + 1;
						string[] array25 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array12[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						int num27 = num26 - 1;
						if (num27 != 0)
						{
							string[] array26 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", Encoding.Default);
							string str = "        root " + Path.GetTempPath() + array25[0] + "\\" + array24[3] + ";";
							array26[num27] = str.Replace("\\", "/");
							string[] array27 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
							if (array27[118] == "1")
							{
								string str2 = "        root " + Path.GetTempPath() + array25[0] + "\\" + array24[3] + "\\public;";
								array26[num27] = str2.Replace("\\", "/");
							}
							string contents11 = string.Join("\r\n", array26);
							File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", contents11, Encoding.Default);
						}
					}
					catch (Exception ex14)
					{
						ex14.ToString();
					}
					try
					{
						string text13 = File.ReadAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", Encoding.Default);
						// Handles a second template root line that starts with a D: path, and
						// rewrites it to the same temp-folder target.
						int num28 = text13.IndexOf("root D:/Users/");
						text13 = text13.Substring(0, num28 + 1);
						int num29 = text13.Replace("\r\n", "111").Length - text13.Length + 1;
						string[] array28 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array12[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						int num30 = num29 - 1;
						if (num30 != 0)
						{
							string[] array29 = File.ReadAllLines(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", Encoding.Default);
							string str3 = "             root " + Path.GetTempPath() + array28[0] + "\\" + array24[3] + ";";
							array29[num30] = str3.Replace("\\", "/");
							string[] array30 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
							if (array30[118] == "1")
							{
								string str4 = "        root " + Path.GetTempPath() + array28[0] + "\\" + array24[3] + "\\public;";
								array29[num30] = str4.Replace("\\", "/");
							}
							string contents12 = string.Join("\r\n", array29);
							File.WriteAllText(path + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll", contents12, Encoding.Default);
						}
					}
					catch (Exception ex15)
					{
						ex15.ToString();
					}
				}
				try
				{
					string text14 = File.ReadAllText(path + "CYDERO_lib\\" + array18[1] + "\\php.ini", Encoding.Default);
					int num31 = text14.IndexOf("disable_functions");
					text14 = text14.Substring(0, num31 + 1);
					int num32 = text14.Replace("\r\n", "111").Length - text14.Length + 1;
					int num33 = num32 - 1;
					if (num33 != 0)
					{
						string[] array31 = File.ReadAllLines(path + "CYDERO_lib\\" + array18[1] + "\\php.ini", Encoding.UTF8);
						array31[num33] = "disable_functions =phpinfo";
						string contents13 = string.Join("\r\n", array31);
						File.WriteAllText(path + "CYDERO_lib\\" + array18[1] + "\\php.ini", contents13);
					}
				}
				catch (Exception ex16)
				{
					ex16.ToString();
				}
			}
			string systemDirectory = Environment.SystemDirectory;
			// Reads the machine-level Path, not the process's own, so a change made in the repair
			// branch reaches new processes only.
			string machinePath = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Machine);
			// A null machine Path falls back to the system directory, which contains itself, so a
			// missing variable does not trigger the repair prompt.
			if (!(machinePath ?? systemDirectory).Contains(systemDirectory))
			{
				if (MessageBox.Show("严重错误,当前电脑系统的环境变量及相关组件异常,\n是否立刻开启“cydero自动修复功能”进行修复？", "Lccee提示", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					Close();
					return;
				}
				// Appends the system directory to the machine Path and closes. The user has to
				// start the program again to pick up the change.
				Environment.SetEnvironmentVariable("Path", machinePath + ";" + systemDirectory, EnvironmentVariableTarget.Machine);
				MessageBox.Show("修复成功，请重新启动程序！", "Lccee提示");
				Close();
				return;
			}
			string[] array32 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
			if (array32[301] != "0")
			{
				string[] array33 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
				// An empty counter is written as "0" first, so the Convert.ToInt32 calls below
				// never parse an empty string.
				if (array33[303] == "")
				{
					array33[303] = "0";
					string contents14 = string.Join("\r\n", array33);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents14);
				}
				string[] array34 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
				array34[304] = Convert.ToString(Convert.ToInt32(array34[303]) + 1);
				string contents15 = string.Join("\r\n", array34);
				File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents15);
				array34[303] = Convert.ToString(Convert.ToInt32(array34[303]) + 1);
				string contents16 = string.Join("\r\n", array34);
				File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents16);
				string[] array35 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
				// The limit is compared with the new count, so the limit itself is allowed. With
				// limit 5, the launch that makes the count 5 passes and the one that makes it 6 is
				// blocked.
				if (Convert.ToInt32(array35[301]) < Convert.ToInt32(array35[304]))
				{
					openSiteMenuItem.Enabled = false;
					startServiceMenuItem.Enabled = false;
					restartServiceMenuItem.Enabled = false;
					viewServicesMenuItem.Enabled = false;
					queryPortMenuItem.Enabled = false;
					changePortMenuItem.Enabled = false;
					MessageBox.Show("已经超过使用次数限制", "到期提醒");
					UninstallServiceMenuItem_Click(null, null);
					try
					{
						string[] array36 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array12[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						string[] array37 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string text2 = Path.GetTempPath() + array36[0] + "\\" + array37[3];
						DeleteSiteFolder(text2);
					}
					catch (Exception ex17)
					{
						ex17.ToString();
					}
					return;
				}
			}
			string text15 = DateTime.Now.ToString("yyyy-MM-dd");
			string[] array38 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
			DateTime dt = Convert.ToDateTime(text15);
			DateTime dt2 = Convert.ToDateTime(array38[302]);
			// The compare is >= 0, so the run is blocked on the expiry date itself as well as
			// after it. Example: expiry 2030-01-10 with today 2030-01-10 gives 0 and blocks.
			if (DateTime.Compare(dt, dt2) >= 0)
			{
				openSiteMenuItem.Enabled = false;
				startServiceMenuItem.Enabled = false;
				restartServiceMenuItem.Enabled = false;
				viewServicesMenuItem.Enabled = false;
				queryPortMenuItem.Enabled = false;
				changePortMenuItem.Enabled = false;
				MessageBox.Show("已经超过使用时间限制", "到期提醒");
				UninstallServiceMenuItem_Click(null, null);
				try
				{
					string[] array39 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array12[1] + "\\PHP_Pack_m.ini", Encoding.Default);
					string[] array40 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
					string text2 = Path.GetTempPath() + array39[0] + "\\" + array40[3];
					DeleteSiteFolder(text2);
				}
				catch (Exception ex18)
				{
					ex18.ToString();
				}
				return;
			}
			string[] array41 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
			if (array41[0] == "Nginx-PHPWNMP")
			{
				// The htaccess include follows where the file actually is. In the site root the
				// include is enabled, otherwise it is commented out and may be pointed at
				// htdocs\public instead.
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\htdocs\\nginx.htaccess"))
				{
					string text16 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
					int num34 = text16.IndexOf("nginx.htaccess");
					text16 = text16.Substring(0, num34 + 1);
					int num35 = text16.Replace("\r\n", "111").Length - text16.Length + 1;
					int num36 = num35 - 1;
					if (num36 != 0)
					{
						string[] array42 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
						array42[num36] = "            include ../htdocs/nginx.htaccess;";
						string contents17 = string.Join("\r\n", array42);
						File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents17);
					}
				}
				else
				{
					string text17 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
					int num37 = text17.IndexOf("nginx.htaccess");
					text17 = text17.Substring(0, num37 + 1);
					int num38 = text17.Replace("\r\n", "111").Length - text17.Length + 1;
					int num39 = num38 - 1;
					if (num39 != 0)
					{
						string[] array43 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
						array43[num39] = "#           include ../htdocs/nginx.htaccess;";
						string contents18 = string.Join("\r\n", array43);
						File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents18);
					}
					if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\htdocs\\public\\nginx.htaccess"))
					{
						// The search finds the line just commented out above, because it still
						// contains "nginx.htaccess". That same line is then rewritten to include
						// the public-folder copy.
						string text18 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.Default);
						int num40 = text18.IndexOf("nginx.htaccess");
						text18 = text18.Substring(0, num40 + 1);
						int num41 = text18.Replace("\r\n", "111").Length - text18.Length + 1;
						int num42 = num41 - 1;
						if (num42 != 0)
						{
							string[] array44 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", Encoding.UTF8);
							array44[num42] = "            include ../htdocs/public/nginx.htaccess;";
							string contents19 = string.Join("\r\n", array44);
							File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf", contents19);
						}
					}
				}
				if (array16[0] == "Nginx-PHPWNMP")
				{
					if (array18[4] == "1")
					{
						try
						{
							fuwustart form = new fuwustart();
							form.Show();
							string[] array45 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
							if (array45[300] == "1")
							{
								startmsql startmsql = new startmsql();
								startmsql.Show(this);
							}
						}
						catch (Exception ex19)
						{
							ex19.ToString();
						}
					}
					else
					{
						try
						{
							string[] array46 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
							if (array46[300] == "1")
							{
								string[] array47 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
								if (array47[300] == "1")
								{
									// "1" marks a service as found and running. The two flags
									// decide which start forms appear and whether the site opens
									// right away.
									string text19 = "0";
									string text20 = "0";
									ServiceController[] services = ServiceController.GetServices();
									bool flag = false;
									for (int num43 = 0; num43 < services.Length; num43++)
									{
										// Display names are compared in upper case, so the match
										// ignores case. A service that exists but is not Running
										// counts as down.
										if (services[num43].DisplayName.ToUpper().Equals(".CalriNo_Apache".ToUpper()) && services[num43].Status == ServiceControllerStatus.Running)
										{
											flag = true;
											break;
										}
									}
									if (flag)
									{
										text19 = "1";
									}
									ServiceController[] services2 = ServiceController.GetServices();
									bool flag2 = false;
									for (int num44 = 0; num44 < services2.Length; num44++)
									{
										if (services2[num44].DisplayName.ToUpper().Equals(".CalriNo_mysql".ToUpper()) && services2[num44].Status == ServiceControllerStatus.Running)
										{
											flag2 = true;
											break;
										}
									}
									if (flag2)
									{
										text20 = "1";
									}
									if (text19 == "0")
									{
										fuwustart fuwustart = new fuwustart();
										fuwustart.Show(this);
									}
									if (text20 == "0")
									{
										startmsql startmsql2 = new startmsql();
										startmsql2.Show(this);
									}
									// When both services already run, no start form is shown and
									// the browser is opened on each Listen port in the Apache
									// PHP_Pack.ini, even in this Nginx branch.
									if (text19 == "1" && text20 == "1")
									{
										string[] array48 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
										if (array48[300] == "1")
										{
											string path2 = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini";
											string[] array49 = File.ReadAllLines(path2, Encoding.Default);
											foreach (string input in array49)
											{
												if (Regex.IsMatch(input, "^\\s*Listen\\s*\\d+$"))
												{
													string port = Regex.Replace(input, "[^0-9]+", "");
													Process.Start("http://localhost:" + port + "/");
												}
											}
										}
									}
								}
							}
						}
						catch (Exception ex20)
						{
							ex20.ToString();
						}
					}
				}
			}
			else
			{
				// This else branch covers every stack other than Nginx-PHPWNMP. The start form is
				// shown only for the two Apache names in mode 1, but the PHP_Pack.ini rewrites
				// below run for all of them.
				if (array16[0] == "Apache" || array16[0] == "Apache_tp")
				{
					if (array18[4] == "1")
					{
						try
						{
							fuwustart form2 = new fuwustart();
							form2.Show();
						}
						catch (Exception ex21)
						{
							ex21.ToString();
						}
					}
				}
				string[] array50 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
				string text21 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.Default);
				int num45 = text21.IndexOf("DocumentRoot");
				text21 = text21.Substring(0, num45 + 1);
				int num46 = text21.Replace("\r\n", "111").Length - text21.Length + 1;
				int num47 = num46 - 1;
				if (num47 != 0)
				{
					string[] array51 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.UTF8);
					array51[num47] = "    DocumentRoot \"" + AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array50[3] + "\"";
					// Apache_tp serves the public subfolder. The <Directory> line below still
					// names the site's top folder in both cases.
					if (array16[0] == "Apache_tp")
					{
						array51[num47] = "    DocumentRoot \"" + AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array50[3] + "\\public\"";
					}
					string contents20 = string.Join("\r\n", array51);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", contents20);
				}
				string text22 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.Default);
				int num48 = text22.IndexOf("<Directory");
				text22 = text22.Substring(0, num48 + 1);
				int num49 = text22.Replace("\r\n", "111").Length - text22.Length + 1;
				int num50 = num49 - 1;
				if (num50 != 0)
				{
					string[] array52 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.UTF8);
					array52[num50] = "  <Directory \"" + AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array50[3] + "\">";
					string contents21 = string.Join("\r\n", array52);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", contents21);
				}
				string path3 = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array50[1];
				string text23 = path3.Replace("\\", "/");
				string text24 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.Default);
				int num51 = text24.IndexOf("FcgidInitialEnv PHPRC");
				text24 = text24.Substring(0, num51 + 1);
				int num52 = text24.Replace("\r\n", "111").Length - text24.Length + 1;
				int num53 = num52 - 1;
				if (num53 != 0)
				{
					string[] array53 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.UTF8);
					array53[num53] = "    FcgidInitialEnv PHPRC \"" + text23 + "\"";
					string contents22 = string.Join("\r\n", array53);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", contents22);
				}
				string text25 = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.Default);
				int num54 = text25.IndexOf("FcgidWrapper");
				text25 = text25.Substring(0, num54 + 1);
				int num55 = text25.Replace("\r\n", "111").Length - text25.Length + 1;
				int num56 = num55 - 1;
				if (num56 != 0)
				{
					string[] array54 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", Encoding.UTF8);
					array54[num56] = "    FcgidWrapper \"" + text23 + "/php-cgi.exe\" .php";
					string contents23 = string.Join("\r\n", array54);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini", contents23);
				}
				// Same service check as the Nginx branch. It shows a start form for each service
				// that is down, or opens the site when both are running.
				string[] array55 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
				if (array55[300] == "1")
				{
					string text26 = "0";
					string text27 = "0";
					ServiceController[] services3 = ServiceController.GetServices();
					bool flag3 = false;
					for (int num57 = 0; num57 < services3.Length; num57++)
					{
						if (services3[num57].DisplayName.ToUpper().Equals(".CalriNo_Apache".ToUpper()) && services3[num57].Status == ServiceControllerStatus.Running)
						{
							flag3 = true;
							break;
						}
					}
					if (flag3)
					{
						text26 = "1";
					}
					ServiceController[] services4 = ServiceController.GetServices();
					bool flag4 = false;
					for (int num58 = 0; num58 < services4.Length; num58++)
					{
						if (services4[num58].DisplayName.ToUpper().Equals(".CalriNo_mysql".ToUpper()) && services4[num58].Status == ServiceControllerStatus.Running)
						{
							flag4 = true;
							break;
						}
					}
					if (flag4)
					{
						text27 = "1";
					}
					if (text26 == "0")
					{
						fuwustart fuwustart2 = new fuwustart();
						fuwustart2.Show(this);
					}
					if (text27 == "0")
					{
						startmsql startmsql3 = new startmsql();
						startmsql3.Show(this);
					}
					if (text26 == "1" && text27 == "1")
					{
						string[] array56 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
						if (array56[300] == "1")
						{
							string path4 = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini";
							string[] array57 = File.ReadAllLines(path4, Encoding.Default);
							foreach (string input3 in array57)
							{
								if (Regex.IsMatch(input3, "^\\s*Listen\\s*\\d+$"))
								{
									string port = Regex.Replace(input3, "[^0-9]+", "");
									Process.Start("http://localhost:" + port + "/");
								}
							}
						}
					}
				}
			}
			// Reached only when no check returned early. The window leaves the taskbar, and the
			// tray icon with its context menu becomes the interface.
			Hide();
			ShowInTaskbar = false;
			notifyIcon1.Visible = true;
			notifyIcon1.ShowBalloonTip(30, "Lccee提示", "CalriNo主程序现在在托盘这里", ToolTipIcon.Info);
		}

		private void CloseMenuItem_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Kills every process with each listed name, machine-wide, not only the ones this app
		/// started. Each kill waits for the exit, and a failure goes to the console and the
		/// Application event log before the next process is tried. The uninstall form is shown once
		/// all of them are done.
		/// </summary>
		private void UninstallServiceMenuItem_Click(object sender, EventArgs e)
		{
			foreach (Process process in Process.GetProcessesByName("php-cgi_Pack"))
			{
				try
				{
					process.Kill();
					process.WaitForExit();
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process2 in Process.GetProcessesByName("vmware-authd"))
			{
				try
				{
					process2.Kill();
					process2.WaitForExit();
				}
				catch (Exception ex2)
				{
					Console.WriteLine(ex2.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex2.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process3 in Process.GetProcessesByName("phpwnmp"))
			{
				try
				{
					process3.Kill();
					process3.WaitForExit();
				}
				catch (Exception ex3)
				{
					Console.WriteLine(ex3.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex3.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process4 in Process.GetProcessesByName("phpwnmp_uninstall"))
			{
				try
				{
					process4.Kill();
					process4.WaitForExit();
				}
				catch (Exception ex4)
				{
					Console.WriteLine(ex4.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex4.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process5 in Process.GetProcessesByName("phpwnpService"))
			{
				try
				{
					process5.Kill();
					process5.WaitForExit();
				}
				catch (Exception ex5)
				{
					Console.WriteLine(ex5.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex5.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process6 in Process.GetProcessesByName("cydero_log"))
			{
				try
				{
					process6.Kill();
					process6.WaitForExit();
				}
				catch (Exception ex6)
				{
					Console.WriteLine(ex6.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex6.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process7 in Process.GetProcessesByName("cydero_asp"))
			{
				try
				{
					process7.Kill();
					process7.WaitForExit();
				}
				catch (Exception ex7)
				{
					Console.WriteLine(ex7.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex7.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process8 in Process.GetProcessesByName("cydero_asp_net"))
			{
				try
				{
					process8.Kill();
					process8.WaitForExit();
				}
				catch (Exception ex8)
				{
					Console.WriteLine(ex8.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex8.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process9 in Process.GetProcessesByName("cydero_asp_net2"))
			{
				try
				{
					process9.Kill();
					process9.WaitForExit();
				}
				catch (Exception ex9)
				{
					Console.WriteLine(ex9.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex9.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process10 in Process.GetProcessesByName("cydero_asp_net4"))
			{
				try
				{
					process10.Kill();
					process10.WaitForExit();
				}
				catch (Exception ex10)
				{
					Console.WriteLine(ex10.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex10.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process11 in Process.GetProcessesByName("mysqld"))
			{
				try
				{
					process11.Kill();
					process11.WaitForExit();
				}
				catch (Exception ex11)
				{
					Console.WriteLine(ex11.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex11.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process12 in Process.GetProcessesByName("srvany"))
			{
				try
				{
					process12.Kill();
					process12.WaitForExit();
				}
				catch (Exception ex12)
				{
					Console.WriteLine(ex12.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex12.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process13 in Process.GetProcessesByName("php-cgi"))
			{
				try
				{
					process13.Kill();
					process13.WaitForExit();
				}
				catch (Exception ex13)
				{
					Console.WriteLine(ex13.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex13.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process14 in Process.GetProcessesByName("rotatelogs"))
			{
				try
				{
					process14.Kill();
					process14.WaitForExit();
				}
				catch (Exception ex14)
				{
					Console.WriteLine(ex14.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex14.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process15 in Process.GetProcessesByName("nginx"))
			{
				try
				{
					process15.Kill();
					process15.WaitForExit();
				}
				catch (Exception ex15)
				{
					Console.WriteLine(ex15.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex15.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process16 in Process.GetProcessesByName("httpd"))
			{
				try
				{
					process16.Kill();
					process16.WaitForExit();
				}
				catch (Exception ex16)
				{
					Console.WriteLine(ex16.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex16.Message, EventLogEntryType.Error);
				}
			}
			// Shown with this form as owner, after the server processes are gone.
			uninstall uninstall = new uninstall();
			uninstall.Show(this);
		}

		/// <summary>
		/// Opens the browser once for each listen port in the active server config. In Nginx mode 1
		/// that is the generated docs\php.dll, otherwise nginx.conf, and for any other stack the
		/// Apache PHP_Pack.ini.
		/// </summary>
		private void OpenSiteMenuItem_Click(object sender, EventArgs e)
		{
			string[] serverConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
			if (serverConfig[0] == "Nginx-PHPWNMP")
			{
				string[] nginxConfig = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
				if (nginxConfig[4] == "1")
				{
					string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\docs\\php.dll";
					foreach (string line in File.ReadAllLines(listenConfPath, Encoding.Default))
					{
						if (Regex.IsMatch(line, "^\\s*listen\\s*"))
						{
							string port = Regex.Replace(line, "[^0-9]+", "");
							Process.Start("http://localhost:" + port + "/");
						}
					}
				}
				else
				{
					string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Nginx-PHPWNMP\\conf\\nginx.conf";
					foreach (string line in File.ReadAllLines(listenConfPath, Encoding.Default))
					{
						if (Regex.IsMatch(line, "^\\s*listen\\s*"))
						{
							string port = Regex.Replace(line, "[^0-9]+", "");
							Process.Start("http://localhost:" + port + "/");
						}
					}
				}
			}
			else
			{
				string listenConfPath = AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\Apache\\conf\\extra\\PHP_Pack.ini";
				foreach (string line in File.ReadAllLines(listenConfPath, Encoding.Default))
				{
					if (Regex.IsMatch(line, "^\\s*Listen\\s*\\d+$"))
					{
						string port = Regex.Replace(line, "[^0-9]+", "");
						Process.Start("http://localhost:" + port + "/");
					}
				}
			}
		}

		private void RestartServiceMenuItem_Click(object sender, EventArgs e)
		{
			string[] array = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
			array[16] = "0";
			string contents = string.Join("\r\n", array);
			File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents);
			// Button1_Click opens the web and database start forms.
			Button1_Click(null, null);
		}

		private void ChangePortMenuItem_Click(object sender, EventArgs e)
		{
			Formduan formduan = new Formduan();
			formduan.Show();
		}

		private void AboutMenuItem_Click(object sender, EventArgs e)
		{
			MessageBox.Show("作者：privolia\n版本：CalriNo\n版权所有(C)2010-2016 http://www.sitepack.example", "关于软件");
		}

		private void QueryPortMenuItem_Click(object sender, EventArgs e)
		{
			Formcha formcha = new Formcha();
			formcha.Show();
		}

		private void StartServiceMenuItem_Click(object sender, EventArgs e)
		{
			string[] array = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
			array[16] = "0";
			string contents = string.Join("\r\n", array);
			File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents);
			Button1_Click(null, null);
		}

		/// <summary>
		/// Hands "Services.msc" to the shell, which opens the Windows services console.
		/// </summary>
		private void ViewServicesMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start("Services.msc");
		}

		/// <summary>
		/// Kills the same process names as the uninstall handler except php-cgi_Pack, each with the
		/// same logging on failure, then opens the repair form.
		/// </summary>
		private void AutoRepairMenuItem_Click(object sender, EventArgs e)
		{
			foreach (Process process in Process.GetProcessesByName("vmware-authd"))
			{
				try
				{
					process.Kill();
					process.WaitForExit();
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process2 in Process.GetProcessesByName("phpwnmp"))
			{
				try
				{
					process2.Kill();
					process2.WaitForExit();
				}
				catch (Exception ex2)
				{
					Console.WriteLine(ex2.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex2.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process3 in Process.GetProcessesByName("phpwnmp_uninstall"))
			{
				try
				{
					process3.Kill();
					process3.WaitForExit();
				}
				catch (Exception ex3)
				{
					Console.WriteLine(ex3.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex3.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process4 in Process.GetProcessesByName("phpwnpService"))
			{
				try
				{
					process4.Kill();
					process4.WaitForExit();
				}
				catch (Exception ex4)
				{
					Console.WriteLine(ex4.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex4.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process5 in Process.GetProcessesByName("cydero_log"))
			{
				try
				{
					process5.Kill();
					process5.WaitForExit();
				}
				catch (Exception ex5)
				{
					Console.WriteLine(ex5.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex5.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process6 in Process.GetProcessesByName("cydero_asp"))
			{
				try
				{
					process6.Kill();
					process6.WaitForExit();
				}
				catch (Exception ex6)
				{
					Console.WriteLine(ex6.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex6.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process7 in Process.GetProcessesByName("cydero_asp_net"))
			{
				try
				{
					process7.Kill();
					process7.WaitForExit();
				}
				catch (Exception ex7)
				{
					Console.WriteLine(ex7.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex7.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process8 in Process.GetProcessesByName("cydero_asp_net2"))
			{
				try
				{
					process8.Kill();
					process8.WaitForExit();
				}
				catch (Exception ex8)
				{
					Console.WriteLine(ex8.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex8.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process9 in Process.GetProcessesByName("cydero_asp_net4"))
			{
				try
				{
					process9.Kill();
					process9.WaitForExit();
				}
				catch (Exception ex9)
				{
					Console.WriteLine(ex9.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex9.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process10 in Process.GetProcessesByName("mysqld"))
			{
				try
				{
					process10.Kill();
					process10.WaitForExit();
				}
				catch (Exception ex10)
				{
					Console.WriteLine(ex10.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex10.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process11 in Process.GetProcessesByName("srvany"))
			{
				try
				{
					process11.Kill();
					process11.WaitForExit();
				}
				catch (Exception ex11)
				{
					Console.WriteLine(ex11.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex11.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process12 in Process.GetProcessesByName("php-cgi"))
			{
				try
				{
					process12.Kill();
					process12.WaitForExit();
				}
				catch (Exception ex12)
				{
					Console.WriteLine(ex12.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex12.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process13 in Process.GetProcessesByName("rotatelogs"))
			{
				try
				{
					process13.Kill();
					process13.WaitForExit();
				}
				catch (Exception ex13)
				{
					Console.WriteLine(ex13.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex13.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process14 in Process.GetProcessesByName("nginx"))
			{
				try
				{
					process14.Kill();
					process14.WaitForExit();
				}
				catch (Exception ex14)
				{
					Console.WriteLine(ex14.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex14.Message, EventLogEntryType.Error);
				}
			}
			foreach (Process process15 in Process.GetProcessesByName("httpd"))
			{
				try
				{
					process15.Kill();
					process15.WaitForExit();
				}
				catch (Exception ex15)
				{
					Console.WriteLine(ex15.Message);
					EventLog.WriteEntry("AlchemySearch:KillProcess", ex15.Message, EventLogEntryType.Error);
				}
			}
			RepairForm repairForm = new RepairForm();
			repairForm.Show(this);
		}

		private void TakebackTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// Throws before the page has loaded or when it lacks a Takeback element. The catch
				// then skips the write, and the check below uses the value already stored.
				string innerText = statusBrowser.Document.All["Takeback"].InnerText;
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll"))
				{
					string[] array = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.UTF8);
					array[68] = innerText;
					string contents = string.Join("\r\n", array);
					File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", contents);
				}
				else
				{
					// A missing limit.dll ends the application instead of recreating the file.
					Application.Exit();
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
			try
			{
				string[] array2 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\limit.dll", Encoding.Default);
				if (array2[68] == "no" || array2[68] == "No")
				{
					// The timer is stopped first, so the uninstall and folder deletion run only
					// once rather than every three seconds.
					takebackTimer.Enabled = false;
					openSiteMenuItem.Enabled = false;
					startServiceMenuItem.Enabled = false;
					restartServiceMenuItem.Enabled = false;
					viewServicesMenuItem.Enabled = false;
					queryPortMenuItem.Enabled = false;
					changePortMenuItem.Enabled = false;
					// The takeback notice comes from Form3 here, where the load-time branch uses a
					// message box.
					Form3 form = new Form3();
					form.Show();
					UninstallServiceMenuItem_Click(null, null);
					try
					{
						string[] array3 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string[] array4 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\" + array3[1] + "\\PHP_Pack_m.ini", Encoding.Default);
						string[] array5 = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\phpsys_cydero.config", Encoding.Default);
						string text = Path.GetTempPath() + array4[0] + "\\" + array5[3];
						DeleteSiteFolder(text);
					}
					catch (Exception ex2)
					{
						ex2.ToString();
					}
				}
			}
			catch (Exception ex3)
			{
				ex3.ToString();
			}
		}

		private void RefreshTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// Failures are swallowed, so a page that cannot be reached just leaves the last
				// loaded document in place.
				statusBrowser.Refresh();
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
		}

		/// <summary>
		/// Runs every 600 ms and ends the application when system.ini is missing, when system-v.ini
		/// is missing or not 88 bytes, or when CalriNo.exe's size differs from the value built from
		/// system.ini. Each check has its own try, so an exception in one does not stop the others.
		/// </summary>
		private void IntegrityTimer_Tick(object sender, EventArgs e)
		{
			string path = AppDomain.CurrentDomain.BaseDirectory;
			try
			{
				if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\system.ini"))
				{
					Application.Exit();
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
			try
			{
				if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CYDERO_lib\\system\\system-v.ini"))
				{
					// Existence is tested under the base directory, but FileInfo resolves this
					// relative path against the process's current directory.
					string path2 = "CYDERO_lib\\system\\system-v.ini";
					FileInfo fileInfo = new FileInfo(path2);
					string text = fileInfo.Length.ToString();
					// The size is compared as text, so only a length of exactly "88" bytes passes.
					if (text != "88")
					{
						Application.Exit();
					}
				}
				else
				{
					Application.Exit();
				}
			}
			catch (Exception ex2)
			{
				ex2.ToString();
			}
			try
			{
				if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "CalriNo.exe"))
				{
					Application.Exit();
				}
				else
				{
					// As above, the size is read from CalriNo.exe relative to the current
					// directory, not the base directory.
					string path3 = "CalriNo.exe";
					FileInfo fileInfo2 = new FileInfo(path3);
					string obj = fileInfo2.Length.ToString();
					string[] array = File.ReadAllLines(path + "CYDERO_lib\\system\\system.ini", Encoding.Default);
					string text2 = array[5];
					string text3 = text2.Substring(0, 5);
					string text4 = array[8];
					string text5 = text3 + text4;
					if (obj != text5)
					{
						Application.Exit();
					}
				}
			}
			catch (Exception ex3)
			{
				ex3.ToString();
			}
		}

		/// <summary>
		/// Shows the web-service start form and then the database start form, both owned by this
		/// window, without checking which services already run.
		/// </summary>
		private void Button1_Click(object sender, EventArgs e)
		{
			fuwustart fuwustart = new fuwustart();
			fuwustart.Show(this);
			startmsql startmsql = new startmsql();
			startmsql.Show(this);
		}

		/// <summary>
		/// Releases the timers, tray icon and context menu, which were all created into the
		/// components container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Form1));
			contextMenuStrip1 = new ContextMenuStrip(components);
			openSiteMenuItem = new ToolStripMenuItem();
			startServiceMenuItem = new ToolStripMenuItem();
			restartServiceMenuItem = new ToolStripMenuItem();
			autoRepairMenuItem = new ToolStripMenuItem();
			viewServicesMenuItem = new ToolStripMenuItem();
			uninstallServiceMenuItem = new ToolStripMenuItem();
			queryPortMenuItem = new ToolStripMenuItem();
			changePortMenuItem = new ToolStripMenuItem();
			aboutMenuItem = new ToolStripMenuItem();
			closeMenuItem = new ToolStripMenuItem();
			notifyIcon1 = new NotifyIcon(components);
			label1 = new Label();
			label2 = new Label();
			takebackTimer = new Timer(components);
			statusBrowser = new WebBrowser();
			refreshTimer = new Timer(components);
			integrityTimer = new Timer(components);
			button1 = new Button();
			contextMenuStrip1.SuspendLayout();
			SuspendLayout();
			contextMenuStrip1.Items.AddRange(new ToolStripItem[10]
			{
				openSiteMenuItem,
				startServiceMenuItem,
				restartServiceMenuItem,
				autoRepairMenuItem,
				viewServicesMenuItem,
				uninstallServiceMenuItem,
				queryPortMenuItem,
				changePortMenuItem,
				aboutMenuItem,
				closeMenuItem
			});
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new Size(125, 224);
			openSiteMenuItem.Name = "toolStripMenuItem3";
			openSiteMenuItem.Size = new Size(124, 22);
			openSiteMenuItem.Text = "打开网站";
			openSiteMenuItem.Click += OpenSiteMenuItem_Click;
			startServiceMenuItem.Name = "启动服务ToolStripMenuItem";
			startServiceMenuItem.Size = new Size(124, 22);
			startServiceMenuItem.Text = "启动服务";
			startServiceMenuItem.Click += StartServiceMenuItem_Click;
			restartServiceMenuItem.Name = "toolStripMenuItem4";
			restartServiceMenuItem.Size = new Size(124, 22);
			restartServiceMenuItem.Text = "重启服务";
			restartServiceMenuItem.Click += RestartServiceMenuItem_Click;
			autoRepairMenuItem.Name = "自动修复ToolStripMenuItem";
			autoRepairMenuItem.Size = new Size(124, 22);
			autoRepairMenuItem.Text = "自动修复";
			autoRepairMenuItem.Click += AutoRepairMenuItem_Click;
			viewServicesMenuItem.Name = "查看服务ToolStripMenuItem";
			viewServicesMenuItem.Size = new Size(124, 22);
			viewServicesMenuItem.Text = "查看服务";
			viewServicesMenuItem.Click += ViewServicesMenuItem_Click;
			uninstallServiceMenuItem.Name = "卸载服务ToolStripMenuItem";
			uninstallServiceMenuItem.Size = new Size(124, 22);
			uninstallServiceMenuItem.Text = "卸载服务";
			uninstallServiceMenuItem.Click += UninstallServiceMenuItem_Click;
			queryPortMenuItem.Name = "端口查询ToolStripMenuItem";
			queryPortMenuItem.Size = new Size(124, 22);
			queryPortMenuItem.Text = "端口查询";
			queryPortMenuItem.Click += QueryPortMenuItem_Click;
			changePortMenuItem.Name = "修改端口ToolStripMenuItem";
			changePortMenuItem.Size = new Size(124, 22);
			changePortMenuItem.Text = "修改端口";
			changePortMenuItem.Click += ChangePortMenuItem_Click;
			aboutMenuItem.Name = "关于软件ToolStripMenuItem";
			aboutMenuItem.Size = new Size(124, 22);
			aboutMenuItem.Text = "关于软件";
			aboutMenuItem.Click += AboutMenuItem_Click;
			closeMenuItem.Name = "关闭软件ToolStripMenuItem";
			closeMenuItem.Size = new Size(124, 22);
			closeMenuItem.Text = "关闭软件";
			closeMenuItem.Click += CloseMenuItem_Click;
			notifyIcon1.BalloonTipText = "CalriNo（右键打开设置）";
			notifyIcon1.BalloonTipTitle = "CalriNo（右键打开设置）";
			notifyIcon1.ContextMenuStrip = contextMenuStrip1;
			notifyIcon1.Icon = (Icon)componentResourceManager.GetObject("notifyIcon1.Icon");
			notifyIcon1.Text = "CalriNo（右键打开设置）";
			notifyIcon1.Visible = true;
			label1.AutoSize = true;
			label1.Font = new Font("宋体", 23f, FontStyle.Bold);
			label1.Location = new Point(34, 44);
			label1.Name = "label1";
			label1.Size = new Size(558, 31);
			label1.TabIndex = 1;
			label1.Text = "该打包程序仅用于演示网站案例效果，";
			label2.AutoSize = true;
			label2.Font = new Font("宋体", 23f, FontStyle.Bold);
			label2.Location = new Point(21, 85);
			label2.Name = "label2";
			label2.Size = new Size(590, 31);
			label2.TabIndex = 2;
			label2.Text = "目前已经到期，请联系打包此网站的人。";
			takebackTimer.Enabled = true;
			takebackTimer.Interval = 3000;
			takebackTimer.Tick += TakebackTimer_Tick;
			statusBrowser.AllowWebBrowserDrop = false;
			statusBrowser.CausesValidation = false;
			statusBrowser.IsWebBrowserContextMenuEnabled = false;
			statusBrowser.Location = new Point(691, 131);
			statusBrowser.MinimumSize = new Size(20, 20);
			statusBrowser.Name = "gengxindengweb";
			statusBrowser.ScriptErrorsSuppressed = true;
			statusBrowser.Size = new Size(20, 20);
			statusBrowser.TabIndex = 43;
			statusBrowser.Url = new Uri("", UriKind.Relative);
			statusBrowser.WebBrowserShortcutsEnabled = false;
			refreshTimer.Enabled = true;
			refreshTimer.Interval = 6000;
			refreshTimer.Tick += RefreshTimer_Tick;
			integrityTimer.Enabled = true;
			integrityTimer.Interval = 600;
			integrityTimer.Tick += IntegrityTimer_Tick;
			button1.Location = new Point(130, 147);
			button1.Name = "button1";
			button1.Size = new Size(102, 23);
			button1.TabIndex = 44;
			button1.Text = "启动网站环境";
			button1.UseVisualStyleBackColor = true;
			button1.Click += Button1_Click;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(606, 182);
			Controls.Add(button1);
			Controls.Add(statusBrowser);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "Form1";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "CalriNo";
			Load += Form1_Load;
			contextMenuStrip1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
