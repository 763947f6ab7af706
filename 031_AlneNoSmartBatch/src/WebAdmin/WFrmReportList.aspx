<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmReportList" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Reports</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:ListBox ID="lstReports" runat="server" Rows="10" CssClass="TextBox" /><br />
<asp:Button ID="btnSelect" runat="server" Text="Select" OnClick="btnSelect_Click" />
</form>
</body>
</html>
