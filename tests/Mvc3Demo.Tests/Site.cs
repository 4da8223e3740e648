/*
 * Starts each test site in a fresh temporary copy of src, with the database and error log removed,
 * through site.sh on the fixture's port. It optionally seeds the database with sqlite3 and then
 * polls the root page until the site answers. Requests go through one HttpClient that shares a
 * cookie container and never follows redirects, so tests can read each Location header. Dispose
 * stops the site and deletes the copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mvc3Demo.Tests
{
	/// <summary>
	/// The site, started by site.sh as the README starts it, on a copy of src/ with a fresh database.
	/// </summary>
	public abstract class Site : IDisposable
	{
		/// <summary>
		/// Three directories above the test output directory.
		/// </summary>
		public static readonly string RepositoryRoot = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../.."));

		private readonly int port;
		/// <summary>
		/// A new GUID per instance keeps each fixture's copy apart.
		/// </summary>
		public readonly string Root = Path.Combine(Path.GetTempPath(), "mvc3demo-site-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// Shared with the handler, so tests can add cookies that every later request sends.
		/// </summary>
		public readonly CookieContainer Cookies = new CookieContainer();
		private readonly HttpClient client;

		protected Site(int port, string seedSql)
		{
			this.port = port;
			Run("cp", "-r", Path.Combine(RepositoryRoot, "src"), Root);
			Run("rm", "-f", Path.Combine(Root, "App_Data/Demo.db"), Path.Combine(Root, "App_Data/Error.log"));
			Run(Path.Combine(RepositoryRoot, "site.sh"), "start", port.ToString(), Root);
			if (seedSql != null)
				Run("sqlite3", Path.Combine(Root, "App_Data/Demo.db"), seedSql);
			// Redirects are not followed, so PostRedirect can read the 302 Location.
			client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(120) };
			// Up to 61 attempts, 2 seconds apart, about two minutes in all; the last failure is
			// rethrown.
			for (int i = 0; ; i++)
			{
				try { Get("/"); break; }
				catch (Exception) { if (i == 60) throw; Thread.Sleep(2000); }
			}
		}

		public string Url(string path)
		{
			return "http://127.0.0.1:" + port + path;
		}

		public HttpResponseMessage Send(HttpMethod method, string path, string referer = null, string name = null, bool ajax = false, string addedDate = null)
		{
			var request = new HttpRequestMessage(method, Url(path));
			if (ajax)
				request.Headers.Add("X-Requested-With", "XMLHttpRequest");
			if (referer != null)
				request.Headers.Referrer = new Uri(Url(referer));
			// A form body is sent only when a name is given, and AddedDate only together with it.
			if (name != null)
			{
				var fields = new Dictionary<string, string> { { "Name", name } };
				if (addedDate != null)
					fields.Add("AddedDate", addedDate);
				request.Content = new FormUrlEncodedContent(fields);
			}
			return client.SendAsync(request).Result;
		}

		public string Get(string path, string referer = null)
		{
			HttpResponseMessage response = Send(HttpMethod.Get, path, referer);
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			return response.Content.ReadAsStringAsync().Result;
		}

		// Posts a name and, as the edit form does, the date added; expects a redirect and returns where it leads.
		public string PostRedirect(string path, string name = null, string addedDate = null)
		{
			// name ?? "" ensures every post carries a form, with Name empty when none is given.
			HttpResponseMessage response = Send(HttpMethod.Post, path, null, name ?? "", false, addedDate);
			Assert.Equal(HttpStatusCode.Found, response.StatusCode);
			return response.Headers.Location.ToString();
		}

		// The names in a list's rows, in order.
		public static string[] Rows(string html)
		{
			// Matches a cell holding only digits followed by the next cell, and returns that
			// cell's raw HTML-encoded text.
			return Regex.Matches(html, @"<td>\d+</td>\s*<td>(.*?)</td>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
		}

		public static void Run(string file, params string[] arguments)
		{
			// Each argument is wrapped in quotes so that paths with spaces stay one argument.
			var info = new ProcessStartInfo(file, string.Join(" ", arguments.Select(a => "\"" + a + "\""))) { UseShellExecute = false };
			using (Process process = Process.Start(info))
			{
				process.WaitForExit();
				// A nonzero exit code fails the test.
				Assert.True(process.ExitCode == 0, file + " failed");
			}
		}

		public void Dispose()
		{
			client.Dispose();
			Run(Path.Combine(RepositoryRoot, "site.sh"), "stop", port.ToString());
			Directory.Delete(Root, true);
		}
	}
}
