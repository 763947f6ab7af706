<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmSubmitted" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Submitted Items</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="topNav" runat="server" />
<asp:DataGrid ID="dgSubmitted" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:BoundColumn DataField="ObjectType" HeaderText="Type" SortExpression="ObjectType" />
		<asp:BoundColumn DataField="ObjectName" HeaderText="Name" SortExpression="ObjectName" />
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:BoundColumn DataField="NextRunDate" HeaderText="Next Run" SortExpression="NextRunDate" />
	</Columns>
</asp:DataGrid>
</form>
</body>
</html>
