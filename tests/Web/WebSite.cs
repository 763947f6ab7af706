/*
 * Hosts the built web admin for the tests and drives it like a browser without script. WebSite
 * copies the shipped nginx.conf with its ports and root rewritten, starts fastcgi-mono-server4 and
 * nginx, and polls until a page answers; Dispose stops both servers and deletes the temporary
 * folder. Browser keeps the cookies, the last URL and the last HTML between calls. Post,
 * CheckBoxOfRow and Text all read that last HTML, so a Get or a Post must come before them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SmartBatch.Tests.Web
{
	/// <summary>
	/// The built web admin (out/WebAdmin) served as the README serves it: fastcgi-mono-server4
	/// behind nginx, on free ports of 127.0.0.1.
	/// </summary>
	public sealed class WebSite : IDisposable
	{
		public static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
		private readonly string dir = Path.Combine(Path.GetTempPath(), "sbweb-" + Guid.NewGuid().ToString("N"));
		private readonly Process fastCgi;
		private readonly Process nginx;
		public readonly string Root;

		public WebSite()
		{
			Directory.CreateDirectory(dir);
			// One port is for nginx to listen on and the other for the FastCGI socket that nginx
			// forwards to.
			int port = FreePort(), fcgiPort = FreePort();
			string conf = File.ReadAllText(Path.Combine(OutDir, "..", "031_AlneNoSmartBatch", "nginx.conf"))
				.Replace("127.0.0.1:8080", "127.0.0.1:" + port).Replace("127.0.0.1:9000", "127.0.0.1:" + fcgiPort)
				.Replace("root WebAdmin;", "root " + Path.Combine(OutDir, "WebAdmin") + ";");
			File.WriteAllText(Path.Combine(dir, "nginx.conf"), conf);
			fastCgi = Start("fastcgi-mono-server4", "/applications=/:" + Path.Combine(OutDir, "WebAdmin") + " /socket=tcp:127.0.0.1:" + fcgiPort);
			// -p makes the temporary folder nginx's prefix, so relative paths in the config
			// resolve there. daemon off keeps nginx in the foreground, so this Process is the
			// master that Dispose stops.
			nginx = Start("nginx", "-p " + dir + "/ -c " + Path.Combine(dir, "nginx.conf") + " -g \"daemon off;\"");
			Root = "http://127.0.0.1:" + port + "/";
			// Polls up to 60 times at 500 ms, about 30 seconds, until a GET of ErrorPage.aspx gets
			// a success status. If that never happens, the constructor returns anyway and the
			// tests fail on their own requests.
			for (int i = 0; i < 60; i++)
			{
				try
				{
					new Browser(Root).Get("ErrorPage.aspx");
					return;
				}
				catch (WebException)
				{
					Thread.Sleep(500);
				}
			}
		}

		private static Process Start(string file, string args)
		{
			ProcessStartInfo info = new ProcessStartInfo(file, args);
			info.UseShellExecute = false;
			return Process.Start(info);
		}

		private static int FreePort()
		{
			// Port 0 makes the system choose a free loopback port. The listener is stopped at once
			// so that a server can bind the port.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Dispose()
		{
			// SIGTERM, so that nginx stops its workers too.
			foreach (Process p in new[] { nginx, fastCgi })
			{
				// Only a process that is still running is signalled. WaitForExit follows in both
				// cases, so both servers have ended before the folder is deleted.
				if (!p.HasExited)
					Process.Start("kill", p.Id.ToString()).WaitForExit();
				p.WaitForExit();
			}
			Directory.Delete(dir, true);
		}
	}

	/// <summary>
	/// A browser without script: keeps the session cookie, and posts a page's form back with its
	/// hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...), the current values of its text boxes,
	/// and the fields and button given.
	/// </summary>
	public class Browser
	{
		/// <summary>
		/// This container is shared by every request of this Browser, so a session cookie set by
		/// one page goes with all later Gets and Posts.
		/// </summary>
		private readonly CookieContainer cookies = new CookieContainer();
		private readonly string root;
		/// <summary>
		/// Holds the final address of the last response, after any redirects; Post resolves the
		/// form's action against it.
		/// </summary>
		public string Url;
		public string Html;

		public Browser(string root)
		{
			this.root = root;
		}

		public string Get(string path)
		{
			return Send(new Uri(new Uri(root), path).ToString(), null);
		}

		/// <summary>Posts the page's form; the name-value pairs given are added (a button is one of them), a null value unchecks.</summary>
		public string Post(params string[] nameValues)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			// Hidden and text inputs post their current value, HTML-decoded. Radio buttons and
			// check boxes post only when they are checked, with their value or "on". Other input
			// types, such as submit buttons, are left out, so the button has to be passed in
			// nameValues.
			foreach (Match m in Regex.Matches(Html, "<input [^>]*>"))
			{
				string type = Attribute(m.Value, "type"), name = Attribute(m.Value, "name");
				if (name != null && (type == "hidden" || type == "text"))
					form[name] = WebUtility.HtmlDecode(Attribute(m.Value, "value") ?? "");
				if (name != null && (type == "radio" || type == "checkbox") && m.Value.Contains("checked=\"checked\""))
					form[name] = Attribute(m.Value, "value") ?? "on";
			}
			// A select posts its option marked selected, with selected written before value; a
			// select without such an option posts nothing.
			foreach (Match m in Regex.Matches(Html, "<select name=\"([^\"]*)\"[\\s\\S]*?</select>"))
			{
				Match selected = Regex.Match(m.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
				if (selected.Success)
					form[m.Groups[1].Value] = WebUtility.HtmlDecode(selected.Groups[1].Value);
			}
			// nameValues holds alternating names and values. For example, Post("btnSave", "Save",
			// "chk", null) adds the button and removes chk.
			for (int i = 0; i < nameValues.Length; i += 2)
				if (nameValues[i + 1] == null)
					form.Remove(nameValues[i]);
				else
					form[nameValues[i]] = nameValues[i + 1];
			StringBuilder body = new StringBuilder();
			foreach (KeyValuePair<string, string> field in form)
				body.Append(body.Length == 0 ? "" : "&").Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
			// Uses the action of the first form on the page, decoded because the HTML escapes & as
			// &amp;, and resolved against Url so that a relative action works.
			string action = WebUtility.HtmlDecode(Attribute(Regex.Match(Html, "<form [^>]*>").Value, "action"));
			return Send(new Uri(new Uri(Url), action).ToString(), body.ToString());
		}

		/// <summary>The name of the check box in the grid row that holds the text.</summary>
		public string CheckBoxOfRow(string text)
		{
			// Takes the first row whose text between tags equals the given text exactly, and
			// returns the name that ends in chkSelect; a row without such a box gives an empty
			// string.
			foreach (Match row in Regex.Matches(Html, "<tr[\\s\\S]*?</tr>"))
				if (row.Value.Contains(">" + text + "<"))
					return Regex.Match(row.Value, "name=\"([^\"]*chkSelect)\"").Groups[1].Value;
			throw new InvalidOperationException("No row holds " + text);
		}

		/// <summary>The text of the element with the id.</summary>
		public string Text(string id)
		{
			// Only the text up to the first child tag is taken; an id that is not found gives an
			// empty string.
			return WebUtility.HtmlDecode(Regex.Match(Html, "id=\"" + id + "\"[^>]*>([^<]*)<").Groups[1].Value);
		}

		private static string Attribute(string tag, string name)
		{
			// The whitespace before the name keeps, for example, name= from matching inside
			// data-name=.
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return m.Success ? m.Groups[1].Value : null;
		}

		private string Send(string url, string body)
		{
			// A null body means a GET; otherwise the body is sent as a UTF-8 form POST.
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.CookieContainer = cookies;
			if (body != null)
			{
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] data = Encoding.UTF8.GetBytes(body);
				using (Stream s = request.GetRequestStream())
					s.Write(data, 0, data.Length);
			}
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				// Url and Html change only on success: an error status makes GetResponse throw a
				// WebException, and the previous page is kept.
				Url = response.ResponseUri.ToString();
				Html = reader.ReadToEnd();
			}
			return Html;
		}
	}
}
