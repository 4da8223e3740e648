/*
 * Builds an MVC SelectList from any IQueryable, reading each item's named value and text fields.
 */
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Security.Principal;
using log4net;
using System.Linq.Expressions;

namespace Mvc3Demo.Common
{
	public static class QueryExtention
	{
		public static SelectList ToSelectList<T>(this IQueryable<T> query, string dataValueField, string dataTextField, object selectedValue)
		{
			// A null selectedValue is replaced by -1.
			return new SelectList(query, dataValueField, dataTextField, selectedValue??-1);
		}
	}
}
