<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmJobSteps" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Job Steps</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:Label ID="lblStep" runat="server" Text="Steps of job" CssClass="scrnLabel" /> <asp:Label ID="lblJob" runat="server" />
<asp:DataGrid ID="dgJobStep" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:TemplateColumn HeaderText="Step"><ItemTemplate><asp:HyperLink ID="lnkName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:HyperLink ID="lnkStep" runat="server" NavigateUrl="WFrmJobs.aspx" Text="Back to jobs" />
</form>
</body>
</html>
