<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmJobs" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Jobs</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:DataGrid ID="dgJobs" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Name" SortExpression="Name"><ItemTemplate><asp:HyperLink ID="lnkJobName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:TemplateColumn HeaderText="Enabled" SortExpression="Enabled"><ItemTemplate><asp:Label ID="lblEnabled" runat="server" Text='<%# Eval("Enabled") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="NextRunDate" HeaderText="Next Run" SortExpression="NextRunDate" />
	</Columns>
</asp:DataGrid>
<asp:Button ID="btnExecute" runat="server" Text="Execute" OnClick="btnExecute_Click" />
<asp:Button ID="btnEnable" runat="server" Text="Enable" OnClick="btnEnable_Click" />
<asp:Button ID="btnDisable" runat="server" Text="Disable" OnClick="btnDisable_Click" />
</form>
</body>
</html>
