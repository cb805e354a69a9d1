<%@ Application Codebehind="Global.asax.cs" Inherits="NCMonitorMVC.MvcApplication" Language="C#" %>
