using System.Web;

namespace Mvc3Demo.Common
{
	/// <summary>
	/// Values kept under sub-keys of a cookie. They are URL-encoded, since a cookie's sub-keys are
	/// split at '&amp;' and '='.
	/// </summary>
	public static class PortalCookie
	{
		public static void Set(string cookieName, string key, string value)
		{
			HttpContext.Current.Response.Cookies[cookieName][key] = HttpUtility.UrlEncode(value);
		}

		public static string Get(string cookieName, string key)
		{
			HttpCookie cookie = HttpContext.Current.Request.Cookies[cookieName];
			return (cookie == null) ? null : HttpUtility.UrlDecode(cookie[key]);
		}
	}
}
