/*
 * Finishes a wizard path that hands database setup to a separate Database Manager. Summary returns
 * three lines describing that step, and Process launches DbMigration.exe from the running
 * executable's folder or reports that it is missing. FrmWizMain.showMessage is cleared before the
 * launch attempt, whether or not it succeeds.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.DatabaseMigration {
    public class WizIdentifySql {
        private ArrayList wizForms;

        public WizIdentifySql(ArrayList wizForms) {
            this.wizForms = wizForms;
        }

        private void SetForm() {
        }

        public string[] Summary() {
            string[] summaryDetail = new string[3];

            FrmWizIdentifySql form1 = (FrmWizIdentifySql)this.wizForms[1];

            summaryDetail[0] = String.Format("Complete the wizard and start the {0} Database Manager.", Application.ProductName);
            summaryDetail[1] = String.Empty;
            summaryDetail[2] = "The Database Manager is used to configure the connection string. ";

            return summaryDetail;
        }

        public bool Process() {
            const bool STOP_PROCESSING = true;

            /* Start the Database Manager */
            string path = Application.ExecutablePath.Substring(0, Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar));
            // The folder is the executable path cut at its last separator, so a program at
            // C:\App\Admin.exe gives C:\App\DbMigration.exe.
            path = Path.Combine(path, "DbMigration.exe");

            // This will prevent the main wizard form from displaying
            // a message when exit is pressed.
            FrmWizMain.showMessage = false;

            if (File.Exists(path)) {
                System.Diagnostics.Process.Start(path);
            }
            else {
                // {0} is inserted twice to put a blank line between the message and the missing
                // path.
                MessageBox.Show(String.Format("Unable to start the Database Manager. The file was not found. {0}{0}{1}", Environment.NewLine, path), Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // True is returned from both branches, including when the file was not found.
            return STOP_PROCESSING;
        }
    }
}
