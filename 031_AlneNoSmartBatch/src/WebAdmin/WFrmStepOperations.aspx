<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmStepOperations" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Step Operations</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<uc:TopNav ID="b" runat="server" />
Operations of step <asp:Label ID="lblStep" runat="server" CssClass="scrnLabel" />
<asp:DataGrid ID="dgStepOperations" runat="server" CssClass="Grid" AutoGenerateColumns="False" HeaderStyle-CssClass="GridHeader">
	<Columns>
		<asp:BoundColumn DataField="Name" HeaderText="Operation" />
	</Columns>
</asp:DataGrid>
<asp:HyperLink ID="lnkBack" runat="server" Text="Back" />
</form>
</body>
</html>
