<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.gtLaunchPad.Main" AutoEventWireup="false" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Launch Pad</title>
	<link href="../Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="../Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:DataGrid ID="dgObjects" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowSorting="True" HeaderStyle-CssClass="GridHeader" OnSortCommand="dgOperations_SortCommand">
	<Columns>
		<asp:ButtonColumn CommandName="Select" Text="Submit" />
		<asp:TemplateColumn HeaderText="Name" SortExpression="Name"><ItemTemplate><asp:Label ID="lblName" runat="server" Text='<%# Eval("Name") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Type" SortExpression="Type"><ItemTemplate><asp:Label ID="lblType" runat="server" Text='<%# Eval("Type") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:TemplateColumn HeaderText="Enabled" SortExpression="Enabled"><ItemTemplate><asp:Label ID="lblEnabled" runat="server" Text='<%# Eval("Enabled") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="NextRunDate" HeaderText="Next Run" SortExpression="NextRunDate" />
	</Columns>
</asp:DataGrid>
</form>
</body>
</html>
