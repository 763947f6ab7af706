<%@ Control Language="C#" Inherits="AlneNo.SmartBatch.WebAdmin.TopNav" %>
<div class="TopNav">
	<asp:HyperLink runat="server" NavigateUrl="~/WFrmStatus.aspx" Text="Status" />
	<asp:HyperLink runat="server" NavigateUrl="~/WFrmHistory.aspx" Text="History" />
	<asp:PlaceHolder ID="phAdmin" runat="server">
		<asp:HyperLink runat="server" NavigateUrl="~/WFrmJobs.aspx" Text="Jobs" />
		<asp:HyperLink runat="server" NavigateUrl="~/WFrmSteps.aspx" Text="Steps" />
		<asp:HyperLink runat="server" NavigateUrl="~/WFrmOperations.aspx" Text="Operations" />
		<asp:HyperLink runat="server" NavigateUrl="~/WFrmParameters.aspx" Text="Parameters" />
		<asp:HyperLink runat="server" NavigateUrl="~/WFrmReportList.aspx" Text="Reports" />
	</asp:PlaceHolder>
	<asp:HyperLink runat="server" NavigateUrl="~/gtLaunchPad/Main.aspx" Text="Launch Pad" />
	<asp:HyperLink runat="server" NavigateUrl="~/WFrmSubmitWizard.aspx" Text="Submit" />
	<asp:HyperLink runat="server" NavigateUrl="~/WFrmSubmitted.aspx" Text="Submitted" />
	<asp:HyperLink runat="server" NavigateUrl="~/WFrmViewOutput.aspx" Text="Output" />
	<asp:HyperLink runat="server" NavigateUrl="~/Default.aspx" Text="Log on" />
	<span class="TopNavInfo">Application group: <asp:Label ID="lblAppGroup" runat="server" />
		Computer: <asp:Label ID="lblComputer" runat="server" /></span>
</div>
<asp:Label ID="Message" runat="server" CssClass="Message" EnableViewState="false" />
