namespace BackOff
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	using Microsoft.Win32;

	public static class Module1
	{
		/// <summary>
		/// Starts the default browser from its command line, the default value of
		/// HKEY_CLASSES_ROOT\http\shell\open\command, with "%1" replaced by the address, or the
		/// address added at the end when there is no "%1".
		/// </summary>
		public static void openDefaultBrowser(string url, IWin32Window owner)
		{
			try
			{
				string command = null;
				using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command"))
				{
					command = (string)key.GetValue("");
				}
				command = command.Trim();
				int end = command.StartsWith("\"") ? command.IndexOf('"', 1) + 1 : command.IndexOf(' ');
				if (end <= 0)
				{
					end = command.Length;
				}
				string arguments = command.Substring(end).Trim();
				arguments = arguments.Contains("%1") ? arguments.Replace("%1", url) : (arguments + " " + url).Trim();
				Process.Start(command.Substring(0, end).Trim('"'), arguments);
			}
			catch (Exception)
			{
				MessageBox.Show(owner, "BackOff couldn't open " + url + " in your web browser.", "Web page", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
	}
}
