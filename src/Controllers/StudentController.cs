/*
 * Handles Student records with plain Entity Framework CRUD actions, independent of BaseController.
 * Every successful save redirects to Index, and invalid model state redisplays the form with the
 * posted student. One context is created per controller instance and disposed with it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using MVC3Demo.Bll;
using MVC3Demo.Bll.Models;

namespace Mvc3Demo.Controllers
{ 
    public class StudentController : Controller
    {
        private DemoDbContext db = new DemoDbContext();

        //
        // GET: /Student/

        public ViewResult Index()
        {
            // ToList runs the query here, so the view receives loaded objects rather than a live
            // query.
            return View(db.Students.ToList());
        }

        //
        // GET: /Student/Details/5

        public ViewResult Details(int id)
        {
            // Find returns null when no student has this id, and the view then gets a null model.
            Student student = db.Students.Find(id);
            return View(student);
        }

        //
        // GET: /Student/Create

        public ActionResult Create()
        {
            return View();
        } 

        //
        // POST: /Student/Create

        [HttpPost]
        public ActionResult Create(Student student)
        {
            if (ModelState.IsValid)
            {
                db.Students.Add(student);
                db.SaveChanges();
                return RedirectToAction("Index");  
            }

            return View(student);
        }
        
        //
        // GET: /Student/Edit/5
 
        public ActionResult Edit(int id)
        {
            Student student = db.Students.Find(id);
            return View(student);
        }

        //
        // POST: /Student/Edit/5

        [HttpPost]
        public ActionResult Edit(Student student)
        {
            if (ModelState.IsValid)
            {
                // Attaching the posted student as Modified makes SaveChanges update all its mapped
                // columns without loading the row first.
                db.Entry(student).State = EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(student);
        }

        //
        // GET: /Student/Delete/5
 
        public ActionResult Delete(int id)
        {
            // The GET shows the student itself as the confirmation page; the row is removed only
            // by the POST below.
            Student student = db.Students.Find(id);
            return View(student);
        }

        //
        // POST: /Student/Delete/5

        [HttpPost, ActionName("Delete")]
        public ActionResult DeleteConfirmed(int id)
        {            
            Student student = db.Students.Find(id);
            db.Students.Remove(student);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            db.Dispose();
            base.Dispose(disposing);
        }
    }
}
