/*
 * Builds a fixed-size dialog with three labels for the program's name, version and web address,
 * and an OK button that Enter also presses and that returns DialogResult.OK.
 */
namespace BackOff
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class AboutWin : Form
	{
		private Label labelName;

		private Label labelVersion;

		private Label labelWebsite;

		private Button btnOK;

		private System.ComponentModel.Container components;

		public AboutWin()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.labelVersion = new Label();
			this.labelWebsite = new Label();
			this.btnOK = new Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold);
			this.labelName.Location = new Point(12, 12);
			this.labelName.Name = "labelName";
			this.labelName.TabIndex = 0;
			this.labelName.Text = "BackOff";
			// 
			// labelVersion
			// 
			this.labelVersion.AutoSize = true;
			this.labelVersion.Location = new Point(14, 44);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.TabIndex = 1;
			this.labelVersion.Text = "Version 1.02";
			// 
			// labelWebsite
			// 
			this.labelWebsite.AutoSize = true;
			this.labelWebsite.Location = new Point(14, 66);
			this.labelWebsite.Name = "labelWebsite";
			this.labelWebsite.TabIndex = 2;
			this.labelWebsite.Text = "www.privaza.example";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(167, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// AboutWin
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(254, 127);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelWebsite);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "AboutWin";
			this.Text = "About BackOff";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			// Only explicit disposal touches the components container, and base.Dispose still runs
			// if that throws.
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
