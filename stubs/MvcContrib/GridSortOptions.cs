// Stand-in for MvcContrib's grid sort options: the column and direction a list is sorted by,
// bound from the request's Column and Direction values.
namespace MvcContrib.UI.Grid
{
	public enum SortDirection
	{
		Ascending,
		Descending
	}

	public class GridSortOptions
	{
		public string Column { get; set; }
		public SortDirection Direction { get; set; }
	}
}
