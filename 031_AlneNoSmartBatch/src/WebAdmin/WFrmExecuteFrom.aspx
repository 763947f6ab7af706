<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmExecuteFrom" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Execute</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
Execute <asp:Label ID="lblObject" runat="server" CssClass="scrnLabel" /><br />
<asp:CheckBox ID="chkIgnoreDependencies" runat="server" Text="Ignore dependencies" /><br />
<asp:Button ID="btnExecute" runat="server" Text="Execute" OnClick="btnExecute_Click" />
<asp:HyperLink runat="server" NavigateUrl="WFrmStatus.aspx" Text="Back to status" />
</form>
</body>
</html>
