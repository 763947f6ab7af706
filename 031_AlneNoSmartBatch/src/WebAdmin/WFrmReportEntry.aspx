<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmReportEntry" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Report</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:Label ID="lblReportName" runat="server" CssClass="ReportLabel" />
<asp:Table ID="tableEntry" runat="server" />
<asp:Button ID="btnPrint" runat="server" Text="Print" OnClick="btnPrint_Click" />
<asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
<asp:TextBox ID="txtMessage" runat="server" Visible="False" />
</form>
</body>
</html>
