/*
 * A student record: an id and a name the model requires.
 */
using System.ComponentModel.DataAnnotations;

namespace MVC3Demo.Bll.Models
{
	public class Student
	{
		public int Id { get; set; }

		[Required]
		public string Name { get; set; }
	}
}
