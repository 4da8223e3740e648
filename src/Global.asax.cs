using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Mvc3Demo
{
	// Note: For instructions on enabling IIS6 or IIS7 classic mode, 
	// visit http://go.microsoft.com/?LinkId=9394801

	public class MvcApplication : HttpApplication
	{
		public static void RegisterGlobalFilters(GlobalFilterCollection filters)
		{
			// Unhandled action exceptions show the Error view when custom errors are on.
			filters.Add(new HandleErrorAttribute());
		}

		public static void RegisterRoutes(RouteCollection routes)
		{
			// Requests for .axd handlers skip routing so they never reach a controller.
			routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

			// A bare root URL goes to Course/Index, and id may be left out.
			routes.MapRoute(
				 "Default",                                              // Route name
				 "{controller}/{action}/{id}",                           // URL with parameters
				 new { controller = "Course", action = "Index", id = UrlParameter.Optional }  // Parameter defaults
			);

		}

		protected void Application_Start()
		{
			log4net.Config.XmlConfigurator.Configure();
			AreaRegistration.RegisterAllAreas();
			RegisterGlobalFilters(GlobalFilters.Filters);
			RegisterRoutes(RouteTable.Routes);
		}
	}
}
