/*
 * Unit tests that need no running site. They check that the root path routes to the course list,
 * that config reads fall back to a default, and that ToSelectList marks only the requested value
 * as selected.
 */
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using MVC3Demo.Bll.Models;
using Mvc3Demo.Common;
using Xunit;

namespace Mvc3Demo.Tests
{
	public class HelperTests
	{
		/// <summary>
		/// Overrides only the two members that routing reads to resolve the app-relative path "~/".
		/// </summary>
		private class RootRequest : HttpRequestBase
		{
			public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
			public override string PathInfo { get { return ""; } }
		}

		private class RootContext : HttpContextBase
		{
			public override HttpRequestBase Request { get { return new RootRequest(); } }
		}

		[Fact]
		public void RootMapsToCourseIndex()
		{
			var routes = new RouteCollection();
			MvcApplication.RegisterRoutes(routes);
			RouteData route = routes.GetRouteData(new RootContext());
			Assert.Equal("Course", route.Values["controller"]);
			Assert.Equal("Index", route.Values["action"]);
		}

		[Fact]
		public void ReadConfigValueFallsBackToTheDefault()
		{
			// A key that is present wins over the default.
			Assert.Equal("0.05", ConfigSettings.ReadConfigValue(ConstString.CONFIG_COST_PER_SMS, "1"));
			Assert.Equal("1", ConfigSettings.ReadConfigValue("Missing", "1"));
			// A missing key with no default yields an empty string.
			Assert.Equal("", ConfigSettings.ReadConfigValue("Missing"));
		}

		[Fact]
		public void ToSelectListSelectsTheGivenValueOrNothing()
		{
			IQueryable<Course> courses = new[] { new Course { Id = 1, Name = "Algebra" }, new Course { Id = 2, Name = "Biology" } }.AsQueryable();
			SelectList list = courses.ToSelectList("Id", "Name", 2);
			// Each item is flattened to Value:Text:Selected, and only Id 2 is selected.
			Assert.Equal(new[] { "1:Algebra:False", "2:Biology:True" }, list.Select(i => i.Value + ":" + i.Text + ":" + i.Selected));
			Assert.DoesNotContain(courses.ToSelectList("Id", "Name", null), i => i.Selected);
		}
	}
}
