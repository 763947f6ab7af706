<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head>
	<title>Error</title>
	<link href="<%= ResolveUrl("~/Styles.css") %>" rel="stylesheet" type="text/css" />
</head>
<body>
	<p class="Message">The request could not be completed.</p>
	<p><%= Server.GetLastError() == null ? "" : HttpUtility.HtmlEncode(Server.GetLastError().GetBaseException().Message) %></p>
	<p><a href="<%= ResolveUrl("~/Default.aspx") %>">Log on</a></p>
</body>
</html>
