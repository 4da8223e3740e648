using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using MVC3Demo.Bll.Linq;
using MvcContrib.UI.Grid;

namespace Mvc3Demo.Models
{
	/// <summary>
	/// One page of a filtered and sorted query, with what the list needs for its sort and page links.
	/// </summary>
	public class PagedViewModel<T>
	{
		public ViewDataDictionary ViewData { get; set; }
		public IQueryable<T> Query { get; set; }
		public GridSortOptions GridSortOptions { get; set; }
		public string DefaultSortColumn { get; set; }
		public int? Page { get; set; }
		public int PageSize { get; set; }

		public IList<T> PagedList { get; private set; }
		public int TotalItems { get; private set; }

		public int PageNumber
		{
			get { return Math.Max(Page ?? 1, 1); }
		}

		public int TotalPages
		{
			get { return Math.Max((TotalItems + PageSize - 1) / PageSize, 1); }
		}

		// Filters the query only when a value is given, and keeps the value in ViewData for the view.
		public PagedViewModel<T> AddFilter<TValue>(string key, TValue value, Expression<Func<T, bool>> predicate)
		{
			if (!string.IsNullOrEmpty(Convert.ToString(value)))
				Query = Query.Where(predicate);
			ViewData[key] = value;
			return this;
		}

		public PagedViewModel<T> Setup()
		{
			if (string.IsNullOrEmpty(GridSortOptions.Column))
				GridSortOptions.Column = DefaultSortColumn;
			Query = Query.OrderBy(GridSortOptions.Column, GridSortOptions.Direction);
			TotalItems = Query.Count();
			PagedList = Query.Skip((PageNumber - 1) * PageSize).Take(PageSize).ToList();
			return this;
		}
	}
}
