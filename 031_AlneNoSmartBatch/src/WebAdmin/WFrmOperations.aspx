<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmOperations" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Operations</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:Label ID="Label1" runat="server" Text="Operations" CssClass="scrnLabel" /> <asp:Label ID="lblOperation" runat="server" />
<asp:Label ID="Label2" runat="server" /> <asp:Label ID="lblStep" runat="server" />
<asp:DataGrid ID="dgOperations" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Name" SortExpression="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:TemplateColumn HeaderText="Enabled" SortExpression="Enabled"><ItemTemplate><asp:Label ID="lblEnabled" runat="server" Text='<%# Eval("Enabled") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Next Run" SortExpression="NextRunDate"><ItemTemplate><asp:Label ID="lblNextRunDate" runat="server" Text='<%# Eval("NextRunDate") %>' /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Button ID="btnExecute" runat="server" Text="Execute" OnClick="btnExecute_Click" />
<asp:Button ID="btnEnable" runat="server" Text="Enable" OnClick="btnEnable_Click" />
<asp:Button ID="btnDisable" runat="server" Text="Disable" OnClick="btnDisable_Click" />
</form>
</body>
</html>
