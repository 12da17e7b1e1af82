// Stand-in for the vendor's update server at www.privaza.example (not reachable here): listens on
// port 80 and answers GET /support/version_checker.php?product=P&version=V with the XML that
// BackOff's checkVersion reads, computed from the versions file named by its argument. Each line
// of that file is "product latest-version download-page"; it is read again on every request.
namespace UpdateServer
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Net;
	using System.Security;
	using System.Text;

	public static class UpdateServer
	{
		public static void Main(string[] args)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://*:80/support/version_checker.php/");
			listener.Start();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string answer = answerFor(args[0], context.Request.QueryString["product"], context.Request.QueryString["version"]);
				if (answer == null)
				{
					context.Response.StatusCode = 404;
				}
				else
				{
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					context.Response.ContentType = "text/xml; charset=utf-8";
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				context.Response.Close();
			}
		}

		/// <summary>
		/// Gives null when the versions file has no line for the product.
		/// </summary>
		private static string answerFor(string versionsFile, string product, string version)
		{
			foreach (string line in File.ReadAllLines(versionsFile))
			{
				string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length < 3 || fields[0] != product)
				{
					continue;
				}
				bool newer = decimal.Parse(fields[1], CultureInfo.InvariantCulture) > decimal.Parse(version, CultureInfo.InvariantCulture);
				string message = newer ? "Version " + fields[1] + " is available." : "You have the latest version.";
				return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<version_checker>\n\t<message id=\"" + (newer ? 1 : 0) + "\">" + SecurityElement.Escape(message)
					+ "</message>\n\t<available_version>\n\t\t<version>" + SecurityElement.Escape(fields[1]) + "</version>\n\t\t<download_page>"
					+ SecurityElement.Escape(fields[2]) + "</download_page>\n\t</available_version>\n</version_checker>\n";
			}
			return null;
		}
	}
}
