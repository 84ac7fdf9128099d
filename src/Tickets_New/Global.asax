<%@ Application Inherits="Tickets_New.MvcApplication" Language="C#" %>
