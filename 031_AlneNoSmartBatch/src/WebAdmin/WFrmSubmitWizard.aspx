<%@ Page Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.WFrmSubmitWizard" %>
<%@ Register TagPrefix="uc" TagName="TopNav" Src="~/TopNav.ascx" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="cc1" %>
<!DOCTYPE html>
<html>
<head runat="server">
	<title>Submit</title>
	<link href="Styles.css" rel="stylesheet" type="text/css" />
	<script type="text/javascript" src="Scripts.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:TopNav ID="b" runat="server" />
<asp:Wizard ID="wizSubmit" runat="server" HeaderText="Submit Wizard" DisplayCancelButton="True" DisplaySideBar="False" FinishCompleteButtonText="Submit"
	OnFinishButtonClick="wizSubmit_FinishButtonClick" OnNextButtonClick="wizSubmit_NextButtonClick" OnPreviousButtonClick="wizSubmit_PreviousButtonClick"
	OnCancelButtonClick="wizSubmit_CancelButtonClick" OnSideBarButtonClick="wizSubmit_SideBarButtonClick">
	<WizardSteps>
		<asp:WizardStep ID="stepSelect" runat="server" Title="Select">
			<asp:DataGrid ID="dgObjects" runat="server" CssClass="Grid" AutoGenerateColumns="False" AllowPaging="True" AllowSorting="True" PageSize="20" HeaderStyle-CssClass="GridHeader" OnPageIndexChanged="dgObjects_PageIndexChanged" OnSortCommand="dgObjects_SortCommand" OnItemDataBound="dgObjects_ItemDataBound">
				<Columns>
					<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkSelect" runat="server" /></ItemTemplate></asp:TemplateColumn>
					<asp:TemplateColumn HeaderText="Name" SortExpression="ObjectName"><ItemTemplate><asp:Label ID="lblObjectName" runat="server" Text='<%# Eval("ObjectName") %>' /></ItemTemplate></asp:TemplateColumn>
					<asp:TemplateColumn HeaderText="Type" SortExpression="ObjectType"><ItemTemplate><asp:Label ID="lblObjectType" runat="server" Text='<%# Eval("ObjectType") %>' /></ItemTemplate></asp:TemplateColumn>
					<asp:BoundColumn DataField="Description" HeaderText="Description" SortExpression="Description" />
				</Columns>
			</asp:DataGrid>
		</asp:WizardStep>
		<asp:WizardStep ID="stepSchedule" runat="server" Title="Schedule">
			<asp:UpdatePanel ID="UpdatePanel1" runat="server">
				<ContentTemplate>
					<asp:Label ID="Label3" runat="server" CssClass="scrnLabel" Text="When should it run?" /><br />
					<asp:CheckBox ID="chkScheduleName" runat="server" Text="Use a schedule" AutoPostBack="True" OnCheckedChanged="chkScheduleName_CheckedChanged" />
					<cc1:MutuallyExclusiveCheckBoxExtender ID="chkScheduleName_MutuallyExclusiveCheckBoxExtender" runat="server" TargetControlID="chkScheduleName" Key="Schedule" />
					<asp:CheckBox ID="chkDayAndTime" runat="server" Text="Run on a day and time" AutoPostBack="True" OnCheckedChanged="chkScheduleName_CheckedChanged" />
					<cc1:MutuallyExclusiveCheckBoxExtender ID="chkDayAndTime_MutuallyExclusiveCheckBoxExtender" runat="server" TargetControlID="chkDayAndTime" Key="Schedule" /><br />
					<asp:Label ID="lblName" runat="server" CssClass="scrnLabel" Text="Schedule:" Visible="False" />
					<asp:DropDownList ID="ddlSchedules" runat="server" Visible="False" /><br />
					<asp:Label ID="lblRunOnDay" runat="server" CssClass="scrnLabel" Text="Run on:" Visible="False" />
					<asp:DropDownList ID="ddlDay" runat="server" Visible="False">
						<asp:ListItem>Sunday</asp:ListItem><asp:ListItem>Monday</asp:ListItem><asp:ListItem>Tuesday</asp:ListItem><asp:ListItem>Wednesday</asp:ListItem>
						<asp:ListItem>Thursday</asp:ListItem><asp:ListItem>Friday</asp:ListItem><asp:ListItem>Saturday</asp:ListItem>
					</asp:DropDownList>
					<asp:Label ID="lblRunTime" runat="server" CssClass="scrnLabel" Text="at" Visible="False" />
					<asp:TextBox ID="txtHour" runat="server" CssClass="TextBoxTime" MaxLength="2" Visible="False" />
					<asp:Label ID="lblTimeSep" runat="server" Text=":" Visible="False" />
					<asp:TextBox ID="txtMinute" runat="server" CssClass="TextBoxTime" MaxLength="2" Visible="False" />
					<asp:DropDownList ID="ddlAmPm" runat="server" Visible="False"><asp:ListItem>AM</asp:ListItem><asp:ListItem>PM</asp:ListItem></asp:DropDownList>
					<asp:RangeValidator ID="rvHours" runat="server" ControlToValidate="txtHour" Type="Integer" MinimumValue="1" MaximumValue="12" ErrorMessage="The hour is 1 to 12." Enabled="False" />
					<asp:RangeValidator ID="rvMinutes" runat="server" ControlToValidate="txtMinute" Type="Integer" MinimumValue="0" MaximumValue="59" ErrorMessage="The minute is 0 to 59." EnableClientScript="False" />
				</ContentTemplate>
			</asp:UpdatePanel>
		</asp:WizardStep>
		<asp:WizardStep runat="server" Title="Parameters">
			<asp:Table ID="tblParams" runat="server" />
		</asp:WizardStep>
		<asp:WizardStep runat="server" Title="Name">
			<asp:Label ID="Label4" runat="server" CssClass="scrnLabel" Text="Name:" />
			<asp:TextBox ID="txtName" runat="server" CssClass="TextBox" MaxLength="32" />
		</asp:WizardStep>
		<asp:WizardStep ID="stepFinish" runat="server" Title="Finish" StepType="Finish">
			<asp:Label ID="Label5" runat="server" CssClass="scrnLabel" Text="Summary" /><br />
			<asp:Label ID="lblSummary" runat="server" />
		</asp:WizardStep>
	</WizardSteps>
</asp:Wizard>
</form>
</body>
</html>
