#region USING DIRECTIVES

using System;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Drawing;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

using Telerik.WinControls.UI;

#endregion


namespace AlneNo.SmartBatch.DatabaseMigration
{
	public partial class FrmCopyManager : RadForm
	{
		/// <summary>
		/// SortedList for the object type last listed. Every Process method replaces it, and the
		/// Copy methods read it by lbCopy row index.
		/// </summary>
		private System.Collections.SortedList	list;				// Holds current list of objects
		private System.Collections.SortedList	listAppGroup;		// Holds current list of objects
		private AlneNo.SmartBatch.Facade.IRunbooks	runbook;			// Facade object
		private string[]						categories;			// Store the list of categories from the Runbook file
		/// <summary>
		/// Objects saved in the current copy run, including runbook entries added by CopyRunbook.
		/// Each Copy button resets it to zero.
		/// </summary>
		private int								count;				// Number of objects copied


		private ReflectionIT.Common.Windows.Forms.WizardHeader WizardHeader1;
		internal System.Windows.Forms.HelpProvider hlpDbMgmtHtml;
		private RadGroupBox radGroupBox1;
		private RadLabel radLabel2;
		private RadLabel radLabel1;
		private RadGroupBox radGroupBox2;
		private RadLabel radLabel4;
		private RadLabel radLabel3;
		private RadLabel radLabel5;
		private RadLabel radLabel6;
		private RadListControl lbObjects;
		private RadButton btnSelectAll;
		private RadButton btnClearAll;
		private RadButton btnCopy;
		private RadButton btnCopyAll;
		private RadButton btnOk;
		private RadButton btnCancel;
		private RadButton btnHelp;
		private RadDropDownList cbAppGroupFrom;
		private RadTextBox txtComputerFrom;
		private RadButton btnRefreshFrom;
		private RadButton btnRefreshTo;
		private RadDropDownList cbAppGroupTo;
		private RadTextBox txtComputerTo;
		private RadLabel radLabel7;
		private RadLabel lblObjectCount;
		private RadListControl lbStatus;
		private RadCheckedListBox lbCopy;
		private System.ComponentModel.IContainer components = null;

		// Remoting is set up only once per process
		private static bool setupRemote = true;

		#region Constructor / Destructor metheds

		public FrmCopyManager()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Initialize the the RemoteRequest get hashtable
			// of remote objects, so that the RemoteRequest object can be 
			// used to return objects that are running remotely
			if(setupRemote)
			{
				// Sets up remoting for the whole process. The static flag is cleared only after
				// this returns, so if it throws, the next form tries again.
				AlneNo.SmartBatch.Util.Remote.Initialize("0");

				setupRemote = false;
			}

			AdminHelp.SetHelp(this, hlpDbMgmtHtml, Enum.GetName(typeof(AlneNo.SmartBatch.Util.HelpTopics), AlneNo.SmartBatch.Util.HelpTopics.Copy_Manager));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCopyManager));
			Telerik.WinControls.UI.RadListDataItem radListDataItem1 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem2 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem3 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem4 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem5 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem6 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem7 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem8 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem9 = new Telerik.WinControls.UI.RadListDataItem();
			Telerik.WinControls.UI.RadListDataItem radListDataItem10 = new Telerik.WinControls.UI.RadListDataItem();
			this.hlpDbMgmtHtml = new System.Windows.Forms.HelpProvider();
			this.WizardHeader1 = new ReflectionIT.Common.Windows.Forms.WizardHeader();
			this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
			this.cbAppGroupFrom = new Telerik.WinControls.UI.RadDropDownList();
			this.txtComputerFrom = new Telerik.WinControls.UI.RadTextBox();
			this.btnRefreshFrom = new Telerik.WinControls.UI.RadButton();
			this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
			this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
			this.cbAppGroupTo = new Telerik.WinControls.UI.RadDropDownList();
			this.txtComputerTo = new Telerik.WinControls.UI.RadTextBox();
			this.btnRefreshTo = new Telerik.WinControls.UI.RadButton();
			this.radLabel4 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel5 = new Telerik.WinControls.UI.RadLabel();
			this.radLabel6 = new Telerik.WinControls.UI.RadLabel();
			this.lbObjects = new Telerik.WinControls.UI.RadListControl();
			this.btnSelectAll = new Telerik.WinControls.UI.RadButton();
			this.btnClearAll = new Telerik.WinControls.UI.RadButton();
			this.btnCopy = new Telerik.WinControls.UI.RadButton();
			this.btnCopyAll = new Telerik.WinControls.UI.RadButton();
			this.btnOk = new Telerik.WinControls.UI.RadButton();
			this.btnCancel = new Telerik.WinControls.UI.RadButton();
			this.btnHelp = new Telerik.WinControls.UI.RadButton();
			this.radLabel7 = new Telerik.WinControls.UI.RadLabel();
			this.lblObjectCount = new Telerik.WinControls.UI.RadLabel();
			this.lbStatus = new Telerik.WinControls.UI.RadListControl();
			this.lbCopy = new Telerik.WinControls.UI.RadCheckedListBox();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
			this.radGroupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAppGroupFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtComputerFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRefreshFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
			this.radGroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAppGroupTo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtComputerTo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRefreshTo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbObjects)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnClearAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopyAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblObjectCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lbCopy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// WizardHeader1
			// 
			this.WizardHeader1.BackColor = System.Drawing.Color.White;
			this.WizardHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.WizardHeader1.Image = ((System.Drawing.Image)(resources.GetObject("WizardHeader1.Image")));
			this.WizardHeader1.Location = new System.Drawing.Point(0, 0);
			this.WizardHeader1.Name = "WizardHeader1";
			this.WizardHeader1.Size = new System.Drawing.Size(463, 60);
			this.WizardHeader1.TabIndex = 84;
			this.WizardHeader1.Text = "Copy objects from one environment to another.";
			// 
			// radGroupBox1
			// 
			this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox1.Controls.Add(this.cbAppGroupFrom);
			this.radGroupBox1.Controls.Add(this.txtComputerFrom);
			this.radGroupBox1.Controls.Add(this.btnRefreshFrom);
			this.radGroupBox1.Controls.Add(this.radLabel2);
			this.radGroupBox1.Controls.Add(this.radLabel1);
			this.radGroupBox1.HeaderText = "Copy From";
			this.radGroupBox1.Location = new System.Drawing.Point(8, 64);
			this.radGroupBox1.Name = "radGroupBox1";
			this.radGroupBox1.Size = new System.Drawing.Size(452, 48);
			this.radGroupBox1.TabIndex = 85;
			this.radGroupBox1.Text = "Copy From";
			// 
			// cbAppGroupFrom
			// 
			this.cbAppGroupFrom.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
			this.cbAppGroupFrom.Location = new System.Drawing.Point(292, 19);
			this.cbAppGroupFrom.Name = "cbAppGroupFrom";
			this.cbAppGroupFrom.Size = new System.Drawing.Size(125, 27);
			this.cbAppGroupFrom.TabIndex = 1;
			// 
			// txtComputerFrom
			// 
			this.txtComputerFrom.Location = new System.Drawing.Point(72, 19);
			this.txtComputerFrom.Name = "txtComputerFrom";
			this.txtComputerFrom.Size = new System.Drawing.Size(102, 27);
			this.txtComputerFrom.TabIndex = 0;
			this.txtComputerFrom.TextChanged += new System.EventHandler(this.FormChanged);
			this.txtComputerFrom.Leave += new System.EventHandler(this.txtComputerFrom_Leave);
			// 
			// btnRefreshFrom
			// 
			this.btnRefreshFrom.DisplayStyle = Telerik.WinControls.DisplayStyle.Image;
			this.btnRefreshFrom.Image = global::AlneNo.SmartBatch.DatabaseMigration.Properties.Resources.REFRESH;
			this.btnRefreshFrom.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnRefreshFrom.Location = new System.Drawing.Point(420, 19);
			this.btnRefreshFrom.Name = "btnRefreshFrom";
			this.btnRefreshFrom.Size = new System.Drawing.Size(25, 25);
			this.btnRefreshFrom.TabIndex = 2;
			this.btnRefreshFrom.Click += new System.EventHandler(this.pbRefresh_Click);
			// 
			// radLabel2
			// 
			this.radLabel2.Location = new System.Drawing.Point(185, 19);
			this.radLabel2.Name = "radLabel2";
			this.radLabel2.Size = new System.Drawing.Size(149, 26);
			this.radLabel2.TabIndex = 1;
			this.radLabel2.Text = "Application Group:";
			// 
			// radLabel1
			// 
			this.radLabel1.Location = new System.Drawing.Point(6, 19);
			this.radLabel1.Name = "radLabel1";
			this.radLabel1.Size = new System.Drawing.Size(87, 26);
			this.radLabel1.TabIndex = 0;
			this.radLabel1.Text = "Computer:";
			// 
			// radGroupBox2
			// 
			this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this.radGroupBox2.Controls.Add(this.cbAppGroupTo);
			this.radGroupBox2.Controls.Add(this.txtComputerTo);
			this.radGroupBox2.Controls.Add(this.btnRefreshTo);
			this.radGroupBox2.Controls.Add(this.radLabel4);
			this.radGroupBox2.Controls.Add(this.radLabel3);
			this.radGroupBox2.HeaderText = "Copy To";
			this.radGroupBox2.Location = new System.Drawing.Point(8, 120);
			this.radGroupBox2.Name = "radGroupBox2";
			this.radGroupBox2.Size = new System.Drawing.Size(452, 48);
			this.radGroupBox2.TabIndex = 86;
			this.radGroupBox2.Text = "Copy To";
			// 
			// cbAppGroupTo
			// 
			this.cbAppGroupTo.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
			this.cbAppGroupTo.Location = new System.Drawing.Point(291, 19);
			this.cbAppGroupTo.Name = "cbAppGroupTo";
			this.cbAppGroupTo.Size = new System.Drawing.Size(125, 27);
			this.cbAppGroupTo.TabIndex = 1;
			// 
			// txtComputerTo
			// 
			this.txtComputerTo.Location = new System.Drawing.Point(72, 19);
			this.txtComputerTo.Name = "txtComputerTo";
			this.txtComputerTo.Size = new System.Drawing.Size(102, 27);
			this.txtComputerTo.TabIndex = 0;
			this.txtComputerTo.TextChanged += new System.EventHandler(this.FormChanged);
			this.txtComputerTo.Leave += new System.EventHandler(this.txtComputerTo_Leave);
			// 
			// btnRefreshTo
			// 
			this.btnRefreshTo.DisplayStyle = Telerik.WinControls.DisplayStyle.Image;
			this.btnRefreshTo.Image = global::AlneNo.SmartBatch.DatabaseMigration.Properties.Resources.REFRESH;
			this.btnRefreshTo.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnRefreshTo.Location = new System.Drawing.Point(420, 19);
			this.btnRefreshTo.Name = "btnRefreshTo";
			this.btnRefreshTo.Size = new System.Drawing.Size(25, 25);
			this.btnRefreshTo.TabIndex = 2;
			this.btnRefreshTo.Click += new System.EventHandler(this.pbRefreshToAppGroup_Click);
			// 
			// radLabel4
			// 
			this.radLabel4.Location = new System.Drawing.Point(185, 19);
			this.radLabel4.Name = "radLabel4";
			this.radLabel4.Size = new System.Drawing.Size(149, 26);
			this.radLabel4.TabIndex = 2;
			this.radLabel4.Text = "Application Group:";
			// 
			// radLabel3
			// 
			this.radLabel3.Location = new System.Drawing.Point(6, 19);
			this.radLabel3.Name = "radLabel3";
			this.radLabel3.Size = new System.Drawing.Size(87, 26);
			this.radLabel3.TabIndex = 1;
			this.radLabel3.Text = "Computer:";
			// 
			// radLabel5
			// 
			this.radLabel5.Location = new System.Drawing.Point(16, 171);
			this.radLabel5.Name = "radLabel5";
			this.radLabel5.Size = new System.Drawing.Size(160, 26);
			this.radLabel5.TabIndex = 87;
			this.radLabel5.Text = "Object type to copy:";
			// 
			// radLabel6
			// 
			this.radLabel6.Location = new System.Drawing.Point(152, 171);
			this.radLabel6.Name = "radLabel6";
			this.radLabel6.Size = new System.Drawing.Size(129, 26);
			this.radLabel6.TabIndex = 88;
			this.radLabel6.Text = "Objects to copy:";
			// 
			// lbObjects
			// 
			radListDataItem1.Text = "Alert Lists";
			radListDataItem2.Text = "Computer Groups";
			radListDataItem3.Text = "Dependencies";
			radListDataItem4.Text = "Jobs";
			radListDataItem5.Text = "Operations";
			radListDataItem6.Text = "Operators";
			radListDataItem7.Text = "Parameter Groups";
			radListDataItem8.Text = "Parameters";
			radListDataItem9.Text = "Schedules";
			radListDataItem10.Text = "Steps";
			this.lbObjects.Items.Add(radListDataItem1);
			this.lbObjects.Items.Add(radListDataItem2);
			this.lbObjects.Items.Add(radListDataItem3);
			this.lbObjects.Items.Add(radListDataItem4);
			this.lbObjects.Items.Add(radListDataItem5);
			this.lbObjects.Items.Add(radListDataItem6);
			this.lbObjects.Items.Add(radListDataItem7);
			this.lbObjects.Items.Add(radListDataItem8);
			this.lbObjects.Items.Add(radListDataItem9);
			this.lbObjects.Items.Add(radListDataItem10);
			this.lbObjects.Location = new System.Drawing.Point(16, 195);
			this.lbObjects.Name = "lbObjects";
			this.lbObjects.Size = new System.Drawing.Size(120, 95);
			this.lbObjects.TabIndex = 0;
			this.lbObjects.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(this.lbObjects_SelectedIndexChanged);
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Location = new System.Drawing.Point(342, 195);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new System.Drawing.Size(64, 24);
			this.btnSelectAll.TabIndex = 2;
			this.btnSelectAll.Text = "Select All";
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// btnClearAll
			// 
			this.btnClearAll.Location = new System.Drawing.Point(342, 221);
			this.btnClearAll.Name = "btnClearAll";
			this.btnClearAll.Size = new System.Drawing.Size(64, 24);
			this.btnClearAll.TabIndex = 3;
			this.btnClearAll.Text = "Clear All";
			this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.Location = new System.Drawing.Point(342, 243);
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Size = new System.Drawing.Size(104, 26);
			this.btnCopy.TabIndex = 4;
			this.btnCopy.Text = "Copy Selected";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnCopyAll
			// 
			this.btnCopyAll.Location = new System.Drawing.Point(342, 275);
			this.btnCopyAll.Name = "btnCopyAll";
			this.btnCopyAll.Size = new System.Drawing.Size(104, 26);
			this.btnCopyAll.TabIndex = 5;
			this.btnCopyAll.Text = "Copy All";
			this.btnCopyAll.Click += new System.EventHandler(this.btnCopyAll_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(211, 403);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 7;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(294, 403);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(376, 403);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(80, 24);
			this.btnHelp.TabIndex = 9;
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// radLabel7
			// 
			this.radLabel7.Location = new System.Drawing.Point(169, 306);
			this.radLabel7.Name = "radLabel7";
			this.radLabel7.Size = new System.Drawing.Size(124, 26);
			this.radLabel7.TabIndex = 98;
			this.radLabel7.Text = "Objects copied:";
			// 
			// lblObjectCount
			// 
			this.lblObjectCount.Location = new System.Drawing.Point(258, 306);
			this.lblObjectCount.Name = "lblObjectCount";
			this.lblObjectCount.Size = new System.Drawing.Size(17, 26);
			this.lblObjectCount.TabIndex = 99;
			this.lblObjectCount.Text = "0";
			// 
			// lbStatus
			// 
			this.lbStatus.Location = new System.Drawing.Point(16, 328);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(440, 69);
			this.lbStatus.TabIndex = 6;
			this.lbStatus.Text = "radListControl3";
			// 
			// lbCopy
			// 
			this.lbCopy.Location = new System.Drawing.Point(152, 196);
			this.lbCopy.Name = "lbCopy";
			this.lbCopy.Size = new System.Drawing.Size(184, 94);
			this.lbCopy.TabIndex = 1;
			this.lbCopy.Text = "radCheckedListBox1";
			this.lbCopy.SelectedIndexChanged += new System.EventHandler(this.lbCopy_SelectedIndexChanged);
			this.lbCopy.ItemCheckedChanged += new Telerik.WinControls.UI.ListViewItemEventHandler(this.lbCopy_ItemCheckedChanged);
			// 
			// FrmCopyManager
			// 
			this.ClientSize = new System.Drawing.Size(463, 431);
			this.Controls.Add(this.lbCopy);
			this.Controls.Add(this.lbStatus);
			this.Controls.Add(this.lblObjectCount);
			this.Controls.Add(this.radLabel7);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCopyAll);
			this.Controls.Add(this.btnCopy);
			this.Controls.Add(this.btnClearAll);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.lbObjects);
			this.Controls.Add(this.radLabel6);
			this.Controls.Add(this.radLabel5);
			this.Controls.Add(this.radGroupBox2);
			this.Controls.Add(this.radGroupBox1);
			this.Controls.Add(this.WizardHeader1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FrmCopyManager";
			this.RootElement.ApplyShapeToControl = true;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Copy Manager";
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
			this.radGroupBox1.ResumeLayout(false);
			this.radGroupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAppGroupFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtComputerFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRefreshFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
			this.radGroupBox2.ResumeLayout(false);
			this.radGroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAppGroupTo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtComputerTo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnRefreshTo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbObjects)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnSelectAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnClearAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCopyAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnOk)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radLabel7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblObjectCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lbCopy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Private methods

		/// <summary>Copies all of the definitions for all applications.</summary>
		private void CopyAllApplicationGroups()
		{
			// Reads the groups listed under "Default" on the source computer and adds each to the
			// destination. A failure on one entry is logged and the loop continues.
			lbStatus.Items.Add("Processing Application Groups...");

			// Perform remote call to retrieve data IListObject
			IFacade appGroupFrom = RemoteRequest.Instance().GetFacadeObject(AlneNo.SmartBatch.Facade.FacadeUrl.ApplicationGroups.ToString(), txtComputerFrom.Text);

			IFacade appGroupTo = RemoteRequest.Instance().GetFacadeObject(AlneNo.SmartBatch.Facade.FacadeUrl.ApplicationGroups.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList appGroups = appGroupFrom.Items("Default");

			ApplicationData ad = null;

			// Loop through all entries
			foreach(DictionaryEntry de in appGroups)
			{
				try
				{
					ad = (ApplicationData) de.Value;

					appGroupTo.Add(ad);

					// add object name to list
					lbStatus.Items.Add("Copied object " + ad.AppName);

					count++;
				}
				catch(Exception ex)
				{
					// If the cast of this entry fails, ad still holds the previous entry, so the
					// name shown is that earlier one. It reads "unknown" only before the first
					// successful cast.
					lbStatus.Items.Add(string.Format("Failed to copy applicationGroup {0}. {1}", ad == null ? "unknown" : ad.AppName, ex.Message));
				}
			}
		}

		/// <summary>Copies the runbook.</summary>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="objectName">Name of the object.</param>
		private void CopyRunbook(string objectType, string objectName)
		{
			// If there is not a reference to the Runbook remote object, create one
			if(null == this.runbook)
			{
				// The runbook facade is fetched once per copy run, bound to the source computer.
				runbook = (IRunbooks) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Runbooks.ToString(), txtComputerFrom.Text);

			}

			// Get list of categories
			if(null == categories)
			{
				// Categories are read on the first call of a copy run and reused for every later
				// object of that run.
				categories = runbook.Categories(cbAppGroupFrom.Text);
			}
			
			// Perform remote call to retrieve 
			RunbookData rd = null;

			// local objects for the remote objects
			IRunbooks target = null;

			// Unlike the source facade, the target is resolved on every call, so it follows the
			// current destination computer.
			target = (IRunbooks) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Runbooks.ToString(), txtComputerTo.Text);

			// Loop through the categories until found or done
			for(int i = 0; i < categories.Length; i++)
			{
				// Every category is looked up, so one object can yield several runbook entries.
				// Each found entry is added and counted separately.
				rd = runbook.Item(cbAppGroupFrom.Text, objectName, objectType, categories[i]);

				// If the Runbook if found, then copy the runbook
				if(null != rd && rd.AppName != null && rd.ObjectName != null  && rd.AppName != String.Empty)
				{
					// Change the appGroup to the app they selected
					rd.AppName = cbAppGroupTo.Text;

					// Copy current Runbook file
					target.Add(rd);

					// add object name to list
					lbStatus.Items.Add("Copied Runbook object (" + objectType + ") (" + objectName + ") for category " + categories[i]);

					count++;
				}
				// If the object existed and there were some text in the runbook file already
				else if(null != rd && rd.AppName.Length > 0)
				{
					// Already exists, so update it
					target.Update(rd);
				}
			}
		}

		/// <summary>Processes the operations.</summary>
		private void ProcessOperations()
		{
			// local objects for the remote objects
			IFacade source = null;
			IFacade target = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerFrom.Text);

			target = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			OperationData od = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				od = (OperationData) de.Value;

				// Rows are added in the SortedList's own order, which the Copy methods rely on
				// when they read list.GetByIndex with a row index.
				this.lbCopy.Items.Add(od.Name);
			}
		}

		/// <summary>Processes the steps.</summary>
		private void ProcessSteps()
		{
			// local objects for the remote objects
			IFacade source = null;
			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			StepData sd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				sd = (StepData) de.Value;

				this.lbCopy.Items.Add(sd.Name);
			}
		}

		/// <summary>Processes the jobs.</summary>
		private void ProcessJobs()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			JobData jd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				jd = (JobData) de.Value;

				this.lbCopy.Items.Add(jd.Name);
			}
		}

		/// <summary>Processes the schedules.</summary>
		private void ProcessSchedules()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			ScheduleData sd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				sd = (ScheduleData) de.Value;

				this.lbCopy.Items.Add(sd.SchedName);
			}
		}

		/// <summary>Processes the parameters.</summary>
		private void ProcessParameters()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			ParamData pd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				pd = (ParamData) de.Value;

				this.lbCopy.Items.Add(pd.Name);
			}
		}

		/// <summary>Processes the parameter groups.</summary>
		private void ProcessParameterGroups()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			ParamGroupData pgd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				pgd = (ParamGroupData) de.Value;

				this.lbCopy.Items.Add(pgd.Name);
			}
		}

		/// <summary>Processes the computer groups.</summary>
		private void ProcessComputerGroups()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ComputerGroups.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			ComputerGroupData cgd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				cgd = (ComputerGroupData) de.Value;

				this.lbCopy.Items.Add(cgd.Name);
			}
		}

		/// <summary>Processes the alert lists.</summary>
		private void ProcessAlertLists()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Alerts.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			AlertData ad = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				ad = (AlertData) de.Value;

				this.lbCopy.Items.Add(ad.Name);
			}
		}

		/// <summary>Processes the operators.</summary>
		private void ProcessOperators()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operators.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			OperatorData oi = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				oi = (OperatorData) de.Value;

				this.lbCopy.Items.Add(oi.Name);
			}
		}

		/// <summary>Processes the dependencies.</summary>
		private void ProcessDependencies()
		{
			// local objects for the remote objects
			IFacade source = null;

			source = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Dependency.ToString(), txtComputerFrom.Text);

			// Perform remote call to retrieve data IListObject
			list = source.Items(cbAppGroupFrom.Text);

			DependencyData dd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in list)
			{
				dd = (DependencyData) de.Value;

				this.lbCopy.Items.Add(dd.Name);
			}
		}

		/// <summary>Validates the operation.</summary>
		/// <param name="od">od</param>
		/// <returns>true if successful</returns>
		private bool ValidateOperation(OperationData od)
		{
			ParamGroupData pgd;

			// Validate the paramGroup
			if(null != od.ParamList && od.ParamList.Length > 0 && od.ParamList != "<all>" && od.ParamList != "<none>")
			{
				pgd = (ParamGroupData) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), txtComputerFrom.Text).Item(cbAppGroupFrom.Text, od.ParamList);

				if(false == ValidateParameterGroup(pgd))
				{
					return false;
				}
			}

			// Validate the Schedule
			if(false == ValidateSchedule(od.SchedName))
			{
				return false;
			}

			return true;
		}

		/// <summary>Copies the operations.</summary>
		private void CopyOperations()
		{
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Row i of lbCopy matches entry i of list because the Process method for the
					// selected type filled both in the SortedList's key order, right after lbCopy
					// was cleared. Sorting, filtering or inserting rows in lbCopy breaks this
					// pairing.
					OperationData od = (OperationData) list.GetByIndex(i);

					// Change the appGroup to the app they selected
					od.AppName = cbAppGroupTo.Text;

					// Check for the paramGroup and Schedule
					if(false == ValidateOperation((OperationData) list.GetByIndex(i)))
					{
						// Hmm, an existing paramGroup == orphan
						return;
					}

					// Does a operation already exist?
					OperationData odExists = (OperationData) localTarget.Item(cbAppGroupTo.Text, lbCopy.Items[i].ToString());
					// An object counts as present only when the lookup returns one with a
					// non-empty AppName. A null result, or one whose AppName is null or empty,
					// goes to Add.
					if(null != odExists && null != odExists.AppName && odExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(od);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(od);
					}

					// add object name to list
					this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Operation.ToString(), lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all operations.</summary>
		private void CopyAllOperations()
		{
			lbStatus.Items.Add("Processing Operations...");

			// Perform remote call to retrieve data IListObject
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList operations = localSource.Items(cbAppGroupFrom.Text);

			OperationData od = null;

			// Loop through all entries
			foreach(DictionaryEntry de in operations)
			{
				// A failure on one operation is logged to lbStatus and the loop moves on. Only a
				// failed check stops the remaining operations.
				try
				{
					od = (OperationData) de.Value;

					// Check for the paramGroup and Schedule
					if(false == ValidateOperation(od))
					{
						// Hmm, an existing paramGroup == orphan
						return;
					}

					od.AppName = cbAppGroupTo.Text;

					// Does a operation already exist?
					OperationData odExists = (OperationData) localTarget.Item(cbAppGroupTo.Text, od.Name);
					if(null != odExists && null != odExists.AppName && odExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(od);
						lbStatus.Items.Add("Updated object " + od.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(od);
						lbStatus.Items.Add("Inserted object " + od.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Operation.ToString(), od.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy operationData {0}. {1}", od == null ? "unknown" : od.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the step.</summary>
		/// <param name="sd">sd</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateStep(StepData sd)
		{
			// local objects for the remote objects
			IFacade localTarget = null;
			// Each step operation's operation must already exist in the destination app group. A
			// step with no operations passes this part.
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerTo.Text);

			// Operation object to validate against
			OperationData od = null;

			// StepOp object to retrieve the name
			StepOperationData sod = null;

			// Loop through and validate all operation
			foreach(DictionaryEntry de in sd.StepOperations)
			{
				// get the stepOp record
				sod = (StepOperationData) de.Value;

				// See if the stepOpertion exists
				od = (OperationData) localTarget.Item(cbAppGroupTo.Text, sod.OperationName);

				// Test results and pop-up a message
				if(null == od || null == od.Name || od.Name.Length == 0)
				{
					// Only the first missing operation is reported. The step is not copied and
					// false is returned.
					MessageBox.Show("The Operation (" + sod.OperationName + ") does not exist on the destination computer (" + txtComputerTo.Text + ").  You must copy the required Operation(s) before the Step can be copied.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// Validate the paramGroup
			ParamGroupData pgd;

			if(null != sd.ParamList && sd.ParamList.Length > 0 && sd.ParamList != "<all>" && sd.ParamList != "<none>")
			{
				pgd = (ParamGroupData) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), txtComputerFrom.Text).Item(cbAppGroupFrom.Text, sd.ParamList);

				if(false == ValidateParameterGroup(pgd))
				{
					return false;
				}
			}

			// Validate the Schedule
			if(false == ValidateSchedule(sd.SchedName))
			{
				return false;
			}

			return true;
		}

		/// <summary>Copies the steps.</summary>
		private void CopySteps()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Validate the step as the underlying operations may not exist
					StepData sd = (StepData) list.GetByIndex(i);

					if(false == ValidateStep(sd))
					{
						// A failed check ends the whole method, so checked rows after this one are
						// not copied. The count shown afterwards covers only objects saved before
						// it.
						return;
					}

					// Change the appGroup to the app they selected
					sd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de in sd.StepOperations)
					{
						// get the stepOp record
						StepOperationData sod = (StepOperationData) de.Value;

						// The step operations get the destination app group too, so the step and
						// its children match.
						sod.AppName = cbAppGroupTo.Text;
					}

					// Check to see if the item exists. It it exists, then update and provide a different message to the user
					StepData sdExists = (StepData) localTarget.Item(cbAppGroupTo.Text, lbCopy.Items[i].ToString());
					if(null != sdExists && null != sdExists.AppName && sdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(sd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + this.lbCopy.Items[i].Text.ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(sd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + this.lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Step.ToString(), lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all steps.</summary>
		private void CopyAllSteps()
		{
			lbStatus.Items.Add("Processing Steps...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList steps = localSource.Items(cbAppGroupFrom.Text);

			StepData sd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in steps)
			{
				try
				{
					sd = (StepData) de.Value;

					// Validate the step as the underlying operations may not exist
					if(false == ValidateStep(sd))
					{
						// In Copy All a failed check ends only this object type. btnCopyAll_Click
						// then goes on with the next type.
						return;
					}

					sd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in sd.StepOperations)
					{
						// get the stepOp record
						StepOperationData sod = (StepOperationData) de2.Value;

						sod.AppName = cbAppGroupTo.Text;
					}

					// Does a step exist?
					StepData sdExists = (StepData) localTarget.Item(cbAppGroupTo.Text, sd.Name);
					if(null != sdExists && null != sdExists.AppName && sdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(sd);
						lbStatus.Items.Add("Updated object " + sd.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(sd);
						lbStatus.Items.Add("Inserted object " + sd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Step.ToString(), sd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy step {0}. {1}", sd == null ? "unknown" : sd.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the job.</summary>
		/// <param name="jd">jd</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateJob(JobData jd)
		{
			// local objects for the remote objects
			IFacade localTarget = null;
			// Each job step's step must already exist in the destination app group. A job with no
			// steps passes this part.
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerTo.Text);

			// Step object to validate against
			StepData sd = null;

			// JobStep object to retrieve the name
			JobStepData jsd = null;

			// Loop through and validate all steps
			foreach(DictionaryEntry de in jd.JobSteps)
			{
				// get the jobStep record
				jsd = (JobStepData) de.Value;

				// See if the step exists
				sd = (StepData) localTarget.Item(cbAppGroupTo.Text, jsd.StepName);

				// A returned step with a null or empty Name counts as missing.
				if(null == sd || null == sd.Name || sd.Name.Length == 0)
				{
					MessageBox.Show("The Step (" + jsd.StepName + ") does not exist on the destination computer (" + txtComputerTo.Text + ").  You must copy the required Step(s) before the Job can be copied.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			// Validate the paramGroup
			ParamGroupData pgd;

			if(null != jd.ParamList && jd.ParamList.Length > 0 && jd.ParamList != "<all>" && jd.ParamList != "<none>")
			{
				pgd = (ParamGroupData) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), txtComputerFrom.Text).Item(cbAppGroupFrom.Text, jd.ParamList);

				if(false == ValidateParameterGroup(pgd))
				{
					return false;
				}
			}

			// Validate the Schedule
			if(false == ValidateSchedule(jd.SchedName))
			{
				return false;
			}

			return true;
		}

		/// <summary>Copies the jobs.</summary>
		private void CopyJobs()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Validate the job by all of the steps exist before copying
					JobData jd = (JobData) list.GetByIndex(i);

					if(false == ValidateJob(jd))
					{
						// A failed check ends the method, so jobs checked after this one are not
						// copied.
						return;
					}

					// Change the appGroup to the app they selected
					jd.AppName = cbAppGroupTo.Text;

					// Set the computerGroup to none
					jd.ComputerGroup = "<none>";

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de in jd.JobSteps)
					{
						// get the jobStep record
						JobStepData jsd = (JobStepData) de.Value;

						jsd.AppName = cbAppGroupTo.Text;
					}

					// Does a job exist?
					JobData jdExists = (JobData) localTarget.Item(cbAppGroupTo.Text, lbCopy.Items[i].ToString());
					if(null != jdExists && null != jdExists.AppName && jdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(jd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(jd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Job.ToString(), lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all jobs.</summary>
		private void CopyAllJobs()
		{
			lbStatus.Items.Add("Processing Jobs...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList jobs = localSource.Items(cbAppGroupFrom.Text);

			JobData jd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in jobs)
			{
				try
				{
					jd = (JobData) de.Value;

					// Validate the job by all of the steps exist before copying
					if(false == ValidateJob(jd))
					{
						return;
					}

					// Change the appGroup to the app they selected
					jd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in jd.JobSteps)
					{
						// get the jobStep record
						JobStepData jsd = (JobStepData) de2.Value;

						jsd.AppName = cbAppGroupTo.Text;
					}

					// Does a job exist?
					JobData jdExists = (JobData) localTarget.Item(cbAppGroupTo.Text, jd.Name);
					if(null != jdExists && null != jdExists.AppName && jdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(jd);
						lbStatus.Items.Add("Updated object " + jd.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(jd);
						lbStatus.Items.Add("Inserted object " + jd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook(AlneNo.SmartBatch.Data.ObjectTypes.Job.ToString(), jd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy job {0}. {1}", jd == null ? "unknown" : jd.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the alert list.</summary>
		/// <param name="ad">ad</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateAlertList(AlertData ad)
		{
			// local objects for the remote objects
			IFacade localTarget = null;
			// Each operator on the alert list must already exist in the destination app group. A
			// list with no operators passes.
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operators.ToString(), txtComputerTo.Text);

			// Operator object to validate against
			OperatorData oi = null;

			// AlertOperator object to retrieve the name
			AlertOperatorData aod = null;

			// Loop through and validate all operators
			foreach(DictionaryEntry de in ad.AlertOperators)
			{
				// get the alertOperator record
				aod = (AlertOperatorData) de.Value;

				// See if the operator exists
				oi = (OperatorData) localTarget.Item(cbAppGroupTo.Text, aod.OperatorName);

				// Test results and pop-up a message
				if(null == oi || null == oi.Name || oi.Name.Length == 0)
				{
					MessageBox.Show("The Operator (" + aod.OperatorName + ") does not exist on the destination computer (" + txtComputerTo.Text + ").  You must copy the required Operator(s) before the Alert List can be copied.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			return true;
		}

		/// <summary>Copies the computer groups.</summary>
		private void CopyComputerGroups()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ComputerGroups.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < this.lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// The computers inside the group are retargeted below, after the existence
					// lookup. The lookup uses only the row name and the destination group.
					ComputerGroupData cgd = (ComputerGroupData) list.GetByIndex(i);

					// Change the appGroup to the app they selected
					cgd.AppName = cbAppGroupTo.Text;

					// Does a computerGroup already exist?
					ComputerGroupData odExists = (ComputerGroupData) localTarget.Item(cbAppGroupTo.Text, lbCopy.Items[i].ToString());

					// Change the appGroup for the options as well
					for(int j = 0; j < cgd.Computers.Count; j++)
					{
						((ComputerGroupComputerData) cgd.Computers[j]).AppName = cbAppGroupTo.Text;
					}

					if(null != odExists && null != odExists.AppName && odExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(cgd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(cgd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("ComputerGroup", lbCopy.Items[i].ToString());
				}
			}
		}

		/// <summary>Copies all computer groups.</summary>
		private void CopyAllComputerGroups()
		{
			lbStatus.Items.Add("Processing ComputerGroups...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ComputerGroups.ToString(), this.txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ComputerGroups.ToString(), this.txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList computerGroups = localSource.Items(this.cbAppGroupFrom.Text);

			ComputerGroupData cgd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in computerGroups)
			{
				try
				{
					cgd = (ComputerGroupData) de.Value;

					// Change the appGroup for the options as well
					cgd.AppName = cbAppGroupTo.Text;

					for(int j = 0; j < cgd.Computers.Count; j++)
					{
						((ComputerGroupComputerData) cgd.Computers[j]).AppName = cbAppGroupTo.Text;
					}

					// Does the item exist?
					ComputerGroupData pgdExists = (ComputerGroupData) localTarget.Item(cbAppGroupTo.Text, cgd.Name);
					if(null != pgdExists && null != pgdExists.AppName && pgdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(cgd);
						lbStatus.Items.Add("Updated object " + cgd.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(cgd);
						lbStatus.Items.Add("Inserted object " + cgd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("ComputerGroup", cgd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy ComputerGroup {0}. {1}", cgd == null ? "unknown" : cgd.Name, ex.Message));
				}
			}
		}

		/// <summary>Copies the alert lists.</summary>
		private void CopyAlertLists()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Alerts.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Validate the Alert List 
					if(false == ValidateAlertList((AlertData) list.GetByIndex(i)))
					{
						// A failed check ends the method, so alert lists checked after this one
						// are not copied.
						return;
					}

					// Change the appGroup to the app they selected
					AlertData ad = (AlertData) list.GetByIndex(i);

					ad.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de in ad.AlertOperators)
					{
						// get the alertOperator record
						AlertOperatorData aod = (AlertOperatorData) de.Value;

						aod.AppName = cbAppGroupTo.Text;
					}

					// Does an alert list exist?
					AlertData adExists = (AlertData) localTarget.Item(cbAppGroupTo.Text, ad.Name);
					if(null != adExists && null != adExists.AppName && adExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(ad);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(ad);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Alert", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all alert lists.</summary>
		private void CopyAllAlertLists()
		{
			lbStatus.Items.Add("Processing Alert Lists...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Alerts.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Alerts.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList alerts = localSource.Items(cbAppGroupFrom.Text);

			AlertData ad = null;

			// Loop through all entries
			foreach(DictionaryEntry de in alerts)
			{
				try
				{
					ad = (AlertData) de.Value;

					// Validate the Alert List 
					if(false == ValidateAlertList((AlertData) ad))
					{
						return;
					}

					// Change the appGroup to the app they selected
					ad.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in ad.AlertOperators)
					{
						// get the alertOperator record
						AlertOperatorData aod = (AlertOperatorData) de2.Value;

						aod.AppName = cbAppGroupTo.Text;
					}

					// Does an alert list exist?
					AlertData adExists = (AlertData) localTarget.Item(cbAppGroupTo.Text, ad.Name);
					if(null != adExists && null != adExists.AppName && adExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(ad);
						lbStatus.Items.Add("Updated object " + ad.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(ad);
						lbStatus.Items.Add("Inserted object " + ad.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Alert", ad.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy alert {0}. {1}", ad == null ? "unknown" : ad.Name, ex.Message));
				}
			}
		}

		/// <summary>Copies the operators.</summary>
		private void CopyOperators()
		{
			// local objects for the remote objects
			IFacade localTarget = null;

			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operators.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Change the appGroup to the app they selected
					OperatorData od = (OperatorData) list.GetByIndex(i);

					// Change the appGroup to the app they selected
					od.AppName = cbAppGroupTo.Text;

					// If the operator already exists, update it
					OperatorData odExists = (OperatorData) localTarget.Item(cbAppGroupTo.Text, od.Name);
					if(null != odExists && null != odExists.AppName && odExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(od);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + this.lbCopy.Items[i].Text.ToString());
					}
					else
					{
						// Save the copied object to the database
						localTarget.Add(od);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + this.lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Operator", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all operators.</summary>
		private void CopyAllOperators()
		{
			lbStatus.Items.Add("Processing Operators...");

			// local objects for the remote objects
			IFacade localSource = null;
			IFacade localTarget = null;

			localSource = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operators.ToString(), txtComputerFrom.Text);
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operators.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList operators = localSource.Items(cbAppGroupFrom.Text);

			OperatorData od = null;

			// Loop through all entries
			foreach(DictionaryEntry de in operators)
			{
				try
				{
					od = (OperatorData) de.Value;

					// Change the appGroup to the app they selected
					od.AppName = cbAppGroupTo.Text;

					// Does an operator exist?
					OperatorData odExists = (OperatorData) localTarget.Item(cbAppGroupTo.Text, od.Name);
					if(null != odExists && null != odExists.AppName && odExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(od);
						lbStatus.Items.Add("Updated object " + od.Name);
					}
					else
					{
						// Save the copied object to the database
						localTarget.Add(od);
						lbStatus.Items.Add("Inserted object " + od.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Operator", od.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy operator {0}. {1}", od == null ? "unknown" : od.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the schedule.</summary>
		/// <param name="schedName">schedName</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateSchedule(string schedName)
		{
			// Return true if the schedule contains any of the default values
			if(null == schedName || schedName.Length == 0 || schedName == "<all>" || schedName == "<none>")
			{
				// Placeholder or empty schedule names need no matching schedule on the
				// destination.
				return true;
			}

			// local objects for the remote objects
			IFacade localTarget = null;

			// The schedule must exist on the destination computer under the destination app group.
			// Only a non-empty SchedName on the result is checked.
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), txtComputerTo.Text);

			// Schedule object to validate against
			ScheduleData sd = (ScheduleData) localTarget.Item(cbAppGroupTo.Text, schedName);	

			// Test results and pop-up a message
			if(null == sd || null == sd.SchedName || sd.SchedName.Length == 0)
			{
				MessageBox.Show("The Schedule (" + schedName + ") does not exist on the destination computer (" + txtComputerTo.Text + ").  You must copy the required Schedule before the object can be copied.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>Copies the schedules.</summary>
		private void CopySchedules()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Rows and list entries pair by index, as in the other Copy methods.
					ScheduleData sd = (ScheduleData) list.GetByIndex(i);

					// Change the appGroup to the app they selected
					sd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					for(int j = 0; j < sd.SpecificTimes.Count; j++)
					{
						((SpecificTimeData) sd.SpecificTimes.GetByIndex(j)).AppName = cbAppGroupTo.Text;
					}
					for(int j = 0; j < sd.SpecificDates.Count; j++)
					{
						((SpecificDateData) sd.SpecificDates.GetByIndex(j)).AppName = cbAppGroupTo.Text;
					}

					// If the schedule already exists, update it
					ScheduleData sdExists = (ScheduleData) localTarget.Item(cbAppGroupTo.Text, sd.SchedName);
					if(null != sdExists && null != sdExists.AppName && sdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(sd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else
					{
						// Save the copied object to the database
						localTarget.Add(sd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Schedule", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all schedules.</summary>
		private void CopyAllSchedules()
		{
			lbStatus.Items.Add("Processing Schedules...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList schedules = localSource.Items(cbAppGroupFrom.Text);

			ScheduleData sd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in schedules)
			{
				try
				{
					sd = (ScheduleData) de.Value;

					// Change the appGroup to the app they selected
					sd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in sd.SpecificDates)
					{
						// get the specificDate record
						SpecificDateData sod = (SpecificDateData) de2.Value;

						sod.AppName = cbAppGroupTo.Text;
					}

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in sd.SpecificTimes)
					{
						// get the specificTime record
						SpecificTimeData sod = (SpecificTimeData) de2.Value;

						sod.AppName = cbAppGroupTo.Text;
					}

					// Does a schedule exist?
					ScheduleData sdExists = (ScheduleData) localTarget.Item(cbAppGroupTo.Text, sd.SchedName);
					if(null != sdExists && null != sdExists.AppName && sdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(sd);
						lbStatus.Items.Add("Updated object " + sd.SchedName);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(sd);
						lbStatus.Items.Add("Inserted object " + sd.SchedName);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Schedule", sd.SchedName);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy schedule {0}. {1}", sd == null ? "unknown" : sd.SchedName, ex.Message));
				}
			}
		}

		/// <summary>Copies the parameters.</summary>
		private void CopyParameters()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Change the appGroup to the app they selected
					ParamData pd = (ParamData) list.GetByIndex(i);

					// Parameters have no child records, so only the parameter itself is
					// retargeted.
					pd.AppName = cbAppGroupTo.Text;

					// If it exists, just update
					ParamData pdExists = (ParamData) localTarget.Item(cbAppGroupTo.Text, pd.Name);
					if(null != pdExists && null != pdExists.AppName && pdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(pd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else
					{
						// Save the copied object to the database
						localTarget.Add(pd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Parameter", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all parameters.</summary>
		private void CopyAllParameters()
		{
			lbStatus.Items.Add("Processing Parameters...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList parameters = localSource.Items(cbAppGroupFrom.Text);

			ParamData pd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in parameters)
			{
				try
				{
					pd = (ParamData) de.Value;

					// Change the appGroup to the app they selected
					pd.AppName = cbAppGroupTo.Text;

					// Does a parameter exist?
					ParamData pdExists = (ParamData) localTarget.Item(cbAppGroupTo.Text, pd.Name);
					if(null != pdExists && null != pdExists.AppName && pdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(pd);
						lbStatus.Items.Add("Updated object " + pd.Name);
					}
					else
					{
						// Save the copied object to the database
						localTarget.Add(pd);
						lbStatus.Items.Add("Inserted object " + pd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Parameter", pd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy parameter {0}. {1}", pd == null ? "unknown" : pd.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the parameter group.</summary>
		/// <param name="pgd">pgd</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateParameterGroup(ParamGroupData pgd)
		{
			// local objects for the remote objects
			IFacade localTarget = null;
			// Parameters are looked up on the destination computer under the destination app group
			// by each entry's ParamName, and every one must exist. A group with no entries passes.
			localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), txtComputerTo.Text);

			// Param object to validate against
			ParamData pd = null;

			// ParamGroup object to retrieve the name
			ParamGroupParamData pgpd = null;

			// Loop through and validate all parameters
			foreach(DictionaryEntry de in pgd.ParamGroupParams)
			{
				// get the paramGroupParam record
				pgpd = (ParamGroupParamData) de.Value;

				// See if the parameter exists
				pd = (ParamData) localTarget.Item(cbAppGroupTo.Text, pgpd.ParamName);

				// Test results and pop-up a message
				if(null == pd || null == pd.Name || pd.Name.Length == 0)
				{
					MessageBox.Show("The Parameter (" + pgpd.ParamName + ") does not exist on the destination computer (" + txtComputerTo.Text + ").  You must copy the required Parameter(s) before the Parameter Group can be copied.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}

			return true;
		}

		/// <summary>Copies the parameter groups.</summary>
		private void CopyParameterGroups()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// paramGroups may have orphaned params
					if(false == ValidateParameterGroup((ParamGroupData) list.GetByIndex(i)))
					{
						// Hmm, an existing paramGroup == orphan
						return;
					}

					// Change the appGroup to the app they selected
					ParamGroupData pgd = (ParamGroupData) list.GetByIndex(i);

					// The group and each of its parameter entries are given the destination app
					// group, so all of them carry the same group.
					pgd.AppName = cbAppGroupTo.Text;
					
					// Change the appGroup for the options as well
					foreach(DictionaryEntry de in pgd.ParamGroupParams)
					{
						// get the paramGroupParam record
						ParamGroupParamData pgpd = (ParamGroupParamData) de.Value;

						pgpd.AppName = cbAppGroupTo.Text;
					}

					// Does a paramGroup already exist?
					ParamGroupData pgdExists = (ParamGroupData) localTarget.Item(cbAppGroupTo.Text, pgd.Name);
					if(null != pgdExists && null != pgdExists.AppName && pgdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(pgd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(pgd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("ParameterGroup", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all parameter groups.</summary>
		private void CopyAllParameterGroups()
		{
			lbStatus.Items.Add("Processing Parameter Groups...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), this.txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), this.txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList parameterGroups = localSource.Items(this.cbAppGroupFrom.Text);

			ParamGroupData pgd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in parameterGroups)
			{
				try
				{
					pgd = (ParamGroupData) de.Value;

					// paramGroups may have orphaned params
					if(false == ValidateParameterGroup(pgd))
					{
						// Hmm, an existing paramGroup == orphan
						return;
					}

					// Change the appGroup to the app they selected
					pgd.AppName = cbAppGroupTo.Text;

					// Change the appGroup for the options as well
					foreach(DictionaryEntry de2 in pgd.ParamGroupParams)
					{
						// get the paramGroupParam record
						ParamGroupParamData pgpd = (ParamGroupParamData) de2.Value;

						// Each parameter entry is retargeted along with its group.
						pgpd.AppName = cbAppGroupTo.Text;
					}

					// Does the item exist?
					ParamGroupData pgdExists = (ParamGroupData) localTarget.Item(cbAppGroupTo.Text, pgd.Name);
					if(null != pgdExists && null != pgdExists.AppName && pgdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(pgd);
						lbStatus.Items.Add("Updated object " + pgd.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(pgd);
						lbStatus.Items.Add("Inserted object " + pgd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("ParameterGroup", pgd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy parameterGroup {0}. {1}", pgd == null ? "unknown" : pgd.Name, ex.Message));
				}
			}
		}

		/// <summary>Validates the dependency.</summary>
		/// <param name="dd">dd</param>
		/// <returns>Returns true if successful, false otherwise</returns>
		private bool ValidateDependency(DependencyData dd)
		{
			// local objects for the remote objects
			IFacade localTarget = null;

			// Only postwait dependencies are checked. Any other dependency type is copied without
			// looking at its object.
			if(dd.DependencyType != DependencyTypes.ObjectToObject)
			{
				return true;
			}

			// ObjectType is compared with the ObjectTypes names as strings. Any other value shows
			// an error and stops the copy of dependencies.
			if(dd.ObjectType == ObjectTypes.Operation.ToString())
			{
				localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), txtComputerTo.Text);
			}
			else if(dd.ObjectType == ObjectTypes.Step.ToString())
			{
				localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), txtComputerTo.Text);
			}
			else if(dd.ObjectType == ObjectTypes.Job.ToString())
			{
				localTarget = (IFacade) RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), txtComputerTo.Text);
			}
			else
			{
				MessageBox.Show("Unable to determine object type of Dependency (" + dd.Name + ")", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// The object is looked up by dd.ObjectName in the destination app group on the
			// destination computer.
			IData obj = localTarget.Item(cbAppGroupTo.Text, dd.ObjectName);

			string name = null;

			// Validate the post wait object exists
			if(null != obj)
			{
				if(dd.ObjectType == AlneNo.SmartBatch.Data.ObjectTypes.Operation.ToString())
				{
					name = ((OperationData) obj).Name;
				}
				else if(dd.ObjectType == AlneNo.SmartBatch.Data.ObjectTypes.Step.ToString())
				{
					name = ((StepData) obj).Name;
				}
				else if(dd.ObjectType == AlneNo.SmartBatch.Data.ObjectTypes.Job.ToString())
				{
					name = ((JobData) obj).Name;
				}
			}

			// name stays null when the lookup returned null, so that case falls through to the
			// error below.
			if(null != obj && null != name)
			{
				return true;
			}

			MessageBox.Show("The object for the Dependency (" + name + ") type (" + dd.ObjectType + ") does not exist on the destination computer.  You must copy the required object(s) before you can copy this Dependency.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		/// <summary>Copies the dependencies.</summary>
		private void CopyDependencies()
		{
			// local objects for the remote objects
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Dependency.ToString(), txtComputerTo.Text);

			// Loop through all object
			for(int i = 0; i < lbCopy.Items.Count; i++)
			{
				// Determine if the checkbox has been checked
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					// Validate the dependency as the underlying objects may not exist
					if(false == ValidateDependency((DependencyData) list.GetByIndex(i)))
					{
						// A failed check ends the method, so dependencies checked after this one
						// are not copied.
						return;
					}

					// Change the appGroup to the app they selected
					DependencyData dd = (DependencyData) list.GetByIndex(i);

					// The dependency is retargeted only after its object has been found on the
					// destination.
					dd.AppName = cbAppGroupTo.Text;

					// Does a dependency already exist?
					DependencyData ddExists = (DependencyData) localTarget.Item(cbAppGroupTo.Text, dd.Name);
					if(null != ddExists && null != ddExists.AppName && ddExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(dd);

						// add object name to list
						this.lbStatus.Items.Add("Updated object " + lbCopy.Items[i].Text.ToString());
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(dd);

						// add object name to list
						this.lbStatus.Items.Add("Copied object " + lbCopy.Items[i].Text.ToString());
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Dependency", lbCopy.Items[i].Text.ToString());
				}
			}
		}

		/// <summary>Copies all dependency.</summary>
		private void CopyAllDependency()
		{
			lbStatus.Items.Add("Processing Depenedencies...");

			// local objects for the remote objects
			IFacade localSource = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Dependency.ToString(), this.txtComputerFrom.Text);
			IFacade localTarget = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Dependency.ToString(), this.txtComputerTo.Text);

			// Perform remote call to retrieve data IListObject
			System.Collections.SortedList dependencies = localSource.Items(this.cbAppGroupFrom.Text);

			DependencyData dd = null;

			// Loop through all entries
			foreach(DictionaryEntry de in dependencies)
			{
				try
				{
					dd = (DependencyData) de.Value;

					// Validate the dependency as the underlying objects may not exist
					if(false == ValidateDependency((DependencyData) dd))
					{
						return;
					}

					// Change the appGroup to the app they selected
					dd.AppName = cbAppGroupTo.Text;

					// Does the item exist?
					DependencyData pgdExists = (DependencyData) localTarget.Item(cbAppGroupTo.Text, dd.Name);
					if(null != pgdExists && null != pgdExists.AppName && pgdExists.AppName.Length > 0)
					{
						// Save the copied object to the database
						localTarget.Update(dd);
						lbStatus.Items.Add("Updated object " + dd.Name);
					}
					else 
					{
						// Save the copied object to the database
						localTarget.Add(dd);
						lbStatus.Items.Add("Inserted object " + dd.Name);
					}

					count++;

					// Attempt to copy the runbook
					CopyRunbook("Dependency", dd.Name);
				}
				catch(Exception ex)
				{
					lbStatus.Items.Add(string.Format("Failed to copy applicationGroup {0}. {1}", dd == null ? "unknown" : dd.Name, ex.Message));
				}
			}
		}

		/// <summary>Copies the notify configuration.</summary>
		private void CopyNotifyConfig()
		{
			// local objects for the remote objects
			INotifyConfigs source    = (INotifyConfigs) Activator.GetObject(typeof(INotifyConfigs), AlneNo.SmartBatch.Util.Remote.Url("NotifyConfigs", txtComputerFrom.Text, RemoteRequest.GetEsPort()));
			// Notification settings are reached through Activator.GetObject, using a URL from
			// Remote.Url and the port from RemoteRequest.GetEsPort, not through a RemoteRequest
			// facade. One record per app group is read and always added to the destination.
			INotifyConfigs localTarget = (INotifyConfigs) Activator.GetObject(typeof(INotifyConfigs), AlneNo.SmartBatch.Util.Remote.Url("NotifyConfigs", txtComputerTo.Text, RemoteRequest.GetEsPort()));

			NotifyConfigData nfd = null;

			try
			{
				// Get Notify_OnFailure data
				nfd = source.Item(cbAppGroupFrom.Text);

				// Change the appGroup to the app they selected
				nfd.AppName = cbAppGroupTo.Text;

				// Save the copied object to the database
				localTarget.Add(nfd);

				// add object name to list
				this.lbStatus.Items.Add("Copied object " + nfd.AppName);

				// Counted once for the single notification record of the app group.
				count++;
			}
			catch(Exception ex)
			{
				// If Add failed, nfd.AppName already holds the destination group. If Item failed,
				// nfd is null and "unknown" is shown.
				lbStatus.Items.Add(string.Format("Failed to copy notifyConfig {0}. {1}", nfd == null ? "unknown" : nfd.AppName, ex.Message));
			}
		}

		#endregion

		#region Form event methods

		/// <summary>
		/// Fills lbCopy with the names of the selected object type from the source computer and app
		/// group, replacing list. Selection changes in lbObjects call it.
		/// </summary>
		private void btnList_Click(object sender, EventArgs e)
		{
			// Is something selected
			if(null == lbObjects.SelectedItem)
			{
				return;
			}

			// If there are objects in the control, then clear out the data
			if(this.lbCopy.Items.Count > 0)
			{
				// Clearing first keeps lbCopy rows in step with the list that the Process method
				// is about to replace, since the Copy methods pair rows and entries by index.
				this.lbCopy.Items.Clear();
			}

			// get the App group and validate the response
			if((cbAppGroupFrom.Text.Trim().Length == 0 || cbAppGroupTo.Text.Trim().Length == 0))
			{
				MessageBox.Show("You must enter the Copy From and Copy to information.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// Cases match the lbObjects item texts in lower case. A text without a case leaves
				// lbCopy empty.
				switch(this.lbObjects.SelectedItem.Text.ToString().ToLower())
				{
					case "computer groups":
						ProcessComputerGroups();
						break;
					case "operations":
						// Process all operations
						ProcessOperations();
						break;
					case "steps":
						// Process all steps
						ProcessSteps();
						break;
					case "jobs":
						// Process all jobs
						ProcessJobs();
						break;
					case "schedules":
						// Process all schedules
						ProcessSchedules();
						break;
					case "parameters":
						// Process all paramters
						ProcessParameters();
						break;
					case "parameter groups":
						// Process all paramters groups
						ProcessParameterGroups();
						break;
					case "dependencies":
						// Process all dependencies
						ProcessDependencies();
						break;
					case "alert lists":
						// Process all alert lists
						ProcessAlertLists();
						break;
					case "operators":
						// Process all operators
						ProcessOperators();
						break;
				}
			}

			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}	
		}

		/// <summary>
		/// Trims and uppercases the computer name in place, and replaces LOCAL or LOCALHOST in any
		/// case with Environment.MachineName. Callers compare Text with ==, so both names must pass
		/// through here first.
		/// </summary>
		private void SetComputer(RadTextBox tb)
		{
			tb.Text = tb.Text.Trim().ToUpper();

			// If it is local always pass in the computer name
			// Prevents a true "local" which is not reachable if 
			// referenced from a remote host
			if(tb.Text.Trim().ToUpper() == "LOCAL" || tb.Text.Trim().ToUpper() == "LOCALHOST")
			{
				tb.Text = Environment.MachineName;
			}
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			// Nothing happens until a source app group is chosen.
			if(this.cbAppGroupFrom.Text.Length == 0)
			{
				return;
			}

			this.lbStatus.Items.Clear();

			// Both names are normalized before the comparison below, so "localhost" and the
			// machine's own name compare equal. Copying onto the same group of the same computer
			// is caught either way.
			SetComputer(this.txtComputerFrom);
			SetComputer(this.txtComputerTo);

			// Default to zero
			this.count = 0;
			this.runbook = null;
			this.categories = null;

			// Source and destination may share a computer or an app group, but not both.
			if(txtComputerFrom.Text == txtComputerTo.Text && cbAppGroupFrom.Text == cbAppGroupTo.Text)
			{
				MessageBox.Show("The Application Groups must be different if copying to the same computer.", ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// Exit if the control is not populated
				if(this.lbCopy.Items.Count == 0)
				{
					// Returning inside the try still runs the finally block, which restores the
					// cursor.
					return;
				}

				// Must stay in step with the switch in btnList_Click and with the lbObjects texts.
				// Rows listed for one type and copied as another would fail the casts in the Copy
				// method.
				switch(this.lbObjects.SelectedItem.Text.ToString().ToLower().Trim())
				{
					case "computer groups":
						CopyComputerGroups();
						break;
					case "operations":
						CopyOperations();
						break;
					case "steps":
						CopySteps();
						break;
					case "jobs":
						CopyJobs();
						break;
					case "schedules":
						CopySchedules();
						break;
					case "parameters":
						CopyParameters();
						break;
					case "parameter groups":
						CopyParameterGroups();
						break;
					case "dependencies":
						CopyDependencies();
						break;
					case "alert lists":
						CopyAlertLists();
						break;
					case "operators":
						CopyOperators();
						break;
				}

				// update the count
				lblObjectCount.Text = this.count.ToString();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		private void lbObjects_SelectedValueChanged(object sender, System.EventArgs e)
		{
			// Copy stays disabled until a row of the newly listed type is checked.
			this.btnCopy.Enabled = false;

			btnList_Click(sender, e);
		}

		private void SelectedItem()
		{
			btnCopy.Enabled = false;

			// Enables Copy when at least one row is checked, and stops at the first one found.
			for(int i = 0; i < this.lbCopy.Items.Count; i++)
			{
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					btnCopy.Enabled = true;
					return;
				}
			}
		}

		private void lbCopy_SelectedIndexChanged(object sender, EventArgs e)
		{
			SelectedItem();
		}

		private void lbCopy_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectedItem();
		}

		private void pbRefresh_Click(object sender, EventArgs e)
		{
			GetAppGroups(cbAppGroupFrom, txtComputerFrom.Text);
		}

		private void btnSelectAll_Click(object sender, EventArgs e)
		{
			if(this.lbCopy.Items.Count > 0)
			{
				// Select All enables Copy directly rather than waiting on the check-change
				// handler.
				btnCopy.Enabled = true;

				for(int i = 0; i < this.lbCopy.Items.Count; i++)
				{
					lbCopy.Items[i].CheckState = Telerik.WinControls.Enumerations.ToggleState.On;
				}
			}
		}

		private void btnClearAll_Click(object sender, EventArgs e)
		{
			if(this.lbCopy.Items.Count > 0)
			{
				btnCopy.Enabled = false;

				for(int i = 0; i < this.lbCopy.Items.Count; i++)
				{
					lbCopy.Items[i].CheckState = Telerik.WinControls.Enumerations.ToggleState.Off;
				}
			}
		}

		private void pbRefreshToAppGroup_Click(object sender, EventArgs e)
		{
			GetAppGroups(cbAppGroupTo, txtComputerTo.Text);
		}

		private void FormChanged(object sender, EventArgs e)
		{
			// The refresh buttons appear only once there is a non-blank computer name to query.
			if(txtComputerFrom.Text.Trim().Length != 0)
			{
				btnRefreshFrom.Visible = true;
			}
			else
			{
				btnRefreshFrom.Visible = false;
			}

			if(txtComputerTo.Text.Trim().Length != 0)
			{
				btnRefreshTo.Visible = true;
			}
			else
			{
				btnRefreshTo.Visible = false;
			}
		}

		private void txtComputerFrom_Leave(object sender, System.EventArgs e)
		{
			// Leaving the box reloads the app group list for the name typed, so the drop-down
			// follows the computer.
			GetAppGroups(cbAppGroupFrom, txtComputerFrom.Text);
		}

		private void txtComputerTo_Leave(object sender, System.EventArgs e)
		{
			GetAppGroups(cbAppGroupTo, txtComputerTo.Text);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			AdminHelp.MyHelp(this, HelpTypes.Topic, Enum.GetName(typeof(AlneNo.SmartBatch.Util.HelpTopics), AlneNo.SmartBatch.Util.HelpTopics.Copy_Manager));
		}

		private void btnCopyAll_Click(object sender, System.EventArgs e)
		{
			this.lbStatus.Items.Clear();

			SetComputer(this.txtComputerFrom);
			SetComputer(this.txtComputerTo);

			// Default to zero
			this.count = 0;
			this.runbook = null;
			this.categories = null;

			if(txtComputerFrom.Text == txtComputerTo.Text && cbAppGroupFrom.Text == cbAppGroupTo.Text)
			{
				MessageBox.Show("The Application Groups must be different if copying to the same computer.", ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Copy All asks first because it writes every object type and updates objects that
			// already exist in the destination group.
			if(DialogResult.No == MessageBox.Show(String.Format("Are you sure you want to copy all objects from{4}{4}Application Group ({0}) on Computer ({1}){4}{4}to{4}{4}Application Group ({2}) on Computer ({3})?", cbAppGroupFrom.Text, txtComputerFrom.Text, cbAppGroupTo.Text, txtComputerTo.Text, Environment.NewLine), ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				return;
			}

			try
			{
				// Set the cursor to show that we are working
				Cursor.Current = Cursors.WaitCursor;

				// The order matters because each copy checks what already exists on the
				// destination. Alert lists need their operators. Operations, steps and jobs need
				// their schedule and the parameters of their parameter group. Parameter groups
				// need their parameters. Steps need their operations, jobs need their steps, and
				// postwait dependencies need their operation, step or job. If a call runs before
				// what it depends on, its check fails and that whole object type is skipped.
				CopyAllOperators();
				CopyAllAlertLists();
				CopyAllSchedules();
				CopyAllParameters();
				CopyAllParameterGroups();
				CopyAllComputerGroups();
				CopyAllOperations();
				CopyAllSteps();
				CopyAllJobs();
				CopyAllDependency();
				CopyNotifyConfig();
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
		#endregion

		private void lblObjects_SelectedItemsChanged(object sender, Telerik.WinControls.Data.NotifyCollectionChangedEventArgs e)
		{
			SelectedItem();
		}

		private void lbObjects_SelectedIndexChanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
		{
			// Copy stays disabled after a type change until a row of the new list is checked.
			this.btnCopy.Enabled = false;

			btnList_Click(sender, e);
		}

		private void lbCopy_ItemCheckedChanged(object sender, Telerik.WinControls.UI.ListViewItemEventArgs e)
		{
			btnCopy.Enabled = false;

			// Same rule as SelectedItem, but scanning every row.
			for(int i = 0; i < this.lbCopy.Items.Count; i++)
			{
				if(lbCopy.Items[i].CheckState == Telerik.WinControls.Enumerations.ToggleState.On)
				{
					btnCopy.Enabled = true;
				}
			}
		}
	}
}
