/*
 * Declares four message kinds, Error, Warning, Success and None, with default values 0 to 3.
 */
#region References


using System.Linq.Expressions;
using System.Web.UI;
using System.Web.Mvc;
using Mvc3Demo.Common;
using System.Security.Principal;
using System.Web.Security;
using System.Web.Script.Serialization;

#endregion

namespace Mvc3Demo.Controllers
{
	public enum MessageTypes
	{
		Error,
		Warning,
		Success,
		None

	}
}
