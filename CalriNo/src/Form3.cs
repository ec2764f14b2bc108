/*
 * Defines a fixed-size dialog, centered and kept above other windows, whose only content is one
 * label with a set message.
 */
namespace CalriNo
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Notice shown by the takeback timer when the publisher has revoked use.
    /// </summary>
    public class Form3 : Form
    {
        private IContainer components = null;

        private Label messageLabel;

        public Form3()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the label and form properties are set, then resumed and
        /// applied once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.messageLabel = new Label();
            base.SuspendLayout();
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(24, 30);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Text = "发布此网站的人已经禁止您继续再使用！";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(300, 80);
            base.Controls.Add(this.messageLabel);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Form3";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "权限回收";
            this.TopMost = true;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
