/*
 * A dialog that shows and edits the HTML runbook entry for one object, keyed by application group,
 * object type, object name and category, through a remote IRunbooks service. The parameterised
 * constructors set the object's identity and then call Init, which builds the controls, loads the
 * entry with ListRunbook and adds the group to the title. Choosing another category reloads the
 * entry for that category. OK and Apply save through AddRunbook or UpdateRunbook, and Delete
 * removes the entry. All three first copy the controls into `rd` with PopulateRunbook, and they
 * share the cached `runBook` proxy and the `bAddMode` flag.
 */
using System;
using System.Windows.Forms;
using System.Security.Principal;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;


namespace AlneNo.SmartBatch.SbAdmin
{
    public class FrmRunbook : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        /// <summary>
        /// Cached service proxy, created on first use by GetRunbookObject.
        /// </summary>
        internal IRunbooks runBook = null;
        private string appName;
        private string objectName;
        private string objectType;
        /// <summary>
        /// Category used for lookups; it follows the combo box and starts as "General".
        /// </summary>
        private string category = "General";
        /// <summary>
        /// Set while ListRunbook runs, so that a SelectedIndexChanged raised by its own combo
        /// changes returns at once instead of recursing.
        /// </summary>
        private bool bReentry = false;
        /// <summary>
        /// True when the form was opened with a null object name; it sends saves to AddRunbook
        /// until one add succeeds.
        /// </summary>
        private bool bAddMode = false;
        private TreeView tv;
        private ListView lv;
        /// <summary>
        /// The entry loaded from the service, or built by PopulateRunbook; btnOk_Click adds when it
        /// is null and updates otherwise.
        /// </summary>
        private RunbookData rd;
        private bool bInUpdateCb = false;
        private System.Windows.Forms.GroupBox gbRunbook;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnApply;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnCancel;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnOk;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label1;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel label2;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtObjectType;
        private ComponentFactory.Krypton.Toolkit.KryptonTextBox txtObjectName;
        private HelpProvider hlpRunbookHtml;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblLastMod;
        private ComponentFactory.Krypton.Toolkit.KryptonLabel lblCategory;
        private ComponentFactory.Krypton.Toolkit.KryptonComboBox cbCategory;
        private Microsoft.ConsultingServices.HtmlEditor.HtmlEditorControl htmlRunbook;
        internal ComponentFactory.Krypton.Toolkit.KryptonButton btnDelete;
		private ComponentFactory.Krypton.Toolkit.KryptonPalette kryptonPalette1;
        private ToolTip ttRunbook;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds only the controls: it does not call Init, so no entry is loaded and `appName`
        /// stays unset.
        /// </summary>
        public FrmRunbook()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            btnApply.Enabled = true;
        }

        private void InitializeForm()
        {
            InitializeComponent();
            // This overwrites any application name a constructor stored earlier, so loading and
            // the title use FrmMain.CurrentAppName.
            appName = FrmMain.CurrentAppName;
            AdminHelp.SetHelp(this, hlpRunbookHtml, Enum.GetName(typeof(HelpTopics), HelpTopics.hlpRunbookHtml));
        }

        private void Init()
        {
            InitializeForm();
            ListRunbook();
            this.Text += " - Application Group: " + appName;
        }

        /// <summary>
        /// Takes the object from the main window's selection. The type is the first word of the
        /// list view's first column header, so a header "Job Name" gives "Job", and the name is the
        /// selected list item's text. Without a list selection, or a tree node whose Tag is an
        /// INode, both fall back to "Main".
        /// </summary>
        public FrmRunbook(string appName, TreeView tvMain, ListView lvMain)
        {
            tv = tvMain;
            lv = lvMain;
            if (lv.SelectedItems.Count == 0 || tv.SelectedNode == null || !(tv.SelectedNode.Tag is INode))
            {
                objectName = "Main";
                objectType = "Main";
            }
            else
            {
                string[] sType = lv.Columns[0].Text.Split(' ');
                if (sType == null || sType.Length == 0)
                {
                    objectType = tv.SelectedNode.Text;
                }
                else
                {
                    objectType = sType[0];
                }
                objectName = lv.SelectedItems[0].Text;
            }
			this.appName = appName;
            Init();
            btnApply.Enabled = true;
        }

        public FrmRunbook(string appName, string objectType, string objectName)
        {
            this.objectType = objectType;
            this.objectName = objectName;
            this.appName = appName;
            Init();
            btnApply.Enabled = true;
        }

        /// <summary>
        /// Copies the form into `rd`, creating it if needed. The name and type come from the
        /// read-only text boxes rather than the fields, and ModUser is the Windows account of the
        /// current process.
        /// </summary>
        private void PopulateRunbook()
        {
            if (rd == null)
            {
                rd = new RunbookData();
            }
            rd.AppName = appName;
            rd.ObjectName = txtObjectName.Text;
            rd.ObjectType = txtObjectType.Text;
            rd.Category = cbCategory.Text;
            rd.UserText = htmlRunbook.BodyHtml;
            rd.ModUser = WindowsIdentity.GetCurrent().Name;
        }

        private void ListRunbook()
        {
            if (bReentry)
            {
                return;
            }
            bReentry = true;
            try
            {
                // A null name means a new entry, so saves go through AddRunbook.
                if (objectName == null)
                {
                    bAddMode = true;
                }

                this.Text = "New Runbook";
                txtObjectName.Text = objectName;
                txtObjectType.Text = objectType;

                runBook = GetRunbookObject();
                rd = runBook.Item(appName, objectName, objectType, category);

                // An entry counts as found only if its ObjectName is non-blank; otherwise the
                // editor is cleared, although `rd` may still hold the returned object.
                if (rd != null && (rd.ObjectName != null && rd.ObjectName.Trim().Length > 0))
                {
                    txtObjectName.Text = rd.ObjectName;
                    txtObjectType.Text = rd.ObjectType;

                    try
                    {
                        htmlRunbook.BodyHtml = rd.UserText;
                    }
                    catch (ArgumentException)
                    {
                        htmlRunbook.BodyHtml = rd.UserText;
                    }

                    // User and date are kept in the Tag and shown as a tooltip by
                    // lblLastMod_Click.
                    lblLastMod.Tag = rd.ModUser + ", " + rd.ModDate;
                }
                else
                {
                    htmlRunbook.BodyHtml = "";
                }

                cbCategory.Items.Clear();
                string[] sCat = runBook.Categories(appName);
                cbCategory.BeginUpdate();
                for (int i=0; i < sCat.Length; i++)
                {
                    cbCategory.Items.Add(sCat[i]);
                }
                cbCategory.EndUpdate();

                // Selection order: the entry's own category if it is in the list, else the current
                // `category`, else nothing. For example, with entry category "Ops" missing from
                // the list, and "General" both current and listed, "General" is selected.
                int idx = rd != null ? cbCategory.FindStringExact(rd.Category) : -1;
                cbCategory.Enabled = false;
                if (idx >= 0)
                {
                    cbCategory.SelectedIndex = idx;
                }
                else
                {
                    idx = cbCategory.FindStringExact(category);
                    if (idx >= 0)
                    {
                        cbCategory.SelectedIndex = idx;
                    }
                }

                // With no categories from the service, the box still shows "General", so the
                // blank-category check in the save paths passes.
                if (cbCategory.Items.Count == 0)
                {
                    cbCategory.Text = "General";
                }
                cbCategory.Enabled = true;
                btnApply.Enabled = true;
            }
            finally
            {
                bReentry = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRunbook));
            this.gbRunbook = new System.Windows.Forms.GroupBox();
            this.htmlRunbook = new Microsoft.ConsultingServices.HtmlEditor.HtmlEditorControl();
            this.cbCategory = new ComponentFactory.Krypton.Toolkit.KryptonComboBox();
            this.kryptonPalette1 = new ComponentFactory.Krypton.Toolkit.KryptonPalette(this.components);
            this.lblCategory = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtObjectType = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.txtObjectName = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.label2 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.label1 = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.btnApply = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnCancel = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.hlpRunbookHtml = new System.Windows.Forms.HelpProvider();
            this.btnDelete = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.lblLastMod = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.ttRunbook = new System.Windows.Forms.ToolTip(this.components);
            this.gbRunbook.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbCategory)).BeginInit();
            this.SuspendLayout();
            // 
            // gbRunbook
            // 
            this.gbRunbook.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbRunbook.Controls.Add(this.htmlRunbook);
            this.gbRunbook.Controls.Add(this.cbCategory);
            this.gbRunbook.Controls.Add(this.lblCategory);
            this.gbRunbook.Controls.Add(this.txtObjectType);
            this.gbRunbook.Controls.Add(this.txtObjectName);
            this.gbRunbook.Controls.Add(this.label2);
            this.gbRunbook.Controls.Add(this.label1);
            this.gbRunbook.Location = new System.Drawing.Point(8, 3);
            this.gbRunbook.Name = "gbRunbook";
            this.gbRunbook.Size = new System.Drawing.Size(667, 366);
            this.gbRunbook.TabIndex = 0;
            this.gbRunbook.TabStop = false;
            this.gbRunbook.Text = "Run book instructions";
            // 
            // htmlRunbook
            // 
            this.htmlRunbook.InnerText = null;
            this.htmlRunbook.Location = new System.Drawing.Point(11, 75);
            this.htmlRunbook.Name = "htmlRunbook";
            this.htmlRunbook.Size = new System.Drawing.Size(650, 285);
            this.htmlRunbook.TabIndex = 7;
            this.htmlRunbook.ToolbarDock = System.Windows.Forms.DockStyle.Top;
            this.htmlRunbook.ToolbarVisible = true;
            // 
            // cbCategory
            // 
            this.cbCategory.DropDownWidth = 193;
            this.cbCategory.Location = new System.Drawing.Point(419, 24);
            this.cbCategory.MaxLength = 32;
            this.cbCategory.Name = "cbCategory";
			this.cbCategory.Palette = this.kryptonPalette1;
			this.cbCategory.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparkleBlue;
            this.cbCategory.Size = new System.Drawing.Size(195, 21);
            this.cbCategory.Sorted = true;
            this.cbCategory.TabIndex = 6;
            this.cbCategory.SelectedIndexChanged += new System.EventHandler(this.cbCategory_SelectedIndexChanged);
            // 
            // kryptonPalette1
            // 
			this.kryptonPalette1.Common.StateCommon.Border.DrawBorders = ((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders)((((ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Top | ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Bottom)
						| ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Left)
						| ComponentFactory.Krypton.Toolkit.PaletteDrawBorders.Right)));
			this.kryptonPalette1.Common.StateCommon.Border.Width = 1;
            // 
            // lblCategory
            // 
            this.lblCategory.Location = new System.Drawing.Point(354, 24);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(63, 20);
            this.lblCategory.TabIndex = 5;
            this.lblCategory.Values.Text = "Category:";
            // 
            // txtObjectType
            // 
            this.txtObjectType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtObjectType.Location = new System.Drawing.Point(95, 49);
            this.txtObjectType.MaxLength = 32;
            this.txtObjectType.Name = "txtObjectType";
			this.txtObjectType.Palette = this.kryptonPalette1;
			this.txtObjectType.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparkleBlue;
            this.txtObjectType.ReadOnly = true;
            this.txtObjectType.Size = new System.Drawing.Size(250, 20);
            this.txtObjectType.TabIndex = 3;
            // 
            // txtObjectName
            // 
            this.txtObjectName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtObjectName.Location = new System.Drawing.Point(95, 24);
            this.txtObjectName.MaxLength = 32;
            this.txtObjectName.Name = "txtObjectName";
			this.txtObjectName.Palette = this.kryptonPalette1;
			this.txtObjectName.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.SparkleBlue;
            this.txtObjectName.ReadOnly = true;
            this.txtObjectName.Size = new System.Drawing.Size(250, 20);
            this.txtObjectName.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 20);
            this.label2.TabIndex = 1;
            this.label2.Values.Text = "Object Type:";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 20);
            this.label1.TabIndex = 0;
            this.label1.Values.Text = "Object Name:";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(587, 376);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 3;
            this.btnApply.Values.Text = "Apply";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(507, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Values.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(345, 376);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Values.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(426, 376);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 25);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Values.Text = "Delete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // lblLastMod
            // 
            this.lblLastMod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblLastMod.Location = new System.Drawing.Point(8, 382);
            this.lblLastMod.Name = "lblLastMod";
            this.lblLastMod.Size = new System.Drawing.Size(22, 18);
            this.lblLastMod.TabIndex = 80;
            this.lblLastMod.Values.Image = ((System.Drawing.Image)(resources.GetObject("lblLastMod.Values.Image")));
            this.lblLastMod.Values.Text = "";
            this.lblLastMod.Click += new System.EventHandler(this.lblLastMod_Click);
            // 
            // FrmRunbook
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(681, 406);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblLastMod);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbRunbook);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmRunbook";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Run book";
            this.gbRunbook.ResumeLayout(false);
            this.gbRunbook.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbCategory)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Creates the remoting proxy from the URL that Remote.Url gives for "Runbooks" once, then
        /// returns the cached one.
        /// </summary>
        internal IRunbooks GetRunbookObject()
        {
            if (runBook == null)
            {
                runBook = (IRunbooks)Activator.GetObject(typeof(IRunbooks), Remote.Url("Runbooks"));
            }
            return runBook;
        }

        private bool AddRunbook()
        {
            try
            {
                // A blank category is refused with message 1001 before any service call.
                if (cbCategory.Text.Trim().Length == 0)
                {
                    MessageBox.Show(Msg.GetMsg(1001, "Category"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                runBook = GetRunbookObject();
                if (rd == null)
                {
                    rd = new RunbookData();
                }

                PopulateRunbook();

                runBook.Add(rd);
                // After a successful add, later saves go to UpdateRunbook.
                bAddMode = false;
            }
            catch (Exception e)
            {
                // Service errors are reported against the object name and return false, so OK
                // keeps the dialog open.
                RemoteRequest.ProcessError(rd.ObjectName, e);
                return false;
            }
            return true;
        }

        private bool UpdateRunbook()
        {

			runBook = GetRunbookObject();
            try
            {
                if (cbCategory.Text.Trim().Length == 0)
                {
                    MessageBox.Show(Msg.GetMsg(1001, "Category"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // In add mode the whole save is delegated to AddRunbook, which repeats the
                // category check.
                if (bAddMode)
                {
                    return AddRunbook();
                }
                else
                {
                    PopulateRunbook();

                    runBook.Update(rd);
                    // Keeps `objectName` in step with the saved entry.
                    objectName = txtObjectName.Text;
                }
            }
            catch (Exception e)
            {
                RemoteRequest.ProcessError(rd.ObjectName, e);
                return false;
            }
            return true;

        }
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            bool bClose = false;
            // `btnApply` is enabled by every constructor and by ListRunbook. The dialog closes
            // only when the add or update returns true.
            if (btnApply.Enabled)
            {
                if (rd == null)
                {
                    bClose = AddRunbook();
                }
                else
                {
                    bClose = UpdateRunbook();
                }
            }
            else
            {
                bClose = true;
            }
            if (bClose)
            {
                this.Close();
            }
        }

        private void btnApply_Click(object sender, System.EventArgs e)
        {
            // Saves without closing; any failure has already been shown inside UpdateRunbook.
            UpdateRunbook();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void cbCategory_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Blank selections are ignored, and `bInUpdateCb` stops a nested change from starting
            // another reload while this one runs.
            if (cbCategory.Text.Trim().Length == 0)
            {
                return;
            }
            if (bInUpdateCb)
            {
                return;
            }
            category = cbCategory.Text;
            bInUpdateCb = true;
            ListRunbook();
            bInUpdateCb = false;
        }

        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            runBook = GetRunbookObject();
            try
            {
                if (cbCategory.Text.Trim().Length == 0)
                {
                    MessageBox.Show(Msg.GetMsg(1001, "Category"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Fills `rd` from the controls first, so the delete uses the category and object
                // shown on the form. `rd` stays non-null afterwards, so a later OK takes the
                // update path.
                PopulateRunbook();
                runBook.Delete(rd);
                htmlRunbook.BodyHtml = String.Empty;
            }
            catch (Exception ex)
            {
                RemoteRequest.ProcessError(rd.ObjectName, ex);
            }
        }

        private void lblLastMod_Click(object sender, System.EventArgs e)
        {
            if (lblLastMod.Tag != null)
            {
                // The tooltip appears at the label's position relative to the form for 3000 ms;
                // before any entry loads, the Tag is null and nothing is shown.
                ttRunbook.Show(lblLastMod.Tag.ToString(), this, lblLastMod.Location.X, lblLastMod.Location.Y, 3000);
            }
        }
    }
}
