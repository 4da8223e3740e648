using System.Data.Common;
using System.Data.Entity;
using MVC3Demo.Bll.Models;
using Mvc3Demo.Common;

namespace MVC3Demo.Bll
{
	/// <summary>
	/// The database of the site, reached through the provider and connection string in the appSettings.
	/// The schema is made from App_Data/Schema.sql, so EF does not create or check it.
	/// </summary>
	public class DemoDbContext : DbContext
	{
		static DemoDbContext()
		{
			Database.SetInitializer<DemoDbContext>(null);
		}

		public DemoDbContext() : base(CreateConnection(), true)
		{
		}

		public DbSet<Course> Courses { get; set; }
		public DbSet<Student> Students { get; set; }

		private static DbConnection CreateConnection()
		{
			DbConnection connection = DbProviderFactories.GetFactory(ConfigSettings.ReadConfigValue(ConfigSettings.DB_PROVIDER)).CreateConnection();
			connection.ConnectionString = ConfigSettings.ReadConfigValue(ConfigSettings.DB_CONNECTION_STRING);
			return connection;
		}
	}
}
