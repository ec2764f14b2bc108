/*
 * A Windows Forms window that checks whether a TCP port has an active listener and lists port
 * bindings with the processes that own them. PortReader.GetPorts supplies PortInfo entries.
 * BuildPortTable copies them into a reused DataTable whose columns Formcha_Load creates, and the
 * grid binds to that table through each column's DataPropertyName. portList keeps the entries from
 * the last read, so grid and menu handlers can find a row's process by its PID text. Context menu
 * actions end a process, run taskkill by image name or open the file's folder, and most of them
 * then rebuild the list through showListButton_Click.
 */
namespace CalriNo
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Diagnostics;
	using System.Drawing;
	using System.Linq;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using PortTools;

	public class Formcha : Form
	{
		/// <summary>
		/// Entries from the last BuildPortTable call, searched with the PID text read from a grid
		/// row's c_pid cell.
		/// </summary>
		private List<PortInfo> portList;

		/// <summary>
		/// Columns are added once in Formcha_Load; each rebuild clears only the rows.
		/// </summary>
		private DataTable portTable;

		private PortReader portReader;

		private IContainer components;

		private DataGridView dataGridView1;

		private Button checkPortButton;

		private ContextMenuStrip contextMenuStrip1;

		private ToolTip toolTip1;

		private ToolStripMenuItem killProcessMenuItem;

		private Label infoLabel;

		private TextBox portTextBox;

		private Label portLabel;

		private Button showListButton;

		private Button hideListButton;

		private ToolStripMenuItem contactMenuItem;

		private ToolStripMenuItem refreshMenuItem;

		private ToolStripMenuItem forceKillMenuItem;

		private ToolStripMenuItem openLocationMenuItem;

		private DataGridViewTextBoxColumn colProcessName;

		private DataGridViewTextBoxColumn colPid;

		private DataGridViewTextBoxColumn colProto;

		private DataGridViewTextBoxColumn colPort;

		private DataGridViewTextBoxColumn colFileName;

		private DataGridViewTextBoxColumn colLocal;

		private DataGridViewTextBoxColumn colForeign;

		private DataGridViewTextBoxColumn colState;

		public Formcha()
		{
			portList = new List<PortInfo>();
			portTable = new DataTable();
			portReader = new PortReader();
			InitializeComponent();
		}

		private void Formcha_Load(object sender, EventArgs e)
		{
			// The designer already defines the bound columns, so auto generation is turned off to
			// avoid a second set of columns.
			dataGridView1.AutoGenerateColumns = false;
			dataGridView1.AllowUserToAddRows = false;
			// One text column per public PortInfo property; the row keys written in BuildPortTable
			// must match these names or those assignments throw. The two columns added below hold
			// data read from the bound process.
			foreach (PropertyInfo property in typeof(PortInfo).GetProperties())
			{
				portTable.Columns.Add(property.Name);
			}
			portTable.Columns.Add("ProcessName");
			portTable.Columns.Add("FileName");
		}

		private DataTable BuildPortTable()
		{
			portTable.Rows.Clear();
			portList = portReader.GetPorts();
			DataRow row;
			foreach (PortInfo portInfo in portList)
			{
				row = portTable.NewRow();
				row["Foreign_Address"] = portInfo.Foreign_Address;
				row["Local_Address"] = portInfo.Local_Address;
				row["PID"] = portInfo.PID;
				row["Port"] = portInfo.Port;
				row["Proto"] = portInfo.Proto;
				row["State"] = portInfo.State;
				row["ProcessName"] = portInfo.BindProcess.ProcessName;
				// MainModule can throw for processes that cannot be inspected, so the cell is left
				// empty, and later handlers treat empty as no known file.
				try
				{
					row["FileName"] = portInfo.BindProcess.MainModule.FileName;
				}
				catch
				{
					row["FileName"] = "";
				}
				portTable.Rows.Add(row);
			}
			return portTable;
		}

		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Header clicks have index -1 and are ignored; otherwise the cell under the pointer is
			// selected before the context menu opens.
			if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
			{
				dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = true;
			}
		}

		private void killProcessMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				if (dataGridView1.CurrentRow != null && MessageBox.Show("确定要关闭此进程？", "警告", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
				{
					var curpid = dataGridView1.CurrentRow.Cells["c_pid"].Value.ToString();
					var item = portList.Find(cp => cp.PID.Equals(curpid));
					item.BindProcess.Kill();
					// After a short pause the list is rebuilt through the show-list handler, which
					// also applies the expanded window size.
					Thread.Sleep(10);
					showListButton_Click(null, null);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void dataGridView1_CellToolTipTextNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			try
			{
				// Header cells (RowIndex -1), processes that have exited or access errors all
				// throw and are swallowed, leaving no tooltip. The memory figure uses integer
				// division, so 1,500,000 bytes shows as 1464 KB.
				var curpid = dataGridView1.Rows[e.RowIndex].Cells["c_pid"].Value.ToString();
				var item = portList.Find(cp => cp.PID.Equals(curpid));
				e.ToolTipText = ((!string.IsNullOrEmpty(dataGridView1.Rows[e.RowIndex].Cells["C_FileName"].Value.ToString())) ? ("关联文件:" + dataGridView1.Rows[e.RowIndex].Cells["C_FileName"].Value.ToString() + "\r\n") : "") + "启动时间:" + item.BindProcess.StartTime.ToLongTimeString() + "\r\n" + "占用时间:" + item.BindProcess.UserProcessorTime.TotalSeconds + "秒\r\n" + "专用内存大小:" + item.BindProcess.PrivateMemorySize64 / 1024 + "KB";
			}
			catch
			{
			}
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			try
			{
				// Same lookup as the tooltip, written to infoLabel; with no current row or an
				// exited process the exception is swallowed and the label stays as it was.
				var curpid = dataGridView1.CurrentRow.Cells["c_pid"].Value.ToString();
				var item = portList.Find(cp => cp.PID.Equals(curpid));
				infoLabel.Text = ((!string.IsNullOrEmpty(dataGridView1.CurrentRow.Cells["C_FileName"].Value.ToString())) ? ("文件位置:" + dataGridView1.CurrentRow.Cells["C_FileName"].Value.ToString() + "\r\n") : "") + "启动时间:" + item.BindProcess.StartTime.ToLongTimeString() + "\r\n" + "占用时间:" + item.BindProcess.UserProcessorTime.TotalSeconds + "秒\r\n";
			}
			catch
			{
			}
		}

		private void checkPortButton_Click(object sender, EventArgs e)
		{
			// Empty text or the untouched placeholder prompt counts as no input.
			if (portTextBox.Text.Length == 0 || portTextBox.Text == "请输入需要查询的端口号")
			{
				MessageBox.Show("端口号不能为空！请输入数字！", "Lccee提示");
				return;
			}
			int result;
			// TryParse runs first so that float.Parse and int.Parse below cannot throw on text
			// that is not a whole number.
			if (!int.TryParse(portTextBox.Text, out result))
			{
				MessageBox.Show("输入的内容必须为数字！", "Lccee提示");
				portTextBox.Text = "";
				return;
			}
			// Range check on the parsed value: 70000 and -1 pass TryParse but are rejected here.
			float port = float.Parse(portTextBox.Text);
			if (port < 0f || port > 65535f)
			{
				MessageBox.Show("设置的数值超过范围，端口号的范围是0到65535，请重新输入！", "Lccee提示");
				portTextBox.Text = "";
				return;
			}
			string _Port = portTextBox.Text;
			IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
			IPEndPoint[] activeTcpListeners = ipGlobalProperties.GetActiveTcpListeners();
			// Only active TCP listeners are counted, so UDP bindings and connections that are not
			// listening do not mark a port as used. The comparison is numeric, so "080" matches
			// port 80.
			int usedCount = activeTcpListeners.Count((IPEndPoint ep) => ep.Port == int.Parse(_Port));
			if (usedCount > 0)
			{
				MessageBox.Show("很遗憾，您当前查询的\"" + _Port + "\"端口已被占用！\n您可以点击\"端口占用详情列表\"查看占用详情！", "Lccee提示");
				portTextBox.Text = "";
			}
			else
			{
				MessageBox.Show("恭喜！ 端口：" + portTextBox.Text + "　没有被占用！", "Lccee提醒");
			}
		}

		private void showListButton_Click(object sender, EventArgs e)
		{
			try
			{
				dataGridView1.DataSource = BuildPortTable();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			Width = 765;
			Height = 558;
			int width = Screen.PrimaryScreen.Bounds.Width;
			int height = SystemInformation.WorkingArea.Height;
			// Centers the window: with a 1920-pixel screen and width 765, x = 1155 - 577 = 578.
			// Width uses the full screen bounds, height uses the working area.
			int x = width - Width - (width - Width) / 2;
			int y = height - Height - (height - Height) / 2;
			base.Location = new Point(x, y);
			// y = 100 puts the grid inside the 558-pixel form.
			dataGridView1.Location = new Point(8, 100);
		}

		private void hideListButton_Click(object sender, EventArgs e)
		{
			Width = 653;
			Height = 180;
			int width = Screen.PrimaryScreen.Bounds.Width;
			int height = SystemInformation.WorkingArea.Height;
			int x = width - Width - (width - Width) / 2;
			int y = height - Height - (height - Height) / 2;
			base.Location = new Point(x, y);
			// y = 518 is below the 180-pixel form, which hides the grid without removing it.
			dataGridView1.Location = new Point(8, 518);
		}

		private void portTextBox_Click(object sender, EventArgs e)
		{
			// Clears the placeholder on the first click and switches to normal text colour.
			if (portTextBox.Text == "请输入需要查询的端口号")
			{
				portTextBox.Text = "";
				portTextBox.ForeColor = Color.Black;
			}
		}

		private void contactMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.vendor-site.example");
			Process.Start("http://user.profile.example/");
		}

		private void refreshMenuItem_Click(object sender, EventArgs e)
		{
			showListButton_Click(null, null);
		}

		private void forceKillMenuItem_Click(object sender, EventArgs e)
		{
			// Null when no row is current, empty when the file path could not be read; both cases
			// return without doing anything.
			string fileName = dataGridView1.CurrentRow?.Cells["C_FileName"].Value.ToString();
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			// For "C:\App\srv.exe" this gives baseName "srv" and extension "exe".
			string baseName = fileName.Substring(fileName.LastIndexOf("\\") + 1, fileName.LastIndexOf(".") - fileName.LastIndexOf("\\") - 1);
			string extension = fileName.Substring(fileName.LastIndexOf(".") + 1, fileName.Length - fileName.LastIndexOf(".") - 1);
			// /im matches by image name, so every process with that name is ended, not only the
			// selected PID; /f forces it and /t also ends child processes.
			string arguments = "/f /t /im \"" + baseName + "." + extension + "\"";
			DialogResult dialogResult = MessageBox.Show("确认要强制终止？" + baseName + "." + extension, "Lccee提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (dialogResult == DialogResult.OK)
			{
				Process process = new Process();
				process.StartInfo.FileName = "taskkill.exe";
				process.StartInfo.Arguments = arguments;
				process.StartInfo.UseShellExecute = false;
				process.StartInfo.RedirectStandardOutput = true;
				process.StartInfo.CreateNoWindow = true;
				process.Start();
				// Output is read to the end before WaitForExit so that a full redirected pipe
				// cannot stall the child process.
				process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				process.Dispose();
				MessageBox.Show("已终止进程文件" + baseName + "." + extension, "Lccee提示");
				showListButton_Click(null, null);
			}
		}

		private void openLocationMenuItem_Click(object sender, EventArgs e)
		{
			string fileName = dataGridView1.CurrentRow?.Cells["C_FileName"].Value.ToString();
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}
			// Everything before the last backslash, e.g. "C:\App\srv.exe" gives "C:\App"; quoted
			// so paths with spaces reach explorer as one argument.
			string folder = fileName.Substring(0, fileName.LastIndexOf("\\"));
			string arguments = "\"" + folder + "\"";
			Process.Start("explorer.exe", arguments);
		}

		public static void stopNamedProcess(string name)
		{
			// Ends every process with the given name and waits for each; a failure is written to
			// the console and the event log, and the loop moves on to the next process.
			foreach (Process process in Process.GetProcessesByName(name))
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
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The column Name values c_pid and C_FileName are the keys the handlers use to read cells,
		/// and each DataPropertyName must match a portTable column. The starting 637x142 client
		/// area leaves the grid at y = 160 out of view until the list is shown.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Formcha));
			dataGridView1 = new DataGridView();
			colProcessName = new DataGridViewTextBoxColumn();
			colPid = new DataGridViewTextBoxColumn();
			colProto = new DataGridViewTextBoxColumn();
			colPort = new DataGridViewTextBoxColumn();
			colFileName = new DataGridViewTextBoxColumn();
			colLocal = new DataGridViewTextBoxColumn();
			colForeign = new DataGridViewTextBoxColumn();
			colState = new DataGridViewTextBoxColumn();
			contextMenuStrip1 = new ContextMenuStrip(components);
			killProcessMenuItem = new ToolStripMenuItem();
			refreshMenuItem = new ToolStripMenuItem();
			forceKillMenuItem = new ToolStripMenuItem();
			openLocationMenuItem = new ToolStripMenuItem();
			contactMenuItem = new ToolStripMenuItem();
			checkPortButton = new Button();
			toolTip1 = new ToolTip(components);
			infoLabel = new Label();
			portTextBox = new TextBox();
			portLabel = new Label();
			showListButton = new Button();
			hideListButton = new Button();
			((ISupportInitialize)dataGridView1).BeginInit();
			contextMenuStrip1.SuspendLayout();
			SuspendLayout();
			dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView1.Columns.AddRange(colProcessName, colPid, colProto, colPort, colFileName, colLocal, colForeign, colState);
			dataGridView1.ContextMenuStrip = contextMenuStrip1;
			dataGridView1.Location = new Point(10, 160);
			dataGridView1.MultiSelect = false;
			dataGridView1.Name = "dataGridView1";
			dataGridView1.RowHeadersVisible = false;
			dataGridView1.RowTemplate.Height = 23;
			dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridView1.Size = new Size(730, 321);
			dataGridView1.TabIndex = 0;
			dataGridView1.CellMouseDown += dataGridView1_CellMouseDown;
			dataGridView1.CellToolTipTextNeeded += dataGridView1_CellToolTipTextNeeded;
			dataGridView1.SelectionChanged += dataGridView1_SelectionChanged;
			colProcessName.DataPropertyName = "ProcessName";
			colProcessName.HeaderText = "映像名称";
			colProcessName.Name = "C_ProcessName";
			colProcessName.ReadOnly = true;
			colPid.DataPropertyName = "PID";
			colPid.HeaderText = "PID";
			colPid.Name = "c_pid";
			colPid.ReadOnly = true;
			colProto.DataPropertyName = "Proto";
			colProto.HeaderText = "协议";
			colProto.Name = "c_Proto";
			colProto.ReadOnly = true;
			colPort.DataPropertyName = "Port";
			colPort.HeaderText = "端口";
			colPort.Name = "C_Port";
			colPort.ReadOnly = true;
			colFileName.DataPropertyName = "FileName";
			colFileName.HeaderText = "进程文件";
			colFileName.Name = "C_FileName";
			colFileName.ReadOnly = true;
			colFileName.Visible = false;
			colLocal.DataPropertyName = "Local_Address";
			colLocal.HeaderText = "本地绑定地址";
			colLocal.Name = "C_Local";
			colLocal.ReadOnly = true;
			colLocal.Width = 110;
			colForeign.DataPropertyName = "Foreign_Address";
			colForeign.HeaderText = "远程地址";
			colForeign.Name = "C_Foreign";
			colForeign.ReadOnly = true;
			colState.DataPropertyName = "State";
			colState.HeaderText = "当前状态";
			colState.Name = "C_State";
			colState.ReadOnly = true;
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] { killProcessMenuItem, refreshMenuItem, forceKillMenuItem, openLocationMenuItem, contactMenuItem });
			contextMenuStrip1.Name = "contextMenuStrip1";
			contextMenuStrip1.Size = new Size(157, 114);
			killProcessMenuItem.Name = "终止此进程KToolStripMenuItem";
			killProcessMenuItem.Size = new Size(156, 22);
			killProcessMenuItem.Text = "终止此进程";
			killProcessMenuItem.Click += killProcessMenuItem_Click;
			refreshMenuItem.Name = "刷新列表ToolStripMenuItem";
			refreshMenuItem.Size = new Size(156, 22);
			refreshMenuItem.Text = "刷新进程列表";
			refreshMenuItem.Click += refreshMenuItem_Click;
			forceKillMenuItem.Name = "终止此进程KToolStripMenuItem1";
			forceKillMenuItem.Size = new Size(156, 22);
			forceKillMenuItem.Text = "强制终止进程";
			forceKillMenuItem.Click += forceKillMenuItem_Click;
			openLocationMenuItem.Name = "强制终止进程ToolStripMenuItem";
			openLocationMenuItem.Size = new Size(156, 22);
			openLocationMenuItem.Text = "打开文件位置";
			openLocationMenuItem.Click += openLocationMenuItem_Click;
			contactMenuItem.Name = "privoliaToolStripMenuItem";
			contactMenuItem.Size = new Size(156, 22);
			contactMenuItem.Text = "联系作者Lccee";
			contactMenuItem.Click += contactMenuItem_Click;
			checkPortButton.Location = new Point(241, 51);
			checkPortButton.Name = "duankoucx";
			checkPortButton.Size = new Size(75, 23);
			checkPortButton.TabIndex = 1;
			checkPortButton.Text = "查询占用";
			checkPortButton.UseVisualStyleBackColor = true;
			checkPortButton.Click += checkPortButton_Click;
			infoLabel.AutoSize = true;
			infoLabel.Location = new Point(6, 431);
			infoLabel.Name = "lblinfo";
			infoLabel.Size = new Size(335, 12);
			infoLabel.TabIndex = 2;
			infoLabel.Text = "软件作者：Privolia，如果对软件有什么意见和要求请联系作者。";
			portTextBox.ForeColor = Color.DarkGray;
			portTextBox.Location = new Point(65, 53);
			portTextBox.Name = "textBox1";
			portTextBox.Size = new Size(170, 21);
			portTextBox.TabIndex = 4;
			portTextBox.Text = "请输入需要查询的端口号";
			portTextBox.Click += portTextBox_Click;
			portLabel.AutoSize = true;
			portLabel.Location = new Point(14, 56);
			portLabel.Name = "label2";
			portLabel.Size = new Size(53, 12);
			portLabel.TabIndex = 5;
			portLabel.Text = "端口号：";
			showListButton.Location = new Point(328, 51);
			showListButton.Name = "button2";
			showListButton.Size = new Size(123, 23);
			showListButton.TabIndex = 7;
			showListButton.Text = "端口占用详细列表";
			showListButton.UseVisualStyleBackColor = true;
			showListButton.Click += showListButton_Click;
			hideListButton.Location = new Point(463, 51);
			hideListButton.Name = "button3";
			hideListButton.Size = new Size(138, 23);
			hideListButton.TabIndex = 8;
			hideListButton.Text = "关闭端口占用详细列表";
			hideListButton.UseVisualStyleBackColor = true;
			hideListButton.Click += hideListButton_Click;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(637, 142);
			Controls.Add(portTextBox);
			Controls.Add(hideListButton);
			Controls.Add(showListButton);
			Controls.Add(portLabel);
			Controls.Add(infoLabel);
			Controls.Add(checkPortButton);
			Controls.Add(dataGridView1);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Icon = (Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			Name = "Formcha";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "查看已占用端口-Privolia";
			Load += Formcha_Load;
			((ISupportInitialize)dataGridView1).EndInit();
			contextMenuStrip1.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
