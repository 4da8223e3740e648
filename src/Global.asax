<%@ Application Codebehind="Global.asax.cs" Inherits="Mvc3Demo.MvcApplication" Language="C#" %>
