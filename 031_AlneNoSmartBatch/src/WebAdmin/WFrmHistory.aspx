<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmHistory" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>History</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="_ctl0" runat="server">
<uc:TopNav ID="b" runat="server" />
<asp:RadioButtonList ID="rbListObjects" runat="server" RepeatDirection="Horizontal">
	<asp:ListItem Selected="True">Operations</asp:ListItem>
	<asp:ListItem>Steps</asp:ListItem>
	<asp:ListItem>Jobs</asp:ListItem>
</asp:RadioButtonList>
<asp:RadioButtonList ID="rbDateSelect" runat="server" RepeatDirection="Horizontal">
	<asp:ListItem Selected="True">All dates</asp:ListItem>
	<asp:ListItem>Starting with</asp:ListItem>
	<asp:ListItem>On</asp:ListItem>
</asp:RadioButtonList>
<asp:TextBox ID="txtStartWith" runat="server" CssClass="TextBox" />
<asp:Label ID="Label1" runat="server" Text="Name filter (regular expression):" />
<asp:TextBox ID="txtFilter" runat="server" CssClass="TextBox" />
<asp:DataGrid ID="dgHistory" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader" OnItemDataBound="dgHistory_ItemDataBound" OnPreRender="dgHistory_PreRender" OnPageIndexChanged="dgHistory_PageIndexChanged" OnSortCommand="dgHistory_SortCommand">
	<Columns>
		<asp:TemplateColumn><ItemTemplate><asp:Label ID="lblInstanceId" runat="server" Text='<%# Eval("InstanceId") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="DateTime" HeaderText="Date" SortExpression="DateTime" />
		<asp:TemplateColumn HeaderText="Computer" SortExpression="Computer"><ItemTemplate><asp:Label ID="lblComputer" runat="server" Text='<%# Eval("Computer") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Job" HeaderText="Job" SortExpression="Job" />
		<asp:BoundColumn DataField="Step" HeaderText="Step" SortExpression="Step" />
		<asp:BoundColumn DataField="Operation" HeaderText="Operation" SortExpression="Operation" />
		<asp:TemplateColumn HeaderText="Event" SortExpression="Event"><ItemTemplate><asp:Label ID="lblEvent" runat="server" Text='<%# Eval("Event") %>' /></ItemTemplate></asp:TemplateColumn>
		<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
		<asp:TemplateColumn HeaderText="Application Log" SortExpression="ApplicationLogFile"><ItemTemplate><asp:Label ID="lblApplication" runat="server" Text='<%# Eval("ApplicationLogFile") %>' /></ItemTemplate></asp:TemplateColumn>
	</Columns>
</asp:DataGrid>
<asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
<asp:Button ID="btnDelete" runat="server" Text="Delete" OnClick="btnDelete_Click" />
<asp:Button ID="btnViewLog" runat="server" Text="View Log" OnClick="btnViewLog_Click" />
</form>
</body>
</html>
