/*
 * End-to-end tests of the course pages, with each test class running against its own started site
 * whose database is seeded by the fixture's SQL. The list test checks sorting, searching and
 * paging over 55 courses. The other class creates, edits and deletes courses, follows where each
 * post redirects, and checks validation, a return URL on another host and the error page. Each
 * fixture uses its own port, so the sites never clash.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Mvc3Demo.Tests
{
	/// <summary>
	/// The step i * 7 % 55 + 1 gives each number from 1 to 55 exactly once, since 7 and 55 share no
	/// factor: i = 1 gives 8 and i = 8 gives 3, so insert order differs from name order.
	/// </summary>
	public class CourseListSite : Site
	{
		// Courses 01 to 55, stored out of name order.
		public CourseListSite() : base(8181, "WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 55) "
			+ "INSERT INTO Courses (Name, ModifiedDate, AddedDate) SELECT printf('Course %02d', i * 7 % 55 + 1), '2026-01-01', '2026-01-01' FROM n;")
		{
		}
	}

	public class CourseSite : Site
	{
		public CourseSite() : base(8182, "INSERT INTO Courses (Name, ModifiedDate, AddedDate) VALUES ('Algebra', '2020-01-01', '2020-01-01');")
		{
		}
	}

	[Trait("Category", "Database")]
	public class CourseListTests : IClassFixture<CourseListSite>
	{
		private readonly Site site;

		public CourseListTests(CourseListSite site)
		{
			this.site = site;
		}

		[Fact]
		public void ListIsSortedSearchedAndPaged()
		{
			// The numbers are zero-padded, so string order matches number order.
			string[] byName = Enumerable.Range(1, 55).Select(i => "Course " + i.ToString("00")).ToArray();
			string first = site.Get("/");
			// With no sort given, the list is expected in ascending name order, capped at 50 rows,
			// with a link to page 2.
			Assert.Equal(byName.Take(50), Site.Rows(first));
			Assert.Contains("page=2", first);
			Assert.Equal(byName.Reverse().Take(50), Site.Rows(site.Get("/?Column=Name&Direction=Descending")));
			Assert.Equal(byName.Skip(50), Site.Rows(site.Get("/?page=2")));
			// Only Course 50 to Course 55 contain the text Course 5, because Course 05 does not,
			// so this expects the last six names.
			Assert.Equal(byName.Skip(49), Site.Rows(site.Get("/?searchWord=Course+5")));
			Assert.Empty(Site.Rows(site.Get("/?searchWord=Physics")));
		}
	}

	[Trait("Category", "Database")]
	public class CourseTests : IClassFixture<CourseSite>
	{
		private const string List = "/?Column=Name&page=1";
		private readonly Site site;

		public CourseTests(CourseSite site)
		{
			this.site = site;
		}

		/// <summary>
		/// Opens the form with the list as referrer, then expects the post to redirect back to that
		/// list and the list to show the status message.
		/// </summary>
		private string[] Save(string path, string name, string message)
		{
			site.Get(path, List);
			Assert.Equal(site.Url(List), site.PostRedirect(path, name));
			string html = site.Get(List);
			Assert.Contains(message, html);
			return Site.Rows(html);
		}

		[Fact]
		public void CoursesAreCreatedEditedAndDeleted()
		{
			string[] before = Site.Rows(site.Get(List));
			Save("/Course/Create", "Zoology", "1 record(s) Created Successfully!");
			// Names starting with Z sort after any course another test in this class adds, so they
			// always land after the rows captured in before.
			string[] rows = Save("/Course/Create", "Zymurgy", "1 record(s) Created Successfully!");
			Assert.Equal(before.Concat(new[] { "Zoology", "Zymurgy" }), rows);
			// Takes the text after the last Edit/ link up to the closing quote, which is the id of
			// the last row by name, Zymurgy.
			string id = WebUtility.HtmlDecode(site.Get(List)).Split(new[] { "Edit/" }, StringSplitOptions.None).Last().Split('"')[0];

			Assert.Equal(before.Concat(new[] { "Zoology", "Zythology" }), Save("/Course/Edit/" + id, "Zythology", "1 record(s) Updated Successfully!"));
			string details = site.Get("/Course/Details/" + id);
			Assert.Contains("Zythology", details);
			// Saving stamps the modified date, so the current year is expected in the details.
			Assert.Contains(DateTime.Now.ToString("yyyy"), details);
			Assert.DoesNotContain("<html", details);

			// Opened without a referrer, the edit form saves back to the list and keeps the date the course was added.
			string addedDate = Regex.Match(site.Get("/Course/Edit/1"), "name=\"AddedDate\" type=\"hidden\" value=\"(.*?)\"").Groups[1].Value;
			// AddedDate is sent back from the hidden field, and the 2020 check below confirms the
			// seeded date survived the save.
			Assert.Equal("/", site.PostRedirect("/Course/Edit/1", "Algebra", WebUtility.HtmlDecode(addedDate)));
			Assert.Contains("1 record(s) Updated Successfully!", site.Get("/"));
			Assert.Contains("2020", site.Get("/Course/Details/1"));
			Assert.Contains("action=\"/Course/Delete/1\"", site.Get("/Course/Delete/1"));

			// Opened with the list as referrer, the confirmation form targets this id, and the
			// later post is expected to return to that list.
			Assert.Contains("action=\"/Course/Delete/" + id + "\"", site.Get("/Course/Delete/" + id, List));
			// The XMLHttpRequest header asks for the form alone, without a full page.
			HttpResponseMessage partial = site.Send(HttpMethod.Get, "/Course/Delete/" + id, List, null, true);
			Assert.DoesNotContain("<html", partial.Content.ReadAsStringAsync().Result);
			Assert.Equal(site.Url(List), site.PostRedirect("/Course/Delete/" + id));
			string html = site.Get(List);
			Assert.Contains("1 record(s) Deleted Successfully!", html);
			Assert.Equal(before.Concat(new[] { "Zoology" }), Site.Rows(html));
		}

		[Fact]
		public void EmptyNameShowsTheFormWithAWarning()
		{
			site.Get("/Course/Create", List);
			HttpResponseMessage response = site.Send(HttpMethod.Post, "/Course/Create", null, "");
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			string html = response.Content.ReadAsStringAsync().Result;
			Assert.Contains("Warning: Some record(s) yet to be filled!", html);
			Assert.Contains("<form action=\"/Course/Create\"", html);
		}

		[Fact]
		public void StoredUrlOfAnotherHostEndsOnTheList()
		{
			site.Get("/Course/Create", List);
			// The cookie holds an absolute URL on another host, and the redirect is expected to go
			// to the site root instead.
			site.Cookies.Add(new Uri(site.Url("/")), new Cookie("UrlDataCookie", "RedirectUrl=" + Uri.EscapeDataString("http://example.com/")));
			Assert.Equal("/", site.PostRedirect("/Course/Create", "Astronomy"));
		}

		[Fact]
		public void DeletingAMissingIdShowsTheErrorPageAndIsLogged()
		{
			// No course has this id, so the delete fails on the server and is expected to be
			// written to the error log.
			HttpResponseMessage response = site.Send(HttpMethod.Post, "/Course/Delete/999999");
			Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
			Assert.Contains("Sorry, an error occurred", response.Content.ReadAsStringAsync().Result);
			Assert.Contains("ArgumentNullException", File.ReadAllText(Path.Combine(site.Root, "App_Data/Error.log")));
		}
	}
}
