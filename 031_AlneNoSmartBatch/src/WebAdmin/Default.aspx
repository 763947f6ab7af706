<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.Default" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Log on</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<table>
	<tr><td class="scrnLabel">User name:</td><td><asp:TextBox ID="txtUser" runat="server" CssClass="TextBox" />
		<asp:RequiredFieldValidator runat="server" ControlToValidate="txtUser" ErrorMessage="Enter your user name." /></td></tr>
	<tr><td class="scrnLabel">Domain:</td><td><asp:TextBox ID="txtDomain" runat="server" CssClass="TextBox" /></td></tr>
	<tr><td class="scrnLabel">Executive Server computer:</td><td><asp:TextBox ID="txtComputer" runat="server" CssClass="TextBox" /></td></tr>
	<tr><td class="scrnLabel">Application group:</td><td><asp:TextBox ID="txtAppName" runat="server" CssClass="TextBox" /></td></tr>
</table>
<asp:Button ID="btnLogon" runat="server" Text="Log on" OnClick="btnLogon_Click" />
</form>
</body>
</html>
