/*
 * Manages Course records on top of BaseController<Course>, which supplies the create, edit, delete
 * and details actions; this controller adds only a searchable, sortable, paged Index and empty
 * view-data hooks.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using MVC3Demo.Bll;
using MVC3Demo.Bll.Linq;
using MVC3Demo.Bll.Models;
using Mvc3Demo.Models;
using Mvc3Demo.Common;
using MvcContrib.UI.Grid;

namespace Mvc3Demo.Controllers
{
    public class CourseController : BaseController<Course>
    {
        /// <summary>
        /// Each controller instance creates its own context, which Dispose releases.
        /// </summary>
        public CourseController() : this(new DemoDbContext()) { }

        public CourseController(DemoDbContext db) : base(db.Courses, db) { }

        #region Controller Methods
        //
        // GET: /Course/

        public ViewResult Index(string searchWord, GridSortOptions gridSortOptions, int? page)
        {
            // The filter is registered under the key searchWord and keeps courses whose Name
            // contains it; sorting defaults to the Name column.
            var query = GetPageViewModel(gridSortOptions, page)
                                .AddFilter<string>("searchWord", searchWord,
                                                a => a.Name.Contains(searchWord))
                                .Setup();

            return View(query);
        }

        #endregion

        #region Abstract methods
        protected override void LoadEditViewBags(Course entity)
        {
        }

        protected override void LoadAddViewBags()
        {
        }

        protected override Type LogPrefix
        {
            // Logs under the runtime type, so a subclass gets its own logger name.
            get { return this.GetType(); }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
