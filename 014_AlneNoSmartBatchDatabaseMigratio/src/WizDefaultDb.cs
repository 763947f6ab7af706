/*
 * Supplies the closing text and final step for a wizard page whose form list is passed to the
 * constructor; Summary builds three display lines and Process does no work.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DatabaseMigration {
    public class WizDefaultDb {
        private ArrayList wizForms;

        public WizDefaultDb(ArrayList wizForms) {
            this.wizForms = wizForms;
        }

        private void SetForm() {
        }

        public string[] Summary() {
            string[] summaryDetail = new string[3];

            // The form at index 1 must be a FrmWizDefaultInstall, or this cast throws
            // InvalidCastException.
            FrmWizDefaultInstall form1 = (FrmWizDefaultInstall)this.wizForms[1];

            summaryDetail[0] = "Complete the wizard.";
            summaryDetail[1] = String.Format("Note:  The {0} Administrator (client) can be started from:", Application.ProductName);
            // Removing "Corporation" leaves the space before it, so a company name "X Corporation"
            // becomes "X " ahead of the comma.
            summaryDetail[2] = String.Format("Start Menu, All Programs, {0}, {1} Administrator.", Application.CompanyName.Replace("Corporation", ""), Application.ProductName);

            return summaryDetail;
        }

        public bool Process() {
            const bool STOP_PROCESSING = true;

            return STOP_PROCESSING;
        }

    }
}
