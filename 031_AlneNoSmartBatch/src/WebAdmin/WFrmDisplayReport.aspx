<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmDisplayReport" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<%@ Register Assembly="CrystalDecisions.Web" Namespace="CrystalDecisions.Web" TagPrefix="CR" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Report</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<CR:CrystalReportViewer ID="crViewer" runat="server" />
<asp:HyperLink runat="server" NavigateUrl="WFrmReportEntry.aspx" Text="Back" />
</form>
</body>
</html>
