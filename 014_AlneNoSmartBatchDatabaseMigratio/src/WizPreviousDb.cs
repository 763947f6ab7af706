/*
 * Carries out the wizard option for a database kept from an earlier install: it builds the summary
 * lines and, on Finish, can relaunch the program for an upgrade. Both methods read the page at
 * index 1 of the shared list, which must be a FrmWizPreviousDb.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.DatabaseMigration {
    public class WizPreviousDb {
        private ArrayList wizForms;

        public WizPreviousDb(ArrayList wizForms) {
            this.wizForms = wizForms;
        }

        public string[] Summary() {
            string[] summaryDetail = new string[3];

            FrmWizPreviousDb form1 = (FrmWizPreviousDb)this.wizForms[1];

            if (form1.chkRunDbMgr.Checked)
                summaryDetail[0] = String.Format("Complete the wizard and start the {0} Database Manager.", Application.ProductName);
            else
                summaryDetail[0] = "Complete the wizard.";
            summaryDetail[1] = String.Empty;
            summaryDetail[2] = "Register the database in the Database Manager to update its schema.";

            return summaryDetail;
        }

        /// <summary>
        /// Starts this program again as the Database Manager for an upgrade when the page asks for
        /// it; the wizard ends either way.
        /// </summary>
        public bool Process() {
            // Always true, so FrmWizMain closes the wizard after Finish.
            const bool STOP_PROCESSING = true;

            FrmWizPreviousDb form1 = (FrmWizPreviousDb)this.wizForms[1];
            if (form1.chkRunDbMgr.Checked) {
                FrmWizMain.showMessage = false;
                // Main maps /update to the Database Manager with UpdateInstall set, in a separate
                // process from this wizard.
                System.Diagnostics.Process.Start(Application.ExecutablePath, "/update");
            }

            return STOP_PROCESSING;
        }
    }
}
