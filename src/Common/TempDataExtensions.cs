using System.Collections.Generic;
using System.Web.Mvc;

namespace Mvc3Demo.Common
{
	/// <summary>
	/// Status messages kept in TempData, so that they outlive a redirect.
	/// </summary>
	public static class TempDataExtensions
	{
		private const string STATUS_MESSAGES = "StatusMessages";

		public static void AddStatusMessage(this TempDataDictionary tempData, string message)
		{
			List<string> messages = tempData[STATUS_MESSAGES] as List<string> ?? new List<string>();
			messages.Add(message);
			tempData[STATUS_MESSAGES] = messages;
		}

		// The messages, or null when there are none.
		public static string[] GetMessageSummary(this TempDataDictionary tempData)
		{
			List<string> messages = tempData[STATUS_MESSAGES] as List<string>;
			return (messages == null) ? null : messages.ToArray();
		}
	}
}
