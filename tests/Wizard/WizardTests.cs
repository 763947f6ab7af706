/*
 * Walks the setup wizard on the Ui thread. A test picks an option on the start page, steps with
 * Next, and checks the current page, its summary, and how Cancel and Finish close the form. Page
 * and Summary read the wizard's private page list and its index.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using AlneNo.SmartBatch.DatabaseMigration;
using Telerik.WinControls.UI;
using Xunit;

namespace SmartBatch.Tests.Wizard
{
	public class WizardTests
	{
		static FrmWizMain Start(int option)
		{
			FrmWizMain.showMessage = true;
			FrmWizMain wizard = new FrmWizMain();
			wizard.Show();
			// The start page's list chooses the path: options 0, 1 and 2 lead to the
			// default-install, SQL-identification and previous-database pages.
			Ui.Field<RadListControl>(Page(wizard), "lbWizard").SelectedIndex = option;
			return wizard;
		}

		static IFrmWizard Page(FrmWizMain wizard)
		{
			return (IFrmWizard)Ui.Field<ArrayList>(wizard, "wizForms")[Ui.Field<int>(wizard, "current")];
		}

		static string[] Summary(FrmWizMain wizard)
		{
			RadListControl summary = Ui.Field<RadListControl>(Page(wizard), "lbSummary");
			string[] lines = new string[summary.Items.Count];
			for (int i = 0; i < lines.Length; i++)
				lines[i] = summary.Items[i].Text;
			return lines;
		}

		[Theory]
		[InlineData(0, typeof(FrmWizDefaultInstall), "Complete the wizard.")]
		[InlineData(1, typeof(FrmWizIdentifySql), "Complete the wizard and start the SmartBatch Database Manager.")]
		[InlineData(2, typeof(FrmWizPreviousDb), "Complete the wizard and start the SmartBatch Database Manager.")]
		public void EachOptionLeadsThroughItsPageToItsSummary(int option, System.Type page, string firstLine)
		{
			Ui.Run(() =>
			{
				// Every message box raised along the way is answered Yes first and then OK.
				using (new Dialogs(DialogResult.Yes))
				using (FrmWizMain wizard = Start(option))
				{
					Ui.Click(wizard.btnNext);
					Assert.IsType(page, Page(wizard));
					// The page's panel must be placed inside the wizard form itself.
					Assert.Contains(Page(wizard).PanelWiz, wizard.Controls.Cast<Control>());
					Ui.Click(wizard.btnNext);
					Assert.IsType<FrmWizFinish>(Page(wizard));
					Assert.Equal("Finish", wizard.btnNext.Text);
					Assert.Equal(3, Summary(wizard).Length);
					Assert.Equal(firstLine, Summary(wizard)[0]);
				}
			});
		}

		[Fact]
		public void BackAndAnotherOptionRebuildThePagesAndOnlyFinishClosesWithoutAsking()
		{
			Ui.Run(() =>
			{
				// This wizard is not in a using block, because the Finish click must dispose it.
				FrmWizMain wizard = Start(0);
				Ui.Click(wizard.btnNext);
				Ui.Click(Ui.Field<Button>(wizard, "btnBack"));
				Assert.IsType<FrmWizStart>(Page(wizard));
				// Choosing option 2 after Back rebuilds the pages, so Next now leads to
				// FrmWizPreviousDb.
				Ui.Field<RadListControl>(Page(wizard), "lbWizard").SelectedIndex = 2;
				Ui.Click(wizard.btnNext);
				FrmWizPreviousDb previous = Assert.IsType<FrmWizPreviousDb>(Page(wizard));
				// With the Database Manager unchecked, the first summary line no longer mentions
				// starting it.
				previous.chkRunDbMgr.Checked = false;
				Ui.Click(wizard.btnNext);
				Assert.Equal("Complete the wizard.", Summary(wizard)[0]);

				using (Dialogs dialogs = new Dialogs(DialogResult.No))
				{
					Ui.Click(Ui.Field<Button>(wizard, "btnCancel"));
					// Cancel asks once, and answering No leaves the wizard open.
					Assert.Equal(new[] { "Are you sure you want to exit the wizard?" }, dialogs.Texts);
					Assert.True(wizard.Visible);

					// On the last page Next is Finish, and it closes the wizard without another
					// message box.
					Ui.Click(wizard.btnNext);
					Assert.Single(dialogs.Texts);
					Assert.True(wizard.IsDisposed);
				}
			});
		}
	}
}
