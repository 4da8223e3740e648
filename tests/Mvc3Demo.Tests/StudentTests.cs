/*
 * End-to-end test of the student pages on an unseeded site. It creates two students, edits one and
 * deletes the other, then checks that an empty name is rejected on the form.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Mvc3Demo.Tests
{
	public class StudentSite : Site
	{
		/// <summary>
		/// A null seed leaves the database empty, so the test relies on the first two students
		/// getting ids 1 and 2.
		/// </summary>
		public StudentSite() : base(8183, null)
		{
		}
	}

	[Trait("Category", "Database")]
	public class StudentTests : IClassFixture<StudentSite>
	{
		private readonly Site site;

		public StudentTests(StudentSite site)
		{
			this.site = site;
		}

		[Fact]
		public void StudentsAreCreatedEditedAndDeleted()
		{
			// The redirect after create goes to /Student even with no referrer sent.
			Assert.Equal("/Student", site.PostRedirect("/Student/Create", "Ann"));
			site.PostRedirect("/Student/Create", "Bob");
			Assert.Equal(new[] { "Ann", "Bob" }, Site.Rows(site.Get("/Student")));

			Assert.Contains("value=\"Ann\"", site.Get("/Student/Edit/1"));
			site.PostRedirect("/Student/Edit/1", "Anna");
			Assert.Contains("Anna", site.Get("/Student/Details/1"));

			Assert.Contains("action=\"/Student/Delete/2\"", site.Get("/Student/Delete/2"));
			site.PostRedirect("/Student/Delete/2");
			Assert.Equal(new[] { "Anna" }, Site.Rows(site.Get("/Student")));

			// An empty name is expected to return the form with status 200 and the required-field
			// message.
			HttpResponseMessage response = site.Send(HttpMethod.Post, "/Student/Create", null, "");
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Contains("The Name field is required.", response.Content.ReadAsStringAsync().Result);
		}
	}
}
