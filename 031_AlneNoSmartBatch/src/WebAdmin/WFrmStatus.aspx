<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmStatus" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Status</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:DataGrid ID="dgStatus" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Status" SortExpression="Status"><ItemTemplate>
			<asp:Image ID="imgStatus" runat="server" /> <asp:Label ID="lblStatus" runat="server" Text='<%# Eval("Status") %>' />
		</ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Computer" HeaderText="Computer" SortExpression="Computer" />
		<asp:TemplateColumn HeaderText="Type" SortExpression="ObjectType"><ItemTemplate><asp:Label ID="lblObjectType" runat="server" Text='<%# Eval("ObjectType") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn HeaderText="Name" SortExpression="ObjectName"><ItemTemplate><asp:Label ID="lblObjectName" runat="server" Text='<%# Eval("ObjectName") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="StatusTime" HeaderText="Status Time" SortExpression="StatusTime" />
		<asp:BoundColumn DataField="NextRunDate" HeaderText="Next Run" SortExpression="NextRunDate" />
		<asp:BoundColumn DataField="StatusDetail" HeaderText="Detail" SortExpression="StatusDetail" />
		<asp:TemplateColumn><ItemTemplate><asp:HyperLink ID="hlnkExecuteFrom" runat="server" Text="Execute from" /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Button ID="btnExecute" runat="server" Text="Execute" OnClick="btnExecute_Click" />
<asp:Button ID="btnHold" runat="server" Text="Hold" OnClick="btnHold_Click" />
<asp:Button ID="btnResume" runat="server" Text="Resume" OnClick="btnResume_Click" />
<asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
<asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
</form>
</body>
</html>
