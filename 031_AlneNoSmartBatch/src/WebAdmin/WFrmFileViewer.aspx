<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmFileViewer" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Application Log</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Application log file" CssClass="scrnLabel" /><br />
<asp:TextBox ID="txtContents" runat="server" TextMode="MultiLine" ReadOnly="True" Rows="30" Columns="120" /><br />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
</form>
</body>
</html>
