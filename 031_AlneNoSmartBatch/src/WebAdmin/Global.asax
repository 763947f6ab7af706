<%@ Application Inherits="AlneNo.SmartBatch.WebAdmin.Global" Language="C#" %>
