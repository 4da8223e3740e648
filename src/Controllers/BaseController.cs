/*
 * Provides generic create, edit, delete, details and paged-list plumbing for Entity Framework
 * entities of type E. Derived controllers supply view data, a logger type and extra includes. GET
 * actions store a return URL in a cookie through PortalCookie. POST actions save through
 * CreateEntity or EditEntity, turn the row count or error code into a status message, and then
 * redirect back to that URL via RedirectToStoredUrl. Messages go either to ViewBag for the current
 * response or into TempData as message|number strings, which ShowCurrentMessage reads back when a
 * paged view model is built on a later request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Entity;
using Mvc3Demo.Models;
using log4net;
using System.Data.Entity.Infrastructure;
using System.Collections;
using System.Web.UI;
using MVC3Demo.Bll;
using MVC3Demo.Bll.Linq;
using MVC3Demo.Bll.Models;
using Mvc3Demo.Common;
using MvcContrib.UI.Grid;

namespace Mvc3Demo.Controllers
{
    /// <summary>
    /// E is limited to reference types because DbSet&lt;E&gt; requires it; all data access goes
    /// through the dbEntitySet and db fields set by the constructors.
    /// </summary>
    public abstract class BaseController<E> : Controller where E : class
    {
        /// <summary>
        /// Leaves the entity set, the context and the readonly logger null, so the data and logging
        /// helpers below cannot be used on instances built this way.
        /// </summary>
        public BaseController()
        {
        }

        /// <summary>
        /// LogPrefix is a virtual property read here in the base constructor, so a derived override
        /// runs before the derived constructor body and must not rely on fields that body sets.
        /// </summary>
        public BaseController(DbSet<E> dbSet, DemoDbContext dbContext)
        {
            dbEntitySet = dbSet;
            db = dbContext;
            logManager = LogManager.GetLogger(LogPrefix);
        }

        /// <summary>
        /// For controllers with no single entity set; dbEntitySet stays null, so Find, Add and
        /// Remove based helpers such as Details, Edit, DeleteConfirmed, CreateEntity and
        /// GetIndexData cannot be used with this constructor.
        /// </summary>
        public BaseController(DemoDbContext dbContext)
        {
            dbEntitySet = null;
            db = dbContext;
            logManager = LogManager.GetLogger(LogPrefix);
        }

        /// <summary>
        /// Not disposed in this class; CourseController disposes db in its own Dispose override.
        /// </summary>
        protected DbSet<E> dbEntitySet;
        protected DemoDbContext db;
        protected readonly ILog logManager;
      
        /// <summary>
        /// Called before the create form is first shown; fill ViewData such as select lists here,
        /// for example through AddToViewBag.
        /// </summary>
        protected abstract void LoadAddViewBags();
        /// <summary>
        /// Called on the edit GET and also whenever a create or edit POST redisplays the form, so
        /// select lists are rebuilt for the posted entity.
        /// </summary>
        protected abstract void LoadEditViewBags(E entity);
        /// <summary>
        /// Type whose name log4net uses as the logger name.
        /// </summary>
        protected abstract Type LogPrefix { get; }

        #region Partial Create, Edit Method
        /// <summary>
        /// The entity found by id becomes the partial view's model; when no row matches, the model
        /// is null.
        /// </summary>
        public virtual PartialViewResult Details(int id)
        {
            return PartialView(GetDetailsData(id));
        }

        //
        // GET: /__entityType__/Create
        public virtual ActionResult Create()
        {
            // Stores the return URL before rendering the empty form, so the later POST can
            // redirect back to it.
            GetCreateData();
            return View();
        }

        //
        // POST: /__entityType__/Create
        [HttpPost]
        public virtual ActionResult Create(E entity, bool? DoNotRedirect)
        {
            try
            {
                int recordsAffected = GetCreatePostBackData(entity, DoNotRedirect);
                // Only a negative result redisplays the form with the posted entity; zero or more
                // saved rows redirect to the stored URL, whatever DoNotRedirect holds.
                if (recordsAffected < 0)
                {
                    LoadEditViewBags(entity);
                    return View(entity);
                }
                else
                {
                    return RedirectToStoredUrl();
                }
            }
            catch (Exception oEx)
            {
                // Every action's catch block follows this pattern: put the message in ViewBag, log
                // the exception, then rethrow so the request still fails.
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        //
        // GET: /__entityType__/Delete/0
        public virtual ActionResult Delete(int id)
        {
            // The referrer is kept as the return URL, or the Index action when there is none, so
            // DeleteConfirmed can send the user back to the page that started the delete.
            try
            {
                // getting current URL for use by redirect
                PortalCookie.Set(ConstString.URL_DATA, ConstString.URL_REDIRECT_TO, (Request.UrlReferrer == null) ? Url.Action("Index") : Request.UrlReferrer.ToString());

                // get the entity to pass confirmation details as a model
                ConfirmationViewModel cvm = new ConfirmationViewModel();
                cvm.Id = id;
                cvm.Action = "Delete";
                // Uses the entity type's name, for example Course for BaseController<Course>,
                // which matches the controller name only when the controller is named after its
                // entity.
                cvm.Controller = typeof (E).Name;
                cvm.OperationName = "Delete";

                // Ajax requests get the confirmation as a partial view; other requests get it as a
                // full view.
                if(Request.IsAjaxRequest()) return PartialView("Confirmation", cvm);
                else return View("Confirmation", cvm);
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        //
        // GET: /__entityType__/Edit/5
        public virtual ActionResult Edit(int id)
        {
            try
            {
                // GetEditData also stores the return URL and loads the edit view data before the
                // view renders.
                return View(GetEditData(id));
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        //
        // POST: /__entityType__/Edit/5
        [HttpPost]
        public virtual ActionResult Edit(E entity, bool? DoNotRedirect)
        {
            try
            {
                int recordsAffected = GetEditPostBackData(entity, DoNotRedirect);
                    
                if (recordsAffected < 0)
                {
                    LoadEditViewBags(entity);
                    return View(entity);
                }
                else
                {
                    return RedirectToStoredUrl();
                }
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        //
        // POST: /__entityType__/Delete/5
        [HttpPost, ActionName("Delete")]
        public virtual ActionResult DeleteConfirmed(int id)
        {
            try
            {
                // Find looks up by primary key, Remove marks the entity deleted, and SaveChanges
                // returns the number of entries it wrote.
                E oEntity = dbEntitySet.Find(id);
                dbEntitySet.Remove(oEntity);
                int recordsAffected = db.SaveChanges();
                // Goes to TempData so the success message survives the redirect and is shown by
                // ShowCurrentMessage on the next page that builds a paged view model.
                AddToMessagePlus(recordsAffected + " record(s) Deleted Successfully!", MessageTypes.Success);
                return RedirectToStoredUrl();
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }
        #endregion

        // Helper Methods Region

        #region All Helper methods
        // 
        // Redirects to the stored url when it points to this site, otherwise to the index page.
        private ActionResult RedirectToStoredUrl()
        {
            // The stored URL comes from a cookie. It is followed only when it is a local path, or
            // an absolute http or https URL whose host and port match the current request.
            // Anything else, or no value, falls back to Index.
            string url = PortalCookie.Get(ConstString.URL_DATA, ConstString.URL_REDIRECT_TO);
            if (!string.IsNullOrEmpty(url))
            {
                // IsLocalUrl accepts app-relative paths such as /Course/Index.
                if (Url.IsLocalUrl(url))
                    return Redirect(url);

                Uri target;
                // Host and port are compared case-insensitively; the path and query are not part
                // of the comparison.
                if (Uri.TryCreate(url, UriKind.Absolute, out target)
                    && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                    && Uri.Compare(target, Request.Url, UriComponents.HostAndPort, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0)
                    return Redirect(target.ToString());
            }
            return RedirectToAction("Index");
        }
        protected int EditEntity(E entity)
        {
            try
            {
                // Invalid model state skips the save and returns ERROR_INVALID_OBJECT_INT, which
                // the status helpers turn into a warning.
                if (ModelState.IsValid)
                {
                    // Update tracking data Here
                    UpdateTrackingData(entity, false);

                    // Update Database
                    db.Entry<E>(entity).State = EntityState.Modified;
                    // Marking the whole entry Modified makes SaveChanges update every mapped
                    // column from the posted entity, including the tracking fields just set.
                    int recordsAffected = db.SaveChanges();
                    return recordsAffected;
                }
                else return ConstString.ERROR_INVALID_OBJECT_INT;
            }
            catch (Exception oEx)
            {
                // Exceptions are logged and converted to ERROR_INT instead of propagating;
                // AddEditStatusMessage then reports the failure to the user.
                logManager.Error("Error in Controller", oEx);
                return ConstString.ERROR_INT;
            }
        }

        protected int CreateEntity(E entity)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Update tracking data Here
                    UpdateTrackingData(entity, true);

                    // Create operation:
                    dbEntitySet.Add(entity);
                    // Add tracks the entity as Added, so SaveChanges inserts it and returns the
                    // count of written entries.
                    int recordsAffected = db.SaveChanges();
                    return recordsAffected;
                }
                else return ConstString.ERROR_INVALID_OBJECT_INT;
            }
            catch (Exception oEx)
            {
                // Also catches failures from UpdateTrackingData, such as a Convert.ChangeType that
                // cannot convert, since it runs inside this try.
                logManager.Error("Db Related Error Occured", oEx);
                return ConstString.ERROR_INT;
            }
        }

        // 
        // Gets all the associated data for the entity. 
        protected IEnumerable<E> GetIndexData()
        {
            try
            {
                // UpdateIncludes lets derived controllers add Include calls. AsEnumerable does not
                // execute the query; it runs when the caller enumerates the result, after this try
                // block has exited.
                return UpdateIncludes(dbEntitySet).AsEnumerable();
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        // 
        // Gets the entity with the given id. 
        protected E GetDetailsData(int id)
        {
            try
            {
                // DbSet.Find returns an entity the context already tracks without querying,
                // otherwise queries by key, and returns null when no row matches.
                return dbEntitySet.Find(id);
            }
            catch (Exception oEx)
            {
                AddToMessage(oEx.Message, MessageTypes.Error);
                logManager.Error("Error in Controller", oEx);
                throw oEx;
            }
        }

        // 
        // Stores the redirect url and loads the view data for a new entity. 
        protected void GetCreateData()
        {
            // Without a referrer the current request URL is stored, so the post-save redirect
            // returns to the create page rather than to Index.
            PortalCookie.Set(ConstString.URL_DATA, ConstString.URL_REDIRECT_TO, (Request.UrlReferrer == null) ? Request.RawUrl : Request.UrlReferrer.ToString());

            LoadAddViewBags();
        }

        // 
        // Stores the redirect url, gets the entity and loads its view data. 
        protected E GetEditData(int id)
        {
            // Without a referrer, the Index action URL is stored as the return URL.
            PortalCookie.Set(ConstString.URL_DATA, ConstString.URL_REDIRECT_TO, (Request.UrlReferrer == null) ? Url.Action("Index") : Request.UrlReferrer.ToString());

            // Get the Entity
            E entity = dbEntitySet.Find(id);
            // Load additional view data
            LoadEditViewBags(entity);

            return entity;
        }

        // 
        // Updates the entity With tracking data
        private void UpdateTrackingData(E entity, bool isNew)
        {
            // Forwards to the generic reflection-based overload with T fixed to E.
            UpdateTrackingData<E>(entity, isNew);
        }

        protected int GetCreatePostBackData(E entity, bool? DoNotRedirect)
        {
            // The status message is chosen from the count CreateEntity returns, and that same
            // count goes back to the Create action.
            int recordsAffected = CreateEntity(entity);
            return AddCreateStatusMessage(DoNotRedirect, recordsAffected);
        }

        /// <summary>
        /// Returns this so several select lists can be added in one chained expression.
        /// </summary>
        internal BaseController<E> AddToViewBag(string name, SelectList value)
        {
            ViewData[name] = value;
            return this;
        }

        protected int AddCreateStatusMessage(bool? DoNotRedirect, int recordsAffected)
        {
            // ERROR_INT gives an error and ERROR_INVALID_OBJECT_INT a warning. Any other value is
            // a success count, shown in ViewBag when DoNotRedirect is true and otherwise kept in
            // TempData for the page reached after the redirect.
            if(recordsAffected == ConstString.ERROR_INT) 
                AddToMessage("Error: No record(s) Created!", MessageTypes.Error);
            else if(recordsAffected == ConstString.ERROR_INVALID_OBJECT_INT) 
                AddToMessage("Warning: Some record(s) yet to be filled!", MessageTypes.Warning);
            else if(DoNotRedirect.HasValue && DoNotRedirect.Value == true)
                AddToMessage(recordsAffected + " record(s) Created Successfully!", MessageTypes.Success);
            else 
                AddToMessagePlus(recordsAffected + " record(s) Created Successfully!", MessageTypes.Success);

            return recordsAffected;
        }

        protected int GetEditPostBackData(E entity, bool? DoNotRedirect)
        {
            int recordsAffected = EditEntity(entity);
            return AddEditStatusMessage(DoNotRedirect, recordsAffected);
        }

        protected int AddEditStatusMessage(bool? DoNotRedirect, int recordsAffected)
        {
            // Same mapping as AddCreateStatusMessage, with update wording.
            if(recordsAffected == ConstString.ERROR_INT) 
                AddToMessage("Error: No record(s) Updated!", MessageTypes.Error);
            else if(recordsAffected == ConstString.ERROR_INVALID_OBJECT_INT) 
                AddToMessage("Warning: Some record(s) yet to be filled!", MessageTypes.Warning);
            else if(DoNotRedirect.HasValue && DoNotRedirect.Value == true)
                AddToMessage(recordsAffected + " record(s) Updated Successfully!", MessageTypes.Success);
            else 
                AddToMessagePlus(recordsAffected + " record(s) Updated Successfully!", MessageTypes.Success);

            return recordsAffected;
        }


        // 
        // Helper method for getting pageViewModel
        // Used with the plain entitySet.
        // 
        private PagedViewModel<E> createPageViewModel(GridSortOptions gridSortOptions, int? page, string sortColumn)
        {
            // Moves any message saved in TempData before a redirect into ViewBag, so the list page
            // shows it.
            ShowCurrentMessage();

            // The unexecuted entity set is handed over as the query; the page size is fixed by
            // ConstString.PAGE_SIZE, while the page number and sort options come from the request.
            return new PagedViewModel<E>
            {
                ViewData = this.ViewData,
                Query = dbEntitySet,
                GridSortOptions = gridSortOptions,
                DefaultSortColumn = sortColumn,
                Page = page,
                PageSize = ConstString.PAGE_SIZE
            };
        }

        // 
        // Helper method for getting pageViewModel
        // Used when db query need to be passed instead of plain entitySet
        // 
        private PagedViewModel<E> createPageViewModel(GridSortOptions gridSortOptions, int? page, string sortColumn, DbQuery<E> dbQuery)
        {
            ShowCurrentMessage();

            // Same as the overload above, but pages the supplied query, such as one with Include
            // calls, instead of the plain set.
            return new PagedViewModel<E>
            {
                ViewData = this.ViewData,
                Query = dbQuery,
                GridSortOptions = gridSortOptions,
                DefaultSortColumn = sortColumn,
                Page = page,
                PageSize = ConstString.PAGE_SIZE
            };
        }

        // 
        // Helper method for getting pageViewModel
        // Used general entitySet without any Sorting column specified
        protected PagedViewModel<E> GetPageViewModel(GridSortOptions gridSortOptions, int? page)
        {
            string sortColumn = "Name";  // default column to order by
            return createPageViewModel(gridSortOptions, page, sortColumn);
        }

        // 
        // Helper method for getting pageViewModel
        // Used general entitySet with Sorting column specified
        protected PagedViewModel<E> GetPageViewModel(GridSortOptions gridSortOptions, int? page, string sortColumn)
        {
            return createPageViewModel(gridSortOptions, page, sortColumn);
        }

        // 
        // Helper method for getting pageViewModel
        // Used when instead of entitySet some dbQuery need to be passed with specific Include
        protected PagedViewModel<E> GetPageViewModel(GridSortOptions gridSortOptions, int? page, string sortColumn, DbQuery<E> dbQuery)
        {
            return createPageViewModel(gridSortOptions, page, sortColumn, dbQuery);
        }
        // 
        // Helper method for getting pageViewModel
        // Used when instead of entitySet some dbQuery need to be passed with specific Include, no sorting column is provided, uses default one
        protected PagedViewModel<E> GetPageViewModel(GridSortOptions gridSortOptions, int? page, DbQuery<E> dbQuery)
        {
            return createPageViewModel(gridSortOptions, page, /* default column */ "Name", dbQuery);
        }

        /// <summary>
        /// Pairs a message text with its MessageTypes value as decoded from TempData; the
        /// parameterless form starts with an empty message and MessageTypes.None.
        /// </summary>
        public class CommonMessage 
        {
            public CommonMessage()
            {
                Message = "";
                MessageType = MessageTypes.None;
            }

            public CommonMessage(string message, MessageTypes mType)
            {
                Message = message;
                MessageType = mType;
            }

            private string message;

            public string Message
            {
                get { return message; }
                set { message = value; }
            }

            private MessageTypes messageType;

            public MessageTypes MessageType
            {
                get { return messageType; }
                set { messageType = value; }
            }
        }

        public CommonMessage GetFromMessagePlus()
        {
            // Only the first stored summary is read; each one was written by AddToMessagePlus as
            // the message text, a pipe, and the type's integer value.
            string[] strSummaries = TempData.GetMessageSummary();
            if (strSummaries == null) return null;

            if (strSummaries.Length > 0)
            {

                // For "3 record(s) Deleted Successfully!" stored with Success, element 0 is that
                // sentence and element 1 is the integer text of MessageTypes.Success.
                string[] strSubSummary = strSummaries[0].Split('|');

                int inmtype;
                // A type part that is not a number makes the method return null instead of a
                // message.
                if (int.TryParse(strSubSummary[1], out inmtype))
                {
                    return new CommonMessage(strSubSummary[0], (MessageTypes)inmtype);
                }
            }
            return null;
        }


        public void AddToMessagePlus(string message, MessageTypes mtype)
        {
            // Encodes the type as its integer after a pipe so GetFromMessagePlus can parse it
            // back; TempData keeps the string for the next request, for example after a redirect.
            TempData.AddStatusMessage(message + "|" + (int)mtype);
        }

        public void ShowCurrentMessage()
        {
            CommonMessage oCMessage = GetFromMessagePlus();
            // The decoded message is copied into ViewBag through AddToMessage, so it displays like
            // a message set during this request.
            if (oCMessage != null) AddToMessage(oCMessage.Message, oCMessage.MessageType);
        }


        protected void UpdateTrackingData<T>(T entity, bool isNew)
        {
            // Tracking properties are found by name through reflection, so any entity type works;
            // a property the entity lacks is skipped.
            var property = entity.GetType().GetProperty(ConstString.PROPERTY_MODIFY_BY);
            // Convert.ChangeType converts the user name to the property's type and throws when it
            // cannot.
            if (property != null)
                property.SetValue(entity, Convert.ChangeType(User.Identity.Name, property.PropertyType), null);

            // The modify date is set on both create and edit, while the added date is set only
            // when isNew is true; both use local server time from DateTime.Now.
            property = entity.GetType().GetProperty(ConstString.PROPERTY_MODIFY_DATE);
            if (property != null)
                property.SetValue(entity, Convert.ChangeType(DateTime.Now, property.PropertyType), null);

            property = entity.GetType().GetProperty(ConstString.PROPERTY_ADDED_DATE);
            if (isNew && property != null)
                property.SetValue(entity, Convert.ChangeType(DateTime.Now, property.PropertyType), null);
        }

        // Override this method in the inherited controllers to include other entities in the View
        // For Example the Blogs table has a foreign key to Posts table, so the override method will do
        // return base.UpdateIncludes(dbEntitySet).Include("Blogs");  
        protected virtual IQueryable<E> UpdateIncludes(DbSet<E> dbEntitySet)
        {
            // The base version adds no includes and just exposes the set as IQueryable.
            return dbEntitySet.AsQueryable();
        }
        #endregion

        #region Message Helper

        /// <summary>
        /// Each type writes its own ViewBag key, so one message of each type can show at once. A
        /// later call with the same type replaces the earlier message, and MessageTypes.None sets
        /// nothing.
        /// </summary>
        public void AddToMessage(string message, MessageTypes mtype)
        {
            switch (mtype)
            {
                case MessageTypes.Success:
                    // Use this for adding a success message
                    ViewBag.successbox = message;
                    break;
                case MessageTypes.Warning:
                    // Use this for adding a warning message
                    ViewBag.warningbox = message;
                    break;
                case MessageTypes.Error:
                    // Use this for adding an error message
                    ViewBag.errormsgbox = message;
                    break;
            }
        }
        #endregion
    }
}
