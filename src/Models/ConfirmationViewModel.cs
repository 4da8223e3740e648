/*
 * Holds what BaseController.Delete passes to its Confirmation view: the record id, the action and
 * controller names, and the operation name, all set before the view renders.
 */
using System;
using System.Web;

namespace Mvc3Demo.Models
{
   public class ConfirmationViewModel
    {
        private string action;
        private string controller;
        private string operationName;
        private int id;

        public string Action
        {
          get { return action;}
          set {action = value;}
        }

        public string Controller
        {
          get { return controller; }
          set { controller = value; }
        }

        public string OperationName
        {
          get { return operationName; }
          set { operationName = value; }
        }

        public int Id
        {
          get { return id; }
          set { id = value; }
        }
    }
}
