/*
 * Shows one window that reads the iTunes preferences XML under the roaming application data folder
 * and lets the user add or remove an AutomaticDeviceBackupsDisabled entry in it. The constructor
 * creates the app data and temp folders and reads two keys through isParamDisabledInItunes into
 * flags. It then draws the status with changeControls and runs a quiet update check.
 * btnTurnOnOff_Click edits the file as plain text through ReplaceInFile and updates the same
 * flags, which changeControls then shows, so the flags reflect the file only as of this window's
 * last read or edit.
 */
namespace BackOff
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Net.Sockets;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	using System.Xml;

	public class BackOffWin : Form
	{
		protected string tmpFolder;

		protected string prefFile;

		protected string appDataFolder;

		/// <summary>
		/// Set to false whenever the preferences file is missing or cannot be read.
		/// </summary>
		protected bool isiTunesInstalled;

		/// <summary>
		/// True once the AutomaticDeviceBackupsDisabled key has been found in the file or written
		/// to it, and flipped by each button click.
		/// </summary>
		protected bool isAutoBackupDisabled;

		/// <summary>
		/// True when the DeviceBackupsDisabled key was found; the button handler clears it after
		/// renaming that key.
		/// </summary>
		protected bool isDeviceBackupDisabled;

		private LinkLabel labelHowToManuallyBackup;

		private PictureBox pictureEnabled;

		private PictureBox pictureDisabled;

		private MenuStrip menuStrip1;

		private ToolStripMenuItem backOffToolStripMenuItem;

		private ToolStripMenuItem aboutBackOffToolStripMenuItem;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripMenuItem quitBackOffToolStripMenuItem;

		private Button btnTurnOnOff;

		private ToolStripMenuItem helpToolStripMenuItem;

		private ToolStripMenuItem checkForUpdateToolStripMenuItem;

		private Label label3;

		private ToolStripStatusLabel toolStripStatusLabel3;

		private Label labelStatus;

		private Label label1;

		private ToolStripStatusLabel toolStripStatusLabel2;

		private StatusStrip statusStrip;

		private ToolStripStatusLabel toolStripStatusLabel1;

		private Label label2;

		private System.ComponentModel.Container components;

		public BackOffWin()
		{
			// Set only after every setup step succeeds, so if any step throws, the finally block
			// disposes the half-built form before the exception leaves the constructor.
			bool flag = false;
			try
			{
				this.InitializeComponent();
				this.isiTunesInstalled = false;
				this.appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\BackOff";
				if (!Directory.Exists(this.appDataFolder))
				{
					Directory.CreateDirectory(this.appDataFolder);
				}
				this.tmpFolder = this.appDataFolder + "\\temp";
				if (!Directory.Exists(this.tmpFolder))
				{
					Directory.CreateDirectory(this.tmpFolder);
				}
				// Must be set before the two reads below, which both load this path.
				this.prefFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Apple Computer\\iTunes\\iTunesPrefs.xml";
				// Each read shows its own message box when the file is missing, so a missing file
				// gives two dialogs before the window appears.
				this.isAutoBackupDisabled = this.isParamDisabledInItunes("AutomaticDeviceBackupsDisabled");
				this.isDeviceBackupDisabled = this.isParamDisabledInItunes("DeviceBackupsDisabled");
				this.changeControls();
				// Passing false keeps the check quiet unless the server reports a message id above
				// zero.
				this.checkVersion(false);
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackOffWin));
			this.label3 = new Label();
			this.toolStripStatusLabel3 = new ToolStripStatusLabel();
			this.labelStatus = new Label();
			this.toolStripStatusLabel2 = new ToolStripStatusLabel();
			this.statusStrip = new StatusStrip();
			this.toolStripStatusLabel1 = new ToolStripStatusLabel();
			this.label2 = new Label();
			this.labelHowToManuallyBackup = new LinkLabel();
			this.pictureEnabled = new PictureBox();
			this.pictureDisabled = new PictureBox();
			this.menuStrip1 = new MenuStrip();
			this.backOffToolStripMenuItem = new ToolStripMenuItem();
			this.aboutBackOffToolStripMenuItem = new ToolStripMenuItem();
			this.checkForUpdateToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.quitBackOffToolStripMenuItem = new ToolStripMenuItem();
			this.helpToolStripMenuItem = new ToolStripMenuItem();
			this.btnTurnOnOff = new Button();
			this.statusStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureEnabled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureDisabled)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new Point(12, 95);
			this.label3.Name = "label3";
			this.label3.Size = new Size(111, 16);
			this.label3.TabIndex = 13;
			this.label3.Text = "Use with Care !";
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			this.toolStripStatusLabel3.Size = new Size(123, 17);
			this.toolStripStatusLabel3.Spring = true;
			this.toolStripStatusLabel3.Text = "for more...";
			this.toolStripStatusLabel3.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// labelStatus
			// 
			this.labelStatus.AutoSize = true;
			this.labelStatus.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelStatus.ForeColor = Color.Black;
			this.labelStatus.Location = new Point(239, 56);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new Size(102, 16);
			this.labelStatus.TabIndex = 9;
			this.labelStatus.Text = "Backup is ON";
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.IsLink = true;
			this.toolStripStatusLabel2.LinkColor = Color.RoyalBlue;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new Size(89, 17);
			this.toolStripStatusLabel2.Text = "www.privaza.example";
			this.toolStripStatusLabel2.Click += new EventHandler(this.toolStripStatusLabel2_Click);
			// 
			// statusStrip
			// 
			this.statusStrip.BackgroundImageLayout = ImageLayout.None;
			this.statusStrip.Items.AddRange(new ToolStripItem[] {
				this.toolStripStatusLabel1,
				this.toolStripStatusLabel2,
				this.toolStripStatusLabel3});
			this.statusStrip.Location = new Point(0, 150);
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.Size = new Size(381, 22);
			this.statusStrip.SizingGrip = false;
			this.statusStrip.TabIndex = 11;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new Size(123, 17);
			this.toolStripStatusLabel1.Spring = true;
			this.toolStripStatusLabel1.Text = "Visit";
			this.toolStripStatusLabel1.TextAlign = ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label2.ForeColor = Color.Black;
			this.label2.Location = new Point(12, 33);
			this.label2.Name = "label2";
			this.label2.Size = new Size(201, 62);
			this.label2.TabIndex = 10;
			this.label2.Text = "Turning OFF automatic backup of your iPhone or iPod Touch in iTunes speeds up syncing, while important data is not backed up.\n";
			// 
			// labelHowToManuallyBackup
			// 
			this.labelHowToManuallyBackup.AutoSize = true;
			this.labelHowToManuallyBackup.LinkColor = Color.RoyalBlue;
			this.labelHowToManuallyBackup.Location = new Point(12, 121);
			this.labelHowToManuallyBackup.Name = "labelHowToManuallyBackup";
			this.labelHowToManuallyBackup.Size = new Size(191, 13);
			this.labelHowToManuallyBackup.TabIndex = 16;
			this.labelHowToManuallyBackup.TabStop = true;
			this.labelHowToManuallyBackup.Text = "How to manually backup your device ?";
			this.labelHowToManuallyBackup.LinkClicked += new LinkLabelLinkClickedEventHandler(this.labelHowToManuallyBackup_LinkClicked);
			// 
			// pictureEnabled
			// 
			this.pictureEnabled.Image = ((Image)(resources.GetObject("pictureEnabled.Image")));
			this.pictureEnabled.Location = new Point(352, 56);
			this.pictureEnabled.Name = "pictureEnabled";
			this.pictureEnabled.Size = new Size(23, 23);
			this.pictureEnabled.TabIndex = 17;
			this.pictureEnabled.TabStop = false;
			// 
			// pictureDisabled
			// 
			this.pictureDisabled.Image = ((Image)(resources.GetObject("pictureDisabled.Image")));
			this.pictureDisabled.Location = new Point(352, 56);
			this.pictureDisabled.Name = "pictureDisabled";
			this.pictureDisabled.Size = new Size(23, 23);
			this.pictureDisabled.TabIndex = 18;
			this.pictureDisabled.TabStop = false;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new ToolStripItem[] {
				this.backOffToolStripMenuItem,
				this.helpToolStripMenuItem});
			this.menuStrip1.Location = new Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new Size(381, 24);
			this.menuStrip1.TabIndex = 19;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// backOffToolStripMenuItem
			// 
			this.backOffToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.aboutBackOffToolStripMenuItem,
				this.checkForUpdateToolStripMenuItem,
				this.toolStripSeparator1,
				this.quitBackOffToolStripMenuItem});
			this.backOffToolStripMenuItem.Name = "backOffToolStripMenuItem";
			this.backOffToolStripMenuItem.Size = new Size(57, 20);
			this.backOffToolStripMenuItem.Text = "BackOff";
			// 
			// aboutBackOffToolStripMenuItem
			// 
			this.aboutBackOffToolStripMenuItem.Name = "aboutBackOffToolStripMenuItem";
			this.aboutBackOffToolStripMenuItem.Size = new Size(157, 22);
			this.aboutBackOffToolStripMenuItem.Text = "About BackOff";
			this.aboutBackOffToolStripMenuItem.Click += new EventHandler(this.aboutBackOffToolStripMenuItem_Click);
			// 
			// checkForUpdateToolStripMenuItem
			// 
			this.checkForUpdateToolStripMenuItem.Name = "checkForUpdateToolStripMenuItem";
			this.checkForUpdateToolStripMenuItem.Size = new Size(157, 22);
			this.checkForUpdateToolStripMenuItem.Text = "Check for update";
			this.checkForUpdateToolStripMenuItem.Click += new EventHandler(this.checkForUpdateToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new Size(154, 6);
			// 
			// quitBackOffToolStripMenuItem
			// 
			this.quitBackOffToolStripMenuItem.Name = "quitBackOffToolStripMenuItem";
			this.quitBackOffToolStripMenuItem.Size = new Size(157, 22);
			this.quitBackOffToolStripMenuItem.Text = "Quit BackOff";
			this.quitBackOffToolStripMenuItem.Click += new EventHandler(this.quitBackOffToolStripMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new Size(40, 20);
			this.helpToolStripMenuItem.Text = "Help";
			this.helpToolStripMenuItem.Click += new EventHandler(this.helpToolStripMenuItem_Click);
			// 
			// btnTurnOnOff
			// 
			this.btnTurnOnOff.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold);
			this.btnTurnOnOff.Location = new Point(242, 85);
			this.btnTurnOnOff.Name = "btnTurnOnOff";
			this.btnTurnOnOff.Size = new Size(127, 33);
			this.btnTurnOnOff.TabIndex = 20;
			this.btnTurnOnOff.Text = "Turn OFF";
			this.btnTurnOnOff.UseVisualStyleBackColor = true;
			this.btnTurnOnOff.Click += new EventHandler(this.btnTurnOnOff_Click);
			// 
			// BackOffWin
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(381, 172);
			this.Controls.Add(this.btnTurnOnOff);
			this.Controls.Add(this.pictureDisabled);
			this.Controls.Add(this.pictureEnabled);
			this.Controls.Add(this.labelHowToManuallyBackup);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.MaximizeBox = false;
			this.Name = "BackOffWin";
			this.Text = "BackOff";
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureEnabled)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureDisabled)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void toolStripStatusLabel2_Click(object sender, EventArgs e)
		{
			Module1.openDefaultBrowser("http://www.privaza.example", this);
		}

		private void labelHowToManuallyBackup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Module1.openDefaultBrowser("http://www.privaza.example/support/backoff/how-to-manually-backup-iphone-ipod-touch-using-itunes.php", this);
		}

		private void helpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Module1.openDefaultBrowser("http://www.privaza.example/support/backoff", this);
		}

		private void btnTurnOnOff_Click(object sender, EventArgs e)
		{
			// Editing is refused while any process named iTunes exists.
			if (this.isITunesStarted())
			{
				MessageBox.Show(this, "Please close iTunes before enabling or disabling the autobackup feature.", "Please Close iTunes", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			try
			{
				if (!File.Exists(this.prefFile))
				{
					MessageBox.Show(this, "An error occured while BackOff was reading iTunes preferences. It seems iTunes has never been open. Please open iTunes at least ones.", "iTunes Preferences", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					// A DeviceBackupsDisabled entry is first renamed to
					// AutomaticDeviceBackupsDisabled, so the flags become auto true and device
					// false. The else branch below then removes that entry, so one click in this
					// state leaves neither key and shows backup ON.
					if (this.isDeviceBackupDisabled)
					{
						this.ReplaceInFile(this.prefFile, "\n\t\t<key>DeviceBackupsDisabled</key>\n\t\t<data>\n\t\tdHJ1ZQ==\n\t\t</data>", "\n\t\t<key>AutomaticDeviceBackupsDisabled</key>\n\t\t<data>\n\t\tdHJ1ZQ==\n\t\t</data>");
						this.isAutoBackupDisabled = true;
						this.isDeviceBackupDisabled = false;
					}
					if (!this.isAutoBackupDisabled)
					{
						// Only the disabling path writes this copy, with ".backoff" appended to
						// the name, and it overwrites any earlier copy.
						File.Copy(this.prefFile, this.prefFile + ".backoff", true);
						// Inserts the entry right after the opening dict of User Preferences; the
						// match needs that exact newline-and-tab layout.
						this.ReplaceInFile(this.prefFile, "<key>User Preferences</key>\n\t<dict>", "<key>User Preferences</key>\n\t<dict>\n\t\t<key>AutomaticDeviceBackupsDisabled</key>\n\t\t<data>\n\t\tdHJ1ZQ==\n\t\t</data>");
						this.isAutoBackupDisabled = true;
					}
					else
					{
						// The removal pattern includes the leading newline and tabs the insert
						// above writes, so the file returns to its earlier layout.
						this.ReplaceInFile(this.prefFile, "\n\t\t<key>AutomaticDeviceBackupsDisabled</key>\n\t\t<data>\n\t\tdHJ1ZQ==\n\t\t</data>", "");
						this.isAutoBackupDisabled = false;
					}
					this.changeControls();
				}
			}
			catch (Exception)
			{
				MessageBox.Show(this, "An error occured while BackOff was reading iTunes preferences. It seems iTunes has never been open. Please open iTunes at least ones.", "iTunes Preferences", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Reads the whole file, replaces every match of searchText, which is treated as a regular
		/// expression pattern, and rewrites the file in place.
		/// </summary>
		private void ReplaceInFile(string filePath, string searchText, string replaceText)
		{
			TextReader textReader = new StreamReader(filePath);
			string text = textReader.ReadToEnd();
			textReader.Close();
			text = Regex.Replace(text, searchText, replaceText);
			StreamWriter streamWriter = new StreamWriter(filePath);
			streamWriter.Write(text);
			streamWriter.Close();
		}

		/// <summary>
		/// Either flag shows the OFF state; both pictures sit at the same spot, so only one is
		/// visible at a time.
		/// </summary>
		private void changeControls()
		{
			if (this.isAutoBackupDisabled || this.isDeviceBackupDisabled)
			{
				this.pictureDisabled.Visible = true;
				this.pictureEnabled.Visible = false;
				this.labelStatus.Text = "Backup is OFF";
				this.btnTurnOnOff.Text = "Turn ON";
				return;
			}
			this.pictureDisabled.Visible = false;
			this.pictureEnabled.Visible = true;
			this.labelStatus.Text = "Backup is ON";
			this.btnTurnOnOff.Text = "Turn OFF";
		}

		/// <summary>
		/// Returns true only when the file loads and a key element with exactly this text sits
		/// under a dict nested in a dict; the key's value is never read. A missing file or any load
		/// or parse error shows a message and returns false.
		/// </summary>
		private bool isParamDisabledInItunes(string param)
		{
			bool flag;
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, Load does not fetch external resources such as a referenced
				// DTD.
				xmlDocument.XmlResolver = null;
				if (!File.Exists(this.prefFile))
				{
					this.isiTunesInstalled = false;
					MessageBox.Show(this, "An error occured while BackOff was reading iTunes preferences. It seems iTunes has never been open. Please open iTunes at least ones.", "iTunes Preferences", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					flag = false;
				}
				else
				{
					bool loaded = false;
					int tries = 0;
					// Loading is retried, 100 ms apart, while it throws IOException, for example
					// while the file is locked. The tenth IOException, like any other exception,
					// goes to the outer catch.
					while (!loaded)
					{
						try
						{
							xmlDocument.Load(this.prefFile);
							loaded = true;
						}
						catch (IOException)
						{
							tries++;
							if (tries == 10)
							{
								throw;
							}
							System.Threading.Thread.Sleep(100);
						}
					}
					// For example, with "DeviceBackupsDisabled" the query finds a key with that
					// text inside any nested dict, at any depth.
					XmlNode keyNode = xmlDocument.SelectSingleNode(string.Concat("//dict/dict/key[text()='", param, "']"));
					if (keyNode == null)
					{
						flag = false;
					}
					else
					{
						flag = true;
					}
				}
			}
			catch (Exception)
			{
				this.isiTunesInstalled = false;
				MessageBox.Show(this, "An error occured while BackOff was reading iTunes preferences. It seems iTunes has never been open. Please open iTunes at least ones.", "iTunes Preferences", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				flag = false;
			}
			return flag;
		}

		private bool isITunesStarted()
		{
			bool isStarted;
			// Any number of matches above zero counts as running.
			Process[] processesByName = Process.GetProcessesByName("iTunes");
			if (processesByName.Length > 0)
			{
				isStarted = true;
			}
			else
			{
				isStarted = false;
			}
			return isStarted;
		}

		private void aboutBackOffToolStripMenuItem_Click(object sender, EventArgs e)
		{
			AboutWin aboutWin = new AboutWin();
			aboutWin.ShowDialog(this);
			aboutWin.Dispose();
		}

		private void quitBackOffToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Application.Exit();
		}

		private void checkForUpdateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.checkVersion(true);
		}

		/// <summary>
		/// Probes the server first, then reads the reply's message id and download page. At startup
		/// an id of 0 shows nothing, but from the menu the window opens anyway. Any failure, such
		/// as no connection, a missing node or a non-numeric id, is swallowed unless displayMessage
		/// is true.
		/// </summary>
		private void checkVersion(bool displayMessage)
		{
			try
			{
				if (this.internetConnexionExists())
				{
					XmlDocument xmlDocument = new XmlDocument();
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					readerSettings.DtdProcessing = DtdProcessing.Ignore;
					using (XmlReader xmlReader = XmlReader.Create(string.Concat("http://www.privaza.example/support/version_checker.php?product=", "4", "&version=", "1.02", "&sys=win"), readerSettings))
					{
						xmlDocument.Load(xmlReader);
					}
					XmlNode messageNode = xmlDocument.SelectSingleNode("//message");
					XmlNode downloadPageNode = xmlDocument.SelectSingleNode("//available_version/download_page");
					int id = Convert.ToInt32(messageNode.Attributes["id"].Value);
					if (id > 0 || displayMessage)
					{
						this.openCheckForUpdateWin(Convert.ToInt16(id), messageNode.InnerText, downloadPageNode.InnerText);
					}
				}
				else
				{
					// Sends the unreachable case into the same catch as other failures.
					throw new Exception("Connexion to www.privaza.example unavailable !");
				}
			}
			catch (Exception)
			{
				if (displayMessage)
				{
					MessageBox.Show(this, "BackOff couldn't connect to the server to check for updates.", "Check for update", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private bool internetConnexionExists()
		{
			bool flag;
			try
			{
				// Opening and closing a connection on port 80 serves as the reachability test, and
				// any exception gives false.
				TcpClient tcpClient = new TcpClient("www.privaza.example", 80);
				tcpClient.Close();
				flag = true;
			}
			catch (Exception)
			{
				flag = false;
			}
			return flag;
		}

		private void openCheckForUpdateWin(ValueType messageID, string message, string downloadURL)
		{
			// messageID arrives boxed as the Int16 from checkVersion and is passed on as is; the
			// dialog is modal and disposed after it closes.
			PrivaZa.CheckForUpdateWin checkForUpdateWin = new PrivaZa.CheckForUpdateWin(messageID, message, downloadURL);
			checkForUpdateWin.ShowDialog(this);
			checkForUpdateWin.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally block makes sure the base form is disposed even if disposing the
				// components throws.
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
