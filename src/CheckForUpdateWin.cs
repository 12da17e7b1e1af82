/*
 * Shows the update server's answer in a fixed-size dialog: the message text goes into one label,
 * and a download link appears only for a positive id. Clicking the link passes the stored address
 * to Module1.openDefaultBrowser, and OK closes the dialog.
 */
namespace PrivaZa
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class CheckForUpdateWin : Form
	{
		protected string downloadURL;

		private Label labelMessage;

		private LinkLabel labelDownload;

		private Button btnOK;

		private System.ComponentModel.Container components;

		/// <summary>
		/// messageID is the boxed short id that the update server answered; above 0, a newer
		/// version can be downloaded from downloadURL.
		/// </summary>
		public CheckForUpdateWin(ValueType messageID, string message, string downloadURL)
		{
			this.InitializeComponent();
			this.downloadURL = downloadURL;
			this.labelMessage.Text = message;
			// Convert.ToInt32 accepts the boxed short or any other IConvertible number, and an id
			// of 0 or below leaves the link hidden.
			this.labelDownload.Visible = Convert.ToInt32(messageID) > 0;
		}

		private void InitializeComponent()
		{
			this.labelMessage = new Label();
			this.labelDownload = new LinkLabel();
			this.btnOK = new Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new Point(12, 12);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new Size(290, 46);
			this.labelMessage.TabIndex = 0;
			// 
			// labelDownload
			// 
			this.labelDownload.AutoSize = true;
			this.labelDownload.LinkColor = Color.RoyalBlue;
			this.labelDownload.Location = new Point(12, 64);
			this.labelDownload.Name = "labelDownload";
			this.labelDownload.TabIndex = 1;
			this.labelDownload.TabStop = true;
			this.labelDownload.Text = "Download the new version";
			this.labelDownload.LinkClicked += new LinkLabelLinkClickedEventHandler(this.labelDownload_LinkClicked);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(227, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// CheckForUpdateWin
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(314, 123);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.labelDownload);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "CheckForUpdateWin";
			this.Text = "Check for update";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void labelDownload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			BackOff.Module1.openDefaultBrowser(this.downloadURL, this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (this.components != null)
					{
						this.components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
