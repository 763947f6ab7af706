<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmViewOutput" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Output Files</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:DataGrid ID="dgFileAccess" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader" OnItemDataBound="dgFileAccess_ItemDataBound" OnSortCommand="dgFileAccess_SortCommand" OnPageIndexChanged="dgFilesAccess_PageIndexChanged">
	<Columns>
		<asp:BoundColumn DataField="DateTime" HeaderText="Date" SortExpression="DateTime" />
		<asp:TemplateColumn HeaderText="File" SortExpression="Path"><ItemTemplate><asp:Label ID="lblFile" runat="server" Text='<%# Eval("Path") %>' ToolTip='<%# Eval("Path") %>' /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
</form>
</body>
</html>
