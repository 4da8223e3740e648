using System;
using System.ComponentModel.DataAnnotations;

namespace MVC3Demo.Bll.Models
{
	public class Course
	{
		public int Id { get; set; }

		[Required]
		public string Name { get; set; }

		// Tracking data, set by BaseController.UpdateTrackingData on every save; AddedDate only when the course is added.
		public string ModifiedBy { get; set; }
		public DateTime ModifiedDate { get; set; }
		public DateTime AddedDate { get; set; }
	}
}
