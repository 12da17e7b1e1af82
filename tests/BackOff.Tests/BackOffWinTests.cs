/*
 * xUnit tests that build the real BackOffWin and read its private controls by reflection. They
 * check how it shows and switches the backup state in a preferences file, how it reacts when that
 * file is missing or locked or a process with a particular name runs, and how its menu items,
 * links and update check behave. Each test instance writes a fresh preferences file under its own
 * temporary folder named by XDG_CONFIG_HOME, and Dispose deletes that folder. Modal dialogs are
 * answered by withDialogs, browser launches go through the registry command set by withBrowser,
 * and update answers come from the server process started by withServer.
 */
namespace BackOff.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Threading;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Xunit;

	/// <summary>
	/// Drives the real BackOffWin with the stand-in prefs file in a config folder of its own, under
	/// MONO_IOMAP=all.
	/// </summary>
	public class BackOffWinTests : IDisposable
	{
		/// <summary>
		/// Format string for one key with a fixed data value, laid out with the file's own newlines
		/// and tabs, so inserting it right after DictOpening gives exactly the text the window is
		/// expected to write.
		/// </summary>
		private const string Entry = "\n\t\t<key>{0}</key>\n\t\t<data>\n\t\tdHJ1ZQ==\n\t\t</data>";

		/// <summary>
		/// Opening of the user preferences dictionary; tests insert entries right after it, which
		/// is where the turn-off test expects the key to appear.
		/// </summary>
		private const string DictOpening = "<key>User Preferences</key>\n\t<dict>";

		/// <summary>
		/// Repository root, five folders up from the test binaries, from which the preferences file
		/// and browser script paths are built.
		/// </summary>
		private static readonly string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));

		/// <summary>
		/// Command in the form openDefaultBrowser parses: a quoted program path, then a quoted %1
		/// that it replaces with the address.
		/// </summary>
		private static readonly string browser = "\"" + repo + "/stubs/browser\" \"%1\"";

		/// <summary>
		/// A new Guid per instance keeps the folders of separate tests apart, since xUnit builds
		/// one instance per test.
		/// </summary>
		private readonly string config = Path.Combine(Path.GetTempPath(), "backoff-tests-" + Guid.NewGuid());

		private readonly string prefFile;

		/// <summary>
		/// Read once per instance; tests compare the file on disk against this text to tell whether
		/// the window changed it.
		/// </summary>
		private readonly string stubPrefs = File.ReadAllText(Path.Combine(repo, "stubs/iTunesPrefs.xml"));

		public BackOffWinTests()
		{
			// Environment variables are process-wide, so each test points them at its own folder
			// before building the window; browsed reads the log variable to find the log.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.config);
			Environment.SetEnvironmentVariable("BACKOFF_BROWSER_LOG", Path.Combine(this.config, "browser.log"));
			this.prefFile = Path.Combine(this.config, "Apple Computer/iTunes/iTunesPrefs.xml");
			// CreateDirectory also creates the config folder itself, which Dispose later removes
			// whole.
			Directory.CreateDirectory(Path.GetDirectoryName(this.prefFile));
			File.WriteAllText(this.prefFile, this.stubPrefs);
		}

		public void Dispose()
		{
			// Recursive, so everything the window or the helpers wrote under the folder goes too.
			Directory.Delete(this.config, true);
		}

		/// <summary>
		/// Each row pairs a key written into the dictionary (null for none) with the label and
		/// button text expected at startup; both disabling keys count as off.
		/// </summary>
		[Theory]
		[InlineData(null, "Backup is ON", "Turn OFF")]
		[InlineData("AutomaticDeviceBackupsDisabled", "Backup is OFF", "Turn ON")]
		[InlineData("DeviceBackupsDisabled", "Backup is OFF", "Turn ON")]
		public void StartShowsTheBackupState(string key, string status, string button)
		{
			File.WriteAllText(this.prefFile, key == null ? this.stubPrefs : this.stubPrefs.Replace(DictOpening, DictOpening + string.Format(Entry, key)));
			// Construction alone must be enough, because the state is checked without showing the
			// window.
			using (BackOffWin win = new BackOffWin())
			{
				Assert.Equal(status, field<Label>(win, "labelStatus").Text);
				Assert.Equal(button, field<Button>(win, "btnTurnOnOff").Text);
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void StartWithoutReadablePrefsSaysSoAndShowsOn(bool locked)
		{
			// When locked is true the file is kept but opened with FileShare.None so it can't be
			// read; when false it is deleted.
			if (!locked)
			{
				File.Delete(this.prefFile);
			}
			List<string> captions = new List<string>();
			BackOffWin win = null;
			// A using statement on null is legal and disposes nothing, so only the locked case
			// holds a handle, and only until the window is built.
			using (locked ? File.Open(this.prefFile, FileMode.Open, FileAccess.Read, FileShare.None) : null)
			{
				// The constructor's error dialog is answered here; otherwise it would block
				// construction.
				withDialogs(dialog => captions.Add(dialog.Text), () => win = new BackOffWin());
			}
			Assert.Contains("iTunes Preferences", captions);
			// After the failed read the window is expected to fall back to showing backup as on.
			Assert.Equal("Backup is ON", field<Label>(win, "labelStatus").Text);
			win.Dispose();
		}

		[Fact]
		public void TurnOffInsertsTheKeyAndTurnOnRemovesIt()
		{
			using (BackOffWin win = new BackOffWin())
			{
				win.Show();
				Button button = field<Button>(win, "btnTurnOnOff");
				// The first click must insert AutomaticDeviceBackupsDisabled right after
				// DictOpening and keep the previous text in a .backoff copy beside the file.
				button.PerformClick();
				Assert.Equal(this.stubPrefs.Replace(DictOpening, DictOpening + string.Format(Entry, "AutomaticDeviceBackupsDisabled")), File.ReadAllText(this.prefFile));
				Assert.Equal(this.stubPrefs, File.ReadAllText(this.prefFile + ".backoff"));
				Assert.Equal("Turn ON", button.Text);
				// The second click must bring the file back to the original text exactly.
				button.PerformClick();
				Assert.Equal(this.stubPrefs, File.ReadAllText(this.prefFile));
				Assert.Equal("Backup is ON", field<Label>(win, "labelStatus").Text);
			}
		}

		[Fact]
		public void TurnOnClearsDeviceBackupsDisabled()
		{
			// Here the key sits at the end of the dictionary before its closing tag, so turning on
			// must remove a key it didn't insert, from another position.
			File.WriteAllText(this.prefFile, this.stubPrefs.Replace("\n\t</dict>", string.Format(Entry, "DeviceBackupsDisabled") + "\n\t</dict>"));
			using (BackOffWin win = new BackOffWin())
			{
				win.Show();
				field<Button>(win, "btnTurnOnOff").PerformClick();
				Assert.Equal(this.stubPrefs, File.ReadAllText(this.prefFile));
				Assert.Equal("Backup is ON", field<Label>(win, "labelStatus").Text);
			}
		}

		[Fact]
		public void TurnOffWhileITunesRunsLeavesPrefsAlone()
		{
			// Copying the sleep program under this name gives a live process with that name; the
			// argument 30 keeps it running for 30 seconds.
			string iTunes = Path.Combine(this.config, "iTunes");
			File.Copy("/bin/sleep", iTunes);
			List<string> captions = new List<string>();
			using (BackOffWin win = new BackOffWin())
			using (Process process = Process.Start(iTunes, "30"))
			{
				win.Show();
				withDialogs(dialog => captions.Add(dialog.Text), field<Button>(win, "btnTurnOnOff").PerformClick);
				// Killed inside the using so it doesn't outlive the test.
				process.Kill();
			}
			// Exactly one warning dialog and an unchanged file mean the click stopped at the
			// warning.
			Assert.Equal(new[] { "Please Close iTunes" }, captions);
			Assert.Equal(this.stubPrefs, File.ReadAllText(this.prefFile));
		}

		[Fact]
		public void QuitEndsTheProgram()
		{
			// Not in a using, because the assert requires the window to be disposed once Run
			// returns.
			BackOffWin win = new BackOffWin();
			// Shown fires inside Run's message loop, so the quit item is clicked only once the
			// window is up.
			win.Shown += (sender, e) => field<ToolStripMenuItem>(win, "quitBackOffToolStripMenuItem").PerformClick();
			Application.Run(win);
			Assert.True(win.IsDisposed);
		}

		[Fact]
		public void AboutShowsNameAndVersionUntilOk()
		{
			List<string> seen = new List<string>();
			using (BackOffWin win = new BackOffWin())
			{
				// The dialog must be an AboutWin owned by the main window, and the texts of all
				// its controls are gathered for the checks below.
				withDialogs(dialog =>
				{
					Assert.IsType<AboutWin>(dialog);
					Assert.Same(win, dialog.Owner);
					seen.AddRange(dialog.Controls.Cast<Control>().Select(control => control.Text));
				}, field<ToolStripMenuItem>(win, "aboutBackOffToolStripMenuItem").PerformClick);
			}
			Assert.Contains("BackOff", seen);
			Assert.Contains("Version 1.02", seen);
		}

		[Fact]
		public void LinksAndHelpOpenTheirPagesInTheBrowser()
		{
			// Three clicks, on the status label, the manual-backup link and Help, must each launch
			// the registered browser command once.
			withBrowser(browser, () =>
			{
				using (BackOffWin win = new BackOffWin())
				{
					field<ToolStripStatusLabel>(win, "toolStripStatusLabel2").PerformClick();
					clickLink(field<LinkLabel>(win, "labelHowToManuallyBackup"));
					field<ToolStripMenuItem>(win, "helpToolStripMenuItem").PerformClick();
				}
			});
			// Sorted because the launches are separate processes whose log lines may arrive in any
			// order.
			Assert.Equal(new[] { "http://www.privaza.example", "http://www.privaza.example/support/backoff", "http://www.privaza.example/support/backoff/how-to-manually-backup-iphone-ipod-touch-using-itunes.php" }, browsed(3).OrderBy(url => url));
		}

		[Fact]
		public void WithoutABrowserALinkSaysSo()
		{
			List<string> captions = new List<string>();
			// With no registry command the browser can't be started, so the error box captioned
			// Web page is expected.
			withBrowser(null, () =>
			{
				using (BackOffWin win = new BackOffWin())
				{
					withDialogs(dialog => captions.Add(dialog.Text), field<ToolStripMenuItem>(win, "helpToolStripMenuItem").PerformClick);
				}
			});
			Assert.Equal(new[] { "Web page" }, captions);
		}

		[Fact]
		public void NewerVersionShowsAtStartAndByHandWithItsDownloadPage()
		{
			List<string> messages = new List<string>();
			// 1.10 is above 1.02 as a decimal, so the server answers id 1 with the download page.
			withServer("4 1.10 http://www.privaza.example/download\n", () => withBrowser(browser, () =>
			{
				// Two dialogs are expected, one at startup and one from the menu item, and the
				// visible link is clicked in each, so the page is browsed twice.
				withDialogs(dialog =>
				{
					Assert.IsType<PrivaZa.CheckForUpdateWin>(dialog);
					messages.Add(dialog.Controls[0].Text);
					clickLink(dialog.Controls.OfType<LinkLabel>().Single(link => link.Visible));
				}, () =>
				{
					using (BackOffWin win = new BackOffWin())
					{
						field<ToolStripMenuItem>(win, "checkForUpdateToolStripMenuItem").PerformClick();
					}
				});
			}));
			Assert.Equal(new[] { "Version 1.10 is available.", "Version 1.10 is available." }, messages);
			Assert.Equal(new[] { "http://www.privaza.example/download", "http://www.privaza.example/download" }, browsed(2));
		}

		[Fact]
		public void LatestVersionShowsOnlyByHandWithoutDownloadLink()
		{
			List<string> messages = new List<string>();
			// An equal version is not newer, so the server answers id 0 and the link stays hidden.
			withServer("4 1.02 http://www.privaza.example/download\n", () =>
			{
				using (BackOffWin win = new BackOffWin())
				{
					withDialogs(dialog =>
					{
						messages.Add(dialog.Controls[0].Text);
						Assert.False(dialog.Controls.OfType<LinkLabel>().Single().Visible);
					}, () =>
					{
						// This runs after construction, so an empty list means the latest version
						// raises no dialog at startup.
						Assert.Empty(messages);
						field<ToolStripMenuItem>(win, "checkForUpdateToolStripMenuItem").PerformClick();
					});
				}
			});
			Assert.Equal(new[] { "You have the latest version." }, messages);
		}

		[Fact]
		public void CheckWithoutServerSaysItCouldNotConnect()
		{
			List<string> captions = new List<string>();
			// No server is started, so a single Check for update dialog reporting the failed
			// connection is expected.
			using (BackOffWin win = new BackOffWin())
			{
				withDialogs(dialog => captions.Add(dialog.Text), field<ToolStripMenuItem>(win, "checkForUpdateToolStripMenuItem").PerformClick);
			}
			Assert.Equal(new[] { "Check for update" }, captions);
		}

		private static T field<T>(object owner, string name)
		{
			// An unknown name makes GetField return null, and the call then throws and fails the
			// test.
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		private static void clickLink(LinkLabel link)
		{
			// OnLinkClicked is protected, so reflection raises LinkClicked for the first link
			// without a real mouse click.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
		}

		/// <summary>
		/// Runs action while a timer hands each modal form that opens to onDialog, then presses its
		/// OK button. A failure there closes the form and is thrown once action returns.
		/// </summary>
		private static void withDialogs(Action<Form> onDialog, Action action)
		{
			// Set by the tick handler; if several dialogs fail, only the last failure survives.
			Exception failure = null;
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
			{
				// Windows Forms timers tick through the message loop, which a modal dialog's own
				// loop keeps running, so the handler reaches the dialog while action waits in
				// ShowDialog.
				timer.Interval = 100;
				timer.Tick += (sender, e) =>
				{
					// ToList takes a snapshot, because closing a form changes
					// Application.OpenForms during the loop.
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
					{
						try
						{
							onDialog(dialog);
							// Pressing the accept button ends ShowDialog so action can continue; a
							// form without one throws here and goes to the catch.
							dialog.AcceptButton.PerformClick();
						}
						catch (Exception exception)
						{
							failure = exception;
							// Closing still ends the modal loop, so action returns instead of
							// hanging.
							dialog.Close();
						}
					}
				};
				timer.Start();
				action();
			}
			if (failure != null)
			{
				// Thrown after the timer is disposed, so no more ticks can run.
				throw failure;
			}
		}

		/// <summary>
		/// Registers command as the default browser (none when null) while action runs.
		/// </summary>
		private static void withBrowser(string command, Action action)
		{
			const string Key = "http\\shell\\open\\command";
			object old = null;
			using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Key))
			{
				// key is null when no command is registered; old is then null and the key is
				// removed again afterwards.
				old = key == null ? null : key.GetValue("");
			}
			try
			{
				setBrowser(Key, command);
				action();
			}
			finally
			{
				// The finally block puts the previous command back even when action fails.
				setBrowser(Key, old);
			}
		}

		private static void setBrowser(string name, object command)
		{
			// Deleting first, without an error if the key is absent, drops everything beneath it,
			// so a null command leaves no key at all.
			Registry.ClassesRoot.DeleteSubKeyTree(name, false);
			if (command != null)
			{
				using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(name))
				{
					key.SetValue("", command);
				}
			}
		}

		/// <summary>
		/// Waits, ten seconds at most, for the browser stand-in to log count addresses.
		/// </summary>
		private string[] browsed(int count)
		{
			string log = Environment.GetEnvironmentVariable("BACKOFF_BROWSER_LOG");
			// 100 polls of 100 ms give the ten-second limit; whatever is logged by then is
			// returned.
			for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < count); i++)
			{
				Thread.Sleep(100);
			}
			return File.ReadAllLines(log);
		}

		/// <summary>
		/// Runs the update server stand-in on port 80 with these versions while action runs.
		/// </summary>
		private void withServer(string versions, Action action)
		{
			string versionsFile = Path.Combine(this.config, "versions.txt");
			// The server reads this file on every request, so a new file takes effect at once.
			File.WriteAllText(versionsFile, versions);
			string server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe");
			// UseShellExecute false starts mono directly, with the server and the versions path as
			// quoted arguments.
			using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + server + "\" \"" + versionsFile + "\"") { UseShellExecute = false }))
			{
				try
				{
					// Polls port 80 for up to ten seconds, and action runs even if the server
					// never answers.
					for (int i = 0; i < 100 && !listening(); i++)
					{
						Thread.Sleep(100);
					}
					action();
				}
				finally
				{
					// Kill and WaitForExit free port 80 before the next test starts its own
					// server.
					process.Kill();
					process.WaitForExit();
				}
			}
		}

		private static bool listening()
		{
			try
			{
				// Any accepted TCP connection counts as listening, and a refused one throws
				// SocketException.
				new TcpClient("127.0.0.1", 80).Close();
				return true;
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}
}
