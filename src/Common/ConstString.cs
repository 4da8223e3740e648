/*
 * Gathers constant names and values in one static class: cookie and key names, role names, a
 * configuration key, property names, display labels, a page size, integer error codes and message
 * text shown to users.
 */
#region Using Directives
#endregion

namespace Mvc3Demo.Common
{
	public static class ConstString
	{
		public const string COOKIE_LOGIN_DATA = "LoginData";
		public const string KEY_FACTORY_ID = "Factory";
		public const string ADMIN_ROLE_NAME = "Administrator";
		public const string POWER_USER_ROLE_NAME = "PowerUser";
		public const string NORMAL_USER_ROLE_NAME = "NormalUser";
		public const string CONFIG_COST_PER_SMS = "CostPerSms";

		public const string BASE_OBJECT_NAME = "BaseName";
		public const string BASE_OBJECT_ID = "Id";

		public const string LABEL_NOT_APPL = "N/A";
		/// <summary>
		/// These hold the display text Yes and No as strings, not bool values.
		/// </summary>
		public const string TRUE = "Yes";
		public const string FALSE = "No";

		public const int PAGE_SIZE = 50;

		public const string INSPECTION_TYPE_ILQ = "ILQ";

		/// <summary>
		/// Property names are held as strings rather than member references.
		/// </summary>
		public const string PROPERTY_MODIFY_BY = "ModifiedBy";
		public const string PROPERTY_MODIFY_DATE = "ModifiedDate";
		public const string PROPERTY_ADDED_DATE = "AddedDate";


		public const string URL_DATA = "UrlDataCookie";
		public const string URL_REDIRECT_TO = "RedirectUrl";

		/// <summary>
		/// Both codes are negative and distinct, so a general error (-1) and an invalid object (-2)
		/// can be told apart.
		/// </summary>
		public const int ERROR_INT = -1;
		public const int ERROR_INVALID_OBJECT_INT = -2;
		public const string ZERO_PERMISSIONED_KPI = "Sorry!! You do not have any permissioned KPIs.";
		public const string ZERO_EDITABLE_KPI = "You do not have any Editable KPIs. Please Re-Try by Changing the Filtering Criteria’s!";
		public const string ZERO_UPDATED_ADDED = "There were no updated/ added records to save to the database";
		public const string SAVE_SUCCESS = "Record(s) saved to the database";
		public const string ERROR_WHEN_COMPLETING = "Error on completing the operation, please check the error log for more details";
		public const string ERROR_READER_SETUP_RESCAN = "Please Scan The Machine Name";
		public const string ERROR_READER_SETUP_NOTFOUND = "Not An Existing Reader, Please Check !";
	}
}
