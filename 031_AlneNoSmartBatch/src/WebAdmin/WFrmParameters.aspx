<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmParameters" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Parameters</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:DataGrid ID="dgParameters" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:BoundColumn DataField="Name" HeaderText="Name" SortExpression="Name" />
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:TemplateColumn HeaderText="Value" SortExpression="Value"><ItemTemplate><asp:Label ID="lblValue" runat="server" Text='<%# Eval("Value") %>' /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
</form>
</body>
</html>
