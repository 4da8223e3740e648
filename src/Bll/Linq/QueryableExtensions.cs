using System.Linq;
using System.Linq.Expressions;
using MvcContrib.UI.Grid;

namespace MVC3Demo.Bll.Linq
{
	public static class QueryableExtensions
	{
		/// <summary>
		/// Orders the query by the property with the given name, in the given direction.
		/// </summary>
		public static IQueryable<T> OrderBy<T>(this IQueryable<T> query, string column, SortDirection direction)
		{
			ParameterExpression parameter = Expression.Parameter(typeof(T), "entity");
			LambdaExpression keySelector = Expression.Lambda(Expression.Property(parameter, column), parameter);
			string method = (direction == SortDirection.Descending) ? "OrderByDescending" : "OrderBy";
			return query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), method,
				new[] { typeof(T), keySelector.ReturnType }, query.Expression, Expression.Quote(keySelector)));
		}
	}
}
