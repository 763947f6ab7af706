/*
 * Runs a five-step wizard in which a signed-in user picks an operation, step or job they may
 * access, chooses when it runs once (an existing schedule or a day and time), fills in any
 * parameters, names the run and submits it. On Finish the chosen object is read through remote
 * facades and copied under the new name. Steps and jobs also copy each child step and operation
 * under generated names. Every copy is marked run-once, tied to a schedule and added back, then an
 * access record for the new name is inserted and the browser moves to the status page. Parameter
 * text boxes are built at run time, so they are rebuilt on each postback while a session flag says
 * they were rendered. The grid data and the user's schedule-access flag are kept in session
 * between requests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Threading;
using System.Collections;
using AjaxControlToolkit;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Data;
using System.Text;

namespace AlneNo.SmartBatch.WebAdmin
{
    /// <summary>
    /// Code-behind for the submit wizard; every facade lookup passes the base page's Computer and
    /// EsPort, and user feedback goes to the base page's Message label.
    /// </summary>
    public class WFrmSubmitWizard : BasePage
    {
        //step indexes
        private const int SelectPage = 0;
        /// <summary>
        /// These indexes are compared with the wizard's ActiveStepIndex, CurrentStepIndex and
        /// NextStepIndex, so they must follow the order of the steps in wizSubmit.
        /// </summary>
        private const int SchedulePage = 1;
        private const int ParameterPage = 2;
        private const int NamePage = 3;
        private const int FinishPage = 4;

        //****FORMATS
        private static string OperationNameFormat = "{0}, {1}, {2}";
        /// <summary>
        /// Used for copied child steps and operations: counter, new parent name, then the old
        /// description, e.g. " 2:Nightly:Load books"; the result is later cut to 64 characters.
        /// </summary>
        private static string DescriptionFormat = " {0}:{1}:{2}";
        /// <summary>
        /// The new run name followed by the operation's old description, e.g. "Nightly:Load books",
        /// also cut to 64 characters by ProcessOperation.
        /// </summary>
        private static string OperationDescriptionFormat = "{0}:{1}";
        private static string DomainUserFormat = "{0}\\{1}";

        /// <summary>
        /// Remote facade for the user's access records; several methods fetch it again before use,
        /// so they do not depend on an earlier call having set it.
        /// </summary>
        private IUserObjectAccess userObjectAccess = null;

        /// <summary>
        /// Holds the last list returned by GetList; GetObjects uses it to build the grid source.
        /// </summary>
        SortedList sortedList;
        /// <summary>
        /// Guards RenderParams against adding the parameter rows twice in one request; a new page
        /// instance starts it at false, so it never carries over between requests.
        /// </summary>
        private bool paramsRendered = false;

        //page controls
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected Wizard wizSubmit;
        protected WizardStep stepSelect;
        protected DataGrid dgObjects;
        protected WizardStep stepSchedule;
        protected UpdatePanel UpdatePanel1;
        protected Label Label3;
        protected CheckBox chkScheduleName;
        protected MutuallyExclusiveCheckBoxExtender chkScheduleName_MutuallyExclusiveCheckBoxExtender;
        protected CheckBox chkDayAndTime;
        protected MutuallyExclusiveCheckBoxExtender chkDayAndTime_MutuallyExclusiveCheckBoxExtender;
        protected Label lblName;
        protected DropDownList ddlSchedules;
        protected Label lblRunOnDay;
        protected DropDownList ddlDay;
        protected Label lblRunTime;
        protected TextBox txtHour;
        protected Label lblTimeSep;
        protected TextBox txtMinute;
        protected DropDownList ddlAmPm;
        protected RangeValidator rvHours;
        protected RangeValidator rvMinutes;
        protected Table tblParams;
        protected Label Label4;
        protected TextBox txtName;
        protected Label Label5;
        protected WizardStep stepFinish;
        protected Label lblSummary;

        #region "EVENTS"

        protected void Page_Init(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so that a message from an earlier round trip is not shown
            // again.
            base.Message.Text = string.Empty;

            //Take action, to run an operation, step or job, at a specified time
            if (!this.Page.IsPostBack)
            {
                base.SetEndUserButtons(this);

                // Runs only on the first request because the changed header text is kept in view
                // state, and repeating it on a postback would add the product name a second time.
                this.wizSubmit.HeaderText = string.Format("{0} {1}", ConfigurationSettings.AppSettings["ProductName"], this.wizSubmit.HeaderText);

                //default time is two minutes into the future
                DateTime defaultDate = DateTime.Now.AddMinutes(2);
                // Converts the 24-hour clock to the 12-hour form the inputs use: 13:05 gives hour
                // 1 with PM selected; 12:10 gives 0 and then 12 with PM; 00:30 gives 0 and then 12
                // with AM.
                int hour = defaultDate.Hour;
                this.ddlAmPm.SelectedIndex = 0;
                if (hour >= 12)
                {
                    hour = hour - 12;
                    this.ddlAmPm.SelectedIndex = 1;  //pm
                }
                if (hour == 0) hour = 12;

                // The "0#" format pads to two digits, so 7 becomes "07".
                this.txtHour.Text = hour.ToString("0#");
                this.txtMinute.Text = defaultDate.Minute.ToString("0#");
                // Preselects today's weekday in ddlDay.
                this.SetDay();

                // Loads the grid of accessible objects and opens the wizard on the selection step.
                GetObjects();
                this.wizSubmit.ActiveStepIndex = SelectPage;

                this.userObjectAccess = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
                // "<user defined>" is a special schedule name in the access records; whether this
                // user has it decides the UserDefined session flag stored below.
                UserObjectAccessData uoad = userObjectAccess.Item(this.AppName, SessionManager.GetSessionValue(this, SessionManager.Domain), SessionManager.GetSessionValue(this, SessionManager.User), ObjectTypes.Schedule, "<user defined>");
                if (uoad != null)
                {
                    //user created their own
                    Session[SessionManager.UserDefined] = "true";
                }
                else
                {
                    //must use prexisting user defined
                    Session[SessionManager.UserDefined] = "false";
                }
            }

            // Dynamically built parameter boxes do not survive a round trip, so they are rebuilt
            // here. Because they exist again before the button handlers run, those handlers can
            // read the posted values.
            if (this.Page.IsPostBack)
            {
                //if params are rendered
                if (SessionManager.GetSessionBooleanValue(this.Page, SessionManager.ParamsRendered))
                {
                    //test to see if params were for previously selected object
                    string objectType = string.Empty;
                    string objectName = string.Empty;
                    // Reads type and name from the grid row checked in this post; both stay empty
                    // if none is checked.
                    GetObjectNameAndType(ref objectType, ref objectName);

                    // Both branches call ProcessParameters. Setting paramsRendered to true
                    // afterwards makes any later ProcessParameters call in the same request (from
                    // the Next or Previous handler) return without adding rows a second time.
                    if ((SessionManager.GetSessionValue(this, SessionManager.ObjectType) == objectType) ||
                        (SessionManager.GetSessionValue(this, SessionManager.ObjectName) == objectName))
                    {
                        //params already rendered and object is the same as one that was used - 
                        //restore params - this happens when you go backwards and then forwards in the wizard
                        this.ProcessParameters(objectType, objectName);
                        this.paramsRendered = true;
                    }
                    else
                    {
                        //different objects - clear the parameters and start over
                        this.paramsRendered = false;
                        // Drops whatever rows the table holds before rendering for the newly
                        // selected object.
                        this.tblParams.Controls.Clear();
                        //render params now
                        this.ProcessParameters(objectType, objectName);
                        this.paramsRendered = true;
                    }
                }
            }
        }


        /// <summary>
        /// Validates the schedule choice, copies the selected object by its type, records the
        /// user's access to the new name and redirects. Any exception stops the sequence and shows
        /// its message instead.
        /// </summary>
        protected void wizSubmit_FinishButtonClick(object sender, WizardNavigationEventArgs e)
        {
            try
            {
                if (this.chkScheduleName.Checked)
                {
                    // SelectedIndex is -1 when the schedule list is empty, for example when the
                    // user has only the "<user defined>" entry, which GetUserSchedules leaves out.
                    if (this.ddlSchedules.SelectedIndex == -1)
                    {
                        base.Message.Text = "You must select a schedule or enter a day and time.";
                        this.wizSubmit.ActiveStepIndex = SchedulePage;
                        return;
                    }
                }

                string objectType = string.Empty;
                string objectName = string.Empty;

                // Returns without a message if no grid row is checked.
                if (!GetObjectNameAndType(ref objectType, ref objectName))
                    return;

                // The type comes from the grid label and is matched case-insensitively; step and
                // job names are trimmed and cut to 32 characters first, while ProcessOperation
                // does its own truncation.
                switch (objectType.ToLower())
                {
                    case "operation":
                        ProcessOperation(objectName);
                        break;
                    case "step":
                        ProcessStep(objectName, CheckSize(this.txtName.Text, 32));
                        break;
                    case "job":
                        ProcessJob(objectName, CheckSize(this.txtName.Text, 32));
                        break;
                }

                //all gone OK, insert the UserObjectAccess record
                this.InsertUserObjectObject();
                // Passing false does not end the response, so execution continues past the try
                // block and the parameter table and flag below are reset before the redirect is
                // sent.
                this.Response.Redirect("WFrmStatus.aspx", false); //whoo-hoooo
            }
            catch (Exception ex)
            {
                // Facade errors, day lookup and time parsing failures all land here; returning
                // early keeps the rendered parameters and flag as they were.
                base.Message.Text = ex.Message;
                return;
            }

            //clear out parameters
            this.tblParams.Controls.Clear();
            // Resetting the flag makes the next wizard run render parameters with their default
            // values again.
            Session[SessionManager.ParamsRendered] = "false";
        }

        /// <summary>
        /// Validates the current step and prepares the next one: schedule mode, parameter rows,
        /// default name and summary text. It is also called from the sidebar handler, so setting
        /// e.Cancel stops either kind of move.
        /// </summary>
        protected void wizSubmit_NextButtonClick(object sender, WizardNavigationEventArgs e)
        {
            //************DETERMINE THAT AN OBJECT IS SELECTED
            bool selectedRow = false;
            // Any checked row passes; the other methods always use the first checked row.
            for (int i = 0; i < dgObjects.Items.Count; i++)
            {
                CheckBox chk = (CheckBox)dgObjects.Items[i].FindControl("chkSelect");
                if (chk.Checked)
                {
                    selectedRow = true;
                    break;
                }
            }

            if (!selectedRow)
            {
                base.Message.Text = "You must select one item in the list.";
                e.Cancel = true;
                return;
            }

            //************FILTER BASED ON CURRENT PAGE
            //next submit when setting the schedule
            if (e.CurrentStepIndex == SchedulePage)
            {
                //determine schedule was chosen and NOT no default to set
                if (this.wizSubmit.ActiveStepIndex == SchedulePage)
                {
                    // Going on from the schedule step needs one of the two mode checkboxes; the
                    // mutually exclusive extenders let at most one be checked.
                    if (!this.chkDayAndTime.Checked && !this.chkScheduleName.Checked)
                    {
                        base.Message.Text = "You must enter a schedule.";
                        e.Cancel = true;
                        return;
                    }
                }
            }

            //determine any schedules and use subordinatie logic if only one is avaialble for this user
            if (e.NextStepIndex == SchedulePage)
            {
                // Before the schedule step is shown, the user's schedule access records decide
                // whether choosing a named schedule makes sense.
                IUserObjectAccess uoaf = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
                SortedList sl = uoaf.ItemsByType(this.ApplicationName, Session[SessionManager.Domain].ToString(), Session[SessionManager.User].ToString(), ObjectTypes.Schedule.ToString());
                // With no schedule records, or only the "<user defined>" one, there is nothing to
                // choose from, so the step is locked to day-and-time entry and the handler stops
                // here.
                if (sl.Count == 0)
                {
                    SetEnterDayTimeOnly();
                    return;
                }
                
                if (sl.Count == 1)
                {
                    UserObjectAccessData uoad = (UserObjectAccessData)sl.GetByIndex(0);
                    // Compared case-insensitively with the special name; GetUserSchedules also
                    // leaves this entry out of the drop-down.
                    if (uoad.ObjectName.ToLower() == "<user defined>")
                    {
                        SetEnterDayTimeOnly();
                        return;
                    }
                }
            }

            //next submit when going forward params
            if (e.NextStepIndex == ParameterPage)
            {
                //1st test to see if there are any params - if not then skip to the "name" step

                string objectType = string.Empty;
                string objectName = string.Empty;
                GetObjectNameAndType(ref objectType, ref objectName);
                // ProcessParameters renders the rows and returns false when the object has no
                // parameter group, so the wizard jumps straight to the name step and fills in a
                // default name.
                if (!ProcessParameters(objectType, objectName))
                {
                    //skip params
                    this.wizSubmit.ActiveStepIndex = NamePage;
                    ProcessName();
                    return;
                }
            }
            else
            {
                // Prefills txtName from the object and the chosen time each time the name step is
                // entered.
                if (e.NextStepIndex == NamePage)
                {
                    ProcessName();
                }

                //next submit when going forward to last page
                if (e.NextStepIndex == FinishPage)
                {
                    //get back summary information

                    //************GET DATA DATA
                    selectedRow = false;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Click the Submit button below to perform the following:").Append("<p></p>").Append("<p></p>");

                    // The counter is declared outside the loop so that the index of the checked
                    // row is still available after the break.
                    int i;
                    for (i = 0; i < dgObjects.Items.Count; i++)
                    {
                        CheckBox chk = (CheckBox)dgObjects.Items[i].FindControl("chkSelect");
                        if (chk.Checked)
                        {
                            selectedRow = true;
                            break;
                        }
                    }

                    Label lblObjectType =  null;
                    Label lblObjectName = null;
                    if (selectedRow) 
                    {
                        lblObjectName = (Label)dgObjects.Items[i].FindControl("lblObjectName");
                        lblObjectType = (Label)dgObjects.Items[i].FindControl("lblObjectType");
                    }
                    // When no row is checked, or the labels are missing, the summary shows only
                    // the header sentence.
                    if ((lblObjectName != null) && (lblObjectType != null))
                    {
                        // Day-and-time mode lists the day, hour, minute and AM/PM as entered;
                        // otherwise the chosen schedule's name is shown.
                        if (this.chkDayAndTime.Checked)
                        {
                            sb.Append(string.Format("Process the <strong>{0} {1}</strong> on <strong>{2}</strong> at <strong>{3}:{4}{5}</strong>.", lblObjectType.Text, lblObjectName.Text, this.ddlDay.SelectedValue, this.txtHour.Text, this.txtMinute.Text, this.ddlAmPm.SelectedValue));
                        }
                        else
                        {
                            sb.Append(string.Format("Process the <strong>{0} {1}</strong> using Schedule <strong>{2}</strong>.", lblObjectType.Text, lblObjectName.Text, ddlSchedules.SelectedValue));
                        }
                    }

                    // The text holds HTML markup, which the label passes through to the page.
                    this.lblSummary.Text = sb.ToString();
                }
            }
        }

        /// <summary>
        /// When going back onto the parameter step, an object with no parameters has nothing to
        /// show there, so the wizard goes to the schedule step instead. RenderParams does not add
        /// rows a second time because Page_Load has already set paramsRendered.
        /// </summary>
        protected void wizSubmit_PreviousButtonClick(object sender, WizardNavigationEventArgs e)
        {
            if (e.NextStepIndex == ParameterPage)
            {
                string objectType = string.Empty;
                string objectName = string.Empty;
                GetObjectNameAndType(ref objectType, ref objectName);
                if (!ProcessParameters(objectType, objectName))
                {
                    //skip params
                    this.wizSubmit.ActiveStepIndex = SchedulePage;
                }
            }
        }

        /// <summary>
        /// Returns to the first step and discards the rendered parameters so that the next
        /// selection starts from its default values.
        /// </summary>
        protected void wizSubmit_CancelButtonClick(object sender, EventArgs e)
        {
            this.wizSubmit.ActiveStepIndex = SelectPage;

            //clear out parameters
            this.tblParams.Controls.Clear();
            Session[SessionManager.ParamsRendered] = "false";
        }

        /// <summary>
        /// Passes the same event arguments on, so a validation failure in the Next logic cancels
        /// the sidebar move as well.
        /// </summary>
        protected void wizSubmit_SideBarButtonClick(object sender, WizardNavigationEventArgs e)
        {
            //for some reason (bug?) when this feature is turned off the Next/Submit button is replaced with the SideBarButton.
            //need this code to emulate the Next/Submit button operation
            wizSubmit_NextButtonClick(sender, e);
        }

        #endregion

        #region "DATAGRID EVENTS"

        /// <summary>
        /// Paging is handled by the base page's PageChanged helper.
        /// </summary>
        protected void dgObjects_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            PageChanged(dgObjects, source, e);          
        }

        protected void dgObjects_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            //GET DATASOURCE ALMOST ALWAYS FROM SESSION
            DataView dv = SessionManager.Get(this.Session, "dataObject");
            // Sorts the view cached in session rather than fetching the list again, then binds and
            // stores the sorted view so that later paging keeps the order.
            dgObjects.DataSource = dv;

            //SORT THE GRID
            SortGridData(dv, e.SortExpression.ToString());

            //ESTABLISH THE PERSISTANCE
            dgObjects.DataBind();
            // Saves the sort state with the view under the same "dataObject" key used by
            // GetObjects and CacheLoad.
            SessionManager.SortSet(this.Session, dv, "dataObject");
        }

        protected void dgObjects_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
        }
        #endregion

        #region "PRIVATE METHODS"

        /// <summary>
        /// Records that the user may access the new run: its name is the trimmed txtName text, and
        /// the selected grid object supplies the original name and type.
        /// </summary>
        private void InsertUserObjectObject()
        {
            UserObjectAccessData uoad = new UserObjectAccessData();
            uoad.AppName = this.ApplicationName;
            //get object info
            string objectType = string.Empty;
            string originalName = string.Empty;
            GetObjectNameAndType(ref objectType, ref originalName);

            //ObjectName now is appended with user defined info
            uoad.ObjectName = this.txtName.Text.Trim();
            uoad.OriginalName = originalName;
            // Enum.Parse is case-sensitive and throws if the grid's type text is not an
            // ObjectTypes name; the Finish handler's catch then shows the message.
            uoad.ObjectType = (ObjectTypes)System.Enum.Parse(typeof(ObjectTypes), objectType);
            uoad.UserName = SessionManager.GetSessionValue(this, SessionManager.User);
            uoad.ModUser = uoad.UserName;

            IUserObjectAccess uoaf = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
            uoaf.AddUserObjectObject(uoad);
        }


        /// <summary>
        /// Fetches the user's accessible objects, turns them into a view, caches that view in
        /// session for sorting and paging, and binds the grid.
        /// </summary>
        private void GetObjects()
        {
            //POPULATE DATAGRID
            Session[SessionManager.DataObject] = null;
            userObjectAccess = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
            sortedList = GetList();
            // A null list leaves the grid unbound, with no message set.
            if (sortedList == null) return;

            dgObjects.DataSource = SortedListToDataView(sortedList);
            SessionManager.Set(this.Session, (DataView)dgObjects.DataSource, "dataObject");

            dgObjects.DataBind();
        }

        /// <summary>
        /// Compares each day item's text, lowercased, with the lowercased DayOfWeek name such as
        /// "tuesday" and selects the first match.
        /// </summary>
        private void SetDay()
        {
            int itemIndex = 0;
            string todaysDay = DateTime.Now.DayOfWeek.ToString().ToLower();
            for (itemIndex = 0; itemIndex < ddlDay.Items.Count; itemIndex++)
            {
                if ((ddlDay.Items[itemIndex].Text.ToLower()) == todaysDay) break;
            }
            ddlDay.SelectedIndex = itemIndex;
        }

        /// <summary>
        /// Fills the schedule drop-down with the names of the user's schedule access records,
        /// leaving out "&lt;user defined&gt;". Text and value are both the name, which
        /// GetScheduleName and ProcessName later use to look the schedule up.
        /// </summary>
        private void GetUserSchedules()
        {
            this.ddlSchedules.Items.Clear();

            userObjectAccess = (IUserObjectAccess)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.UserObjectAccess.ToString(), Computer, EsPort);
            SortedList sl = userObjectAccess.ItemsByType(ApplicationName, Session[SessionManager.Domain].ToString(), 
                Session[SessionManager.User].ToString(), ObjectTypes.Schedule.ToString());
            DataTable dt = new DataTable("ObjectAccess");
            dt.Columns.Add("Name", typeof(string));
            DataRow dr = null;
            int cnt = 0;
            foreach (DictionaryEntry de in sl)
            {
                cnt++;
                UserObjectAccessData uoad = (UserObjectAccessData)de.Value;
                if (uoad.ObjectName.ToLower() != "<user defined>")
                {
                    dr = dt.NewRow();
                    dr["Name"] = uoad.ObjectName;
                    dt.Rows.Add(dr);
                }
            }
            this.ddlSchedules.DataSource = dt;
            this.ddlSchedules.DataMember = "Schedules";
            this.ddlSchedules.DataTextField = "Name";
            this.ddlSchedules.DataValueField = "Name";
            this.ddlSchedules.DataBind();
        }

        /// <summary>
        /// Shows or hides the day and time inputs together. When they are hidden, the hour
        /// validator and the client-side minute check are switched off so that hidden fields do not
        /// block the step.
        /// </summary>
        private void SetRunOnFields(bool turnOn)
        {
            this.lblRunTime.Visible = turnOn;
            this.txtHour.Visible = turnOn;
            this.txtMinute.Visible = turnOn;
            this.ddlDay.Visible = turnOn;
            this.lblRunOnDay.Visible = turnOn;
            this.ddlAmPm.Visible = turnOn;
            this.lblTimeSep.Visible = turnOn;
            this.rvHours.Enabled = turnOn;
            this.rvMinutes.EnableClientScript = turnOn;
        }

        /// <summary>
        /// Shows or hides the schedule name label and drop-down.
        /// </summary>
        private void SetScheduleFields(bool turnOn)
        {
            this.lblName.Visible = turnOn;
            this.ddlSchedules.Visible = turnOn;
        }


        /// <summary>
        /// Rebinds the grid from the view cached in session without calling the facade.
        /// </summary>
        private void CacheLoad()
        {
            DataView dv = SessionManager.Get(Session, "dataObject");
            dgObjects.DataSource = dv;
            dgObjects.DataBind();
        }


        /// <summary>
        /// Chooses between a fresh fetch and the cached view, depending on whether the session's
        /// DataObject slot is empty.
        /// </summary>
        private void LoadDataSource()
        {
            if (Session[SessionManager.DataObject] == null)
                GetObjects();
            else
                CacheLoad();
        }

        /// <summary>
        /// Needs userObjectAccess to be set first; GetObjects assigns it just before calling this.
        /// </summary>
        private SortedList GetList()
        {
            return userObjectAccess.Items(ApplicationName, (string)Session[SessionManager.Domain], (string)Session[SessionManager.User]);
        }

        /// <summary>
        /// Builds a three-column table from the access records. It keeps only operations, steps and
        /// jobs, leaves Description empty, and sets the count message shown above the grid.
        /// </summary>
        private DataView SortedListToDataView(SortedList sl)
        {
            DataTable dt = new DataTable("UserObjectAccess");
            DataColumnCollection dcc = dt.Columns;

            dcc.Add("ObjectName", typeof(string));
            dcc.Add("ObjectType", typeof(string));
            dcc.Add("Description", typeof(string));

            DataRow dr;
            int cnt = 0;

            foreach (UserObjectAccessData uoad in sl.Values)
            {
                dr = dt.NewRow();
                dr["ObjectName"] = uoad.ObjectName;
                dr["ObjectType"] = uoad.ObjectType.ToString();
                dr["Description"] = string.Empty;

                // Other record types, such as schedules, are skipped and not counted.
                if ((uoad.ObjectType.ToString() == ObjectTypes.Operation.ToString()) ||
                    (uoad.ObjectType.ToString() == ObjectTypes.Step.ToString()) ||
                    (uoad.ObjectType.ToString() == ObjectTypes.Job.ToString()))
                {
                    dt.Rows.Add(dr);
                    cnt++;
                }
            }

            if (cnt == 0)
            {
                base.Message.Text = "No access has been provided.  Contact your application support team to set up the appropriate access.";
            }
            else
            {
                base.Message.Text = cnt.ToString() + " records in list.  Select an item in the list and click the Next button.";
            }

            // Returns the table's default view, unsorted, in the SortedList's key order.
            return dt.DefaultView;
        }

        #endregion


        /// <summary>
        /// Switches the schedule step between its two modes; the schedule list is read again each
        /// time named-schedule mode is turned on. If neither box is checked, both groups keep their
        /// current visibility.
        /// </summary>
        protected void chkScheduleName_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkDayAndTime.Checked)
            {
                this.SetScheduleFields(false);
                this.SetRunOnFields(true);
            }

            if (this.chkScheduleName.Checked)
            {
                this.SetScheduleFields(true);
                this.GetUserSchedules();
                this.SetRunOnFields(false);
            }
        }

        /// <summary>
        /// Maps the selected day value, case-insensitively, from a full English day name such as
        /// "Monday" to the schedule enum; any other value throws, and the Finish handler's catch
        /// shows the message.
        /// </summary>
        private ScheduleOnDayOfWeek GetDayForSchedule()
        {
            ScheduleOnDayOfWeek dayOfWeek = ScheduleOnDayOfWeek.DOWSun;
            switch (ddlDay.SelectedValue.ToLower())
            {
                case "sunday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWSun;
                    break;
                case "monday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWMon;
                    break;
                case "tuesday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWTue;
                    break;
                case "wednesday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWWed;
                    break;
                case "thursday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWThu;
                    break;
                case "friday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWFri;
                    break;
                case "saturday":
                    dayOfWeek = ScheduleOnDayOfWeek.DOWSat;
                    break;
                default:
                    throw new System.ApplicationException("Schedule day could not be determined.");
            }

            return dayOfWeek;
        }

        /// <summary>
        /// Converts the 12-hour inputs to a 24-hour time: "07", "30" and PM give 19:30; "12" with
        /// AM gives 0:30 for minute 30; "12" with PM stays 12. int.Parse throws on non-numeric
        /// text.
        /// </summary>
        private DateTime GetScheduleTime()
        {
            //COMPUTE THE STARTTIME
            int hours = int.Parse(this.txtHour.Text);
            int minutes = int.Parse(this.txtMinute.Text);

            if (ddlAmPm.Text.ToLower() == "am")
            {
                if (hours == 12) hours = 0;
            }
            else
            {
                if (hours != 12)
                {
                    hours = hours + 12;
                }
            }

            // The date part is always today; the chosen weekday is carried separately in the
            // schedule's DayOfWeek.
            DateTime startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, minutes, 0);
            return startTime;
        }

        /// <summary>
        /// Create schedule to be associated with the job/step/operation that runs once at the specified time on the specified day
        /// </summary>
        private ScheduleData CreateSchedule(ISchedules schedules, string name)
        {
            // Builds a weekly schedule with interval 1 and the RunUserDefinedOnce option, using
            // the chosen weekday and start time. The description names Thread.CurrentPrincipal's
            // identity, while ModUser comes from the session user. The schedule is added before
            // the object that refers to it by name.
            ScheduleData sd = new ScheduleData();
            sd.AppName = this.ApplicationName;
            sd.SchedName = name;
            sd.Description = string.Format("User defined: {0}", Thread.CurrentPrincipal.Identity.Name);
            sd.FrequencyType = ScheduleTypes.Weekly;
            sd.FreqInterval = 1;
            sd.SpecificDates = new SortedList();
            sd.DayOfWeek = GetDayForSchedule();
            sd.Enabled = true;
            sd.ModUser = SessionManager.GetSessionValue(this, SessionManager.User);
            sd.SpecificTimes = new SortedList();
            sd.RunBetween = ScheduleRecurringOptions.RunUserDefinedOnce;
            sd.StartTime = GetScheduleTime(); 
            schedules.Add(sd);

            return sd;
        }

        /// <summary>
        /// Loads a parameter group by name through the parameter-group facade.
        /// </summary>
        private ParamGroupData GetParamGroupData(string paramGroupName)
        {
            //Interogate param group to find params dependent on that group - render dynamically
            IFacade ipg = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ParameterGroups.ToString(), Computer, EsPort);
            return (ParamGroupData)ipg.Item(ApplicationName, paramGroupName);
        }

        private string GetParameterValue(string name)
        {
            TextBox tb = (TextBox)tblParams.FindControl("txt" + name.Replace("@", string.Empty));
            return tb.Text;
        }

        private void ApplyParameters(OperationData od, string paramList)
        {
            ParamGroupData pgd = null;
            if ((paramList != "<none>") && (paramList.Length > 0))
            {
                pgd = GetParamGroupData(paramList);

                //traverse each parameter, get actual parameter name, get actual value form text box
                foreach (DictionaryEntry de in pgd.ParamGroupParams)
                {
                    // Each parameter record is read separately to get its real name, which may
                    // differ from the group entry's ParamName.
                    IFacade ipf = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), Computer, EsPort);
                    ParamGroupParamData pgpd = (ParamGroupParamData)de.Value;
                    ParamData pd = (ParamData)ipf.Item(this.ApplicationName, pgpd.ParamName);

                    //get value
                    string paramValue = GetParameterValue(pd.Name);

                    //actual name is like "@Book"
                    od.OperationText = od.OperationText.Replace(pd.Name, paramValue);
                }
            }
        }

        /// <summary>
        /// In named-schedule mode, returns the selected schedule's stored name. Otherwise it
        /// creates a new schedule named by the untrimmed txtName text and returns that text. Each
        /// Process method calls this once, before any child copies are made.
        /// </summary>
        private string GetScheduleName()
        {
            ISchedules schedules = (ISchedules)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), Computer, EsPort); ;
            ScheduleData sd = null;
            if (this.chkScheduleName.Checked)
            {
                sd = (ScheduleData)schedules.Item(this.ApplicationName, this.ddlSchedules.SelectedValue);
                return sd.SchedName;
            }
            else
            {
                sd = CreateSchedule(schedules, this.txtName.Text);
                return this.txtName.Text;
            }
        }

        /// <summary>
        /// Trims and then keeps at most the first size characters, so a 40-character name becomes
        /// its first 32.
        /// </summary>
        private string CheckSize(string name, int size)
        {
            name = name.Trim();
            if (name.Trim().Length > size)
            {
                name = name.Substring(0, size);
            }
            return name;
        }

        private string GetDomainUser()
        {
            return string.Format(DomainUserFormat, SessionManager.GetSessionValue(this, SessionManager.Domain), SessionManager.GetSessionValue(this, SessionManager.User));
        }

        /// <summary>
        /// Loads the operation by its original name, renames it to the run name cut to 32
        /// characters, links it to the schedule, marks it run-once, and substitutes the parameter
        /// values into its text. Adding it stores it under the new name.
        /// </summary>
        private void ProcessOperation(string name)
        {
            IOperations ops = (IOperations)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);
            OperationData od = (OperationData)ops.Item(this.ApplicationName, name);

            //set schedule name to user provided schedule name or new schedule
            od.SchedName = GetScheduleName();
            od.RunOnce = true;
            string paramList = string.Empty;

            //mod date, moduser set at database level
            od.Name = CheckSize(this.txtName.Text, 32);
            od.Description = string.Format(OperationDescriptionFormat, this.txtName.Text, od.Description);
            // The description is capped at 64 characters after prefixing the run name.
            if (od.Description.Length > 64) od.Description = od.Description.Substring(0, 64);
            od.ModUser = this.GetDomainUser();

            ApplyParameters(od, od.ParamList);

            ops.Add(od);
        }

        /// <summary>
        /// Copies a step under newName. Each of its operations is first added as a copy under a
        /// generated name with the step's parameter values applied. The step's operation entries
        /// are then pointed at those copies, and the step is added last so that every operation it
        /// names already exists.
        /// </summary>
        private void ProcessStep(string originalName, string newName)
        {
            ISteps steps = (ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
            IOperations ops = (IOperations)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);
            StepData sd = (StepData)steps.Item(this.ApplicationName, originalName);
            sd.Name = newName;
            sd.RunOnce = true;
            //mod date, moduser set at database level

            //set schedule name to user provided schedule name or new schedule
            sd.SchedName = GetScheduleName();
            string criteriaParamList = sd.ParamList;

            //change each ID in the SortedList to process them one at a time
            int cnt = 1;
            foreach (DictionaryEntry de in sd.StepOperations)
            {
                StepOperationData sod = (StepOperationData)de.Value;
                sod.StepName = newName;   //new name

                OperationData od = (OperationData)ops.Item(this.ApplicationName, sod.OperationName);
                // A Guid without hyphens is 32 hex characters, which stays within the 32-character
                // limit used for names.
                od.Name = Guid.NewGuid().ToString().Replace("-", string.Empty);
                od.Description = string.Format(DescriptionFormat, cnt.ToString(), newName, od.Description);
                if (od.Description.Length > 64) od.Description = od.Description.Substring(0, 64);
                cnt++;
                od.RunOnce = true;

                this.ApplyParameters(od, criteriaParamList);

                od.ModUser = this.GetDomainUser();

                // The operation is added before its entry is renamed, so the step never refers to
                // a name that has not been stored.
                ops.Add(od);

                //change the ID in the SortedList to our new ID 
                sod.OperationName = od.Name;
            }
                
            sd.ModUser = this.GetDomainUser();

            steps.Add(sd);
        }

        /// <summary>
        /// Copies a job three levels deep, adding the operations first, then each step, and finally
        /// the job. The job's own parameter list is applied to every copied operation in every
        /// step.
        /// </summary>
        private void ProcessJob(string originalName, string newName)
        {
            IOperations ops = (IOperations)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);
            ISteps steps = (ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
            IJobs jobs = (IJobs)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort);
            JobData jd = (JobData)jobs.Item(this.ApplicationName, originalName);
            jd.Name = newName;
            jd.RunOnce = true;
            //mod date, moduser set at database level

            jd.SchedName = GetScheduleName();
            string criteriaParamList = jd.ParamList;

            // cnt numbers the job's steps from 1; cnt1 restarts at 1 for the operations inside
            // each step.
            int cnt = 1;
            //change each ID in the JOBSTEP sortedlist to process them one at a time
            foreach (DictionaryEntry de in jd.JobSteps)
            {
                JobStepData jsd = (JobStepData)de.Value;
                jsd.JobName = newName;   //new name

                StepData sd = (StepData)steps.Item(this.ApplicationName, jsd.StepName);
                sd.Name = Guid.NewGuid().ToString().Replace("-", string.Empty);
                // The job-step entry is pointed at the new step name straight away; the step
                // itself is added after its operations.
                jsd.StepName = sd.Name;
                sd.Description = string.Format(DescriptionFormat, cnt.ToString(), newName, sd.Description);
                if (sd.Description.Length > 64) sd.Description = sd.Description.Substring(0, 64);
                cnt++;
                sd.RunOnce = true;

                int cnt1 = 1;
                //change each ID in the sortedlist to our new ID for the operation
                foreach (DictionaryEntry de1 in sd.StepOperations)
                {
                    StepOperationData sod = (StepOperationData)de1.Value;
                    // Operation entries inside the copied step must carry the step's generated
                    // name, not the job's new name.
                    sod.StepName = sd.Name;   //self referential to step name are should remain unchanged to the JSD.OperationName

                    OperationData od = (OperationData)ops.Item(this.ApplicationName, sod.OperationName);
                    od.Name = Guid.NewGuid().ToString().Replace("-", string.Empty);
                    od.Description = string.Format(DescriptionFormat, cnt1.ToString(), newName, od.Description);
                    if (od.Description.Length > 64) od.Description = od.Description.Substring(0, 64);
                    cnt1++;
                    od.RunOnce = true;

                    //good time to process params here
                    this.ApplyParameters(od, criteriaParamList);

                    od.ModUser = this.GetDomainUser();

                    ops.Add(od);

                    //change the ID in the SortedList to our new ID for the operation
                    sod.OperationName = od.Name;
                }

                sd.ModUser = this.GetDomainUser();

                steps.Add(sd);
            }
            jd.ModUser = this.GetDomainUser();
            // The job is added last, once every step and operation it names exists under its new
            // name.
            jobs.Add(jd);
        }

        /// <summary>
        /// Finds the first checked grid row and returns its type and name labels. It returns false
        /// with both values empty when nothing is checked.
        /// </summary>
        private bool GetObjectNameAndType(ref string objectType, ref string objectName)
        {
            bool isOK = false;
            objectType = string.Empty;
            objectName = string.Empty;

            //************DETERMINE THAT AN OBJECT IS SELECTED
            int i = 0;
            for (i = 0; i < dgObjects.Items.Count; i++)
            {
                CheckBox chk = (CheckBox)dgObjects.Items[i].FindControl("chkSelect");
                if (chk.Checked)
                {
                    isOK = true;
                    break;
                }
            }

            //user must have selected something
            if (isOK)
            {
                Label lblObjectName = (Label)dgObjects.Items[i].FindControl("lblObjectName");
                Label lblObjectType = (Label)dgObjects.Items[i].FindControl("lblObjectType");

                objectType = lblObjectType.Text;
                objectName = lblObjectName.Text;
            }

            return isOK;
        }

        /// <summary>
        /// Adds one row per group parameter, holding a label and a text box whose IDs come from the
        /// parameter name without "@". When there is no group, or the group is empty, it adds a
        /// single message row instead. It does nothing if the rows were already built in this
        /// request.
        /// </summary>
        private void RenderParams(string objectType, string objectName, ParamGroupData pgd)
        {
            if (paramsRendered) return;

            if ((pgd == null) || (pgd.ParamGroupParams.Count == 0))
            {
                //show a message - nothing to change
                TableRow tr = new TableRow();
                TableCell tc = new TableCell();
                Label lbl = new Label();

                lbl.Text = string.Format("There are no parameters for {0} {1}.  Click the Next button to continue.", objectType, objectName);
                tc.Controls.Add(lbl);
                tr.Cells.Add(tc);
                tblParams.Rows.Add(tr);
            }
            else
            {
                // On the first rendering the boxes get their default values. When rows are rebuilt
                // on a postback, the flag is already set and the boxes are left empty, so the
                // posted values fill them and the user's edits are not overwritten.
                bool useParamValue = !SessionManager.GetSessionBooleanValue(this.Page, SessionManager.ParamsRendered);

                //loop through each param - set name, rowscols, etc when showing it, set value to param UNLESS user just clicked the Back button in which case use the values they had already set so as not to overwrite them!!!
                foreach (DictionaryEntry de in pgd.ParamGroupParams)
                {
                    ParamGroupParamData pgpd = (ParamGroupParamData)de.Value;

                    //get param for prompt\default
                    IFacade ip = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString(), Computer, EsPort);
                    ParamData pd = (ParamData)ip.Item(pgpd.AppName, pgpd.ParamName);

                    //RENDER CONTROLS
                    TableRow tr = new TableRow();
                    TableCell tc = new TableCell();
                    Label lbl = new Label();
                    // For "@Book" the label ID is "lblBook" and the text box ID is "txtBook", the
                    // ID GetParameterValue searches for.
                    lbl.ID = "lbl" + pd.Name.Replace("@", "");
                    lbl.CssClass = "scrnLabel";
                    lbl.Text = pd.Description + ":";
                    tc.Controls.Add(lbl);
                    tr.Cells.Add(tc);

                    tc = new TableCell();
                    TextBox tb = null;
                    // Parameters whose format method is "datetime" get a calendar popup, and no
                    // default value is written into their box.
                    if (pd.FormatMethod.ToLower() == "datetime")
                    {
                        tb = new TextBox();
                        tb.ID = "txt" + pd.Name.Replace("@", "");
                        tb.CssClass = "TextBox";

                        CalendarExtender ce = new AjaxControlToolkit.CalendarExtender();
                        ce.CssClass = "CalendarDropDown";
                        // "d" is the short date pattern of the current culture.
                        ce.Format = "d";
                        ce.TargetControlID = "txt" + pd.Name.Replace("@", "");
                        ce.PopupPosition = CalendarPosition.BottomRight;

                        tc.Controls.Add(tb);

                        // The extender is added next to the table rather than inside a cell; it
                        // finds its box through TargetControlID.
                        tblParams.Parent.Controls.Add(ce);
                    }
                    else
                    {
                        tb = new TextBox();
                        tb.ID = "txt" + pd.Name.Replace("@", "");
                        tb.CssClass = "TextBox";
                        if (useParamValue)
                            tb.Text = pd.ParamValue;
                        tc.Controls.Add(tb);
                    }

                    tr.Cells.Add(tc);

                    tblParams.Rows.Add(tr);
                }

                // Marks in session that the rows have been rendered once for this wizard run;
                // Page_Load relies on this to rebuild them on later postbacks.
                Session[SessionManager.ParamsRendered] = true;
            }
        }

        /// <summary>
        /// Reads the parameter-group name from the selected operation, step or job and renders its
        /// rows. It returns true only when a real group name is present, and an unknown type leaves
        /// the list empty, so the result is false.
        /// </summary>
        private bool ProcessParameters(string objectType, string objectName)
        {
            //DETERMINE PARAMLIST
            string paramList = string.Empty;
            switch (objectType.ToLower())
            {
                case "operation":
                    IOperations ops = (IOperations)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Operations.ToString(), Computer, EsPort);
                    OperationData od = (OperationData)ops.Item(this.ApplicationName, objectName);
                    paramList = od.ParamList;
                    break;
                case "step":
                    ISteps steps = (ISteps)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Steps.ToString(), Computer, EsPort);
                    StepData sd = (StepData)steps.Item(this.ApplicationName, objectName);
                    paramList = sd.ParamList;
                    break;
                case "job":
                    IJobs jobs = (IJobs)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Jobs.ToString(), Computer, EsPort);
                    JobData jd = (JobData)jobs.Item(this.ApplicationName, objectName);
                    paramList = jd.ParamList;
                    break;
            }

            if ((paramList.Length > 0) && (paramList != "<none>"))
            {
                //Interogate param group to find params dependent on that group - render dynamically
                this.RenderParams(objectType, objectName, GetParamGroupData(paramList));
                return true;
            }

            this.RenderParams(objectType, objectName, null);
            return false;
        }

        /// <summary>
        /// Sets the name from the selected object, the schedule day and the start time, e.g. "name, Monday, 9:38 PM".
        /// </summary>
        private void ProcessName()
        {
            //calculate scheduled start time
            string objectType = string.Empty;
            // Uses the first checked grid row for the object name.
            string objectName = string.Empty;
            GetObjectNameAndType(ref objectType, ref objectName);

            ISchedules schedules = (ISchedules)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Schedules.ToString(), Computer, EsPort);
            ScheduleData schedule = (ScheduleData)schedules.Item(this.ApplicationName, this.ddlSchedules.SelectedValue);

            if (this.chkScheduleName.Checked)
            {
                // In named-schedule mode the name uses the schedule's next-run weekday and stored
                // start time, e.g. "Nightly, Monday, 9:38 PM".
                this.txtName.Text = string.Format(OperationNameFormat, objectName, schedule.NextRunDate.DayOfWeek, schedule.StartTime.ToShortTimeString());
            }
            else
            {
                // In day-and-time mode the inputs are parsed as a time today, using the current
                // culture, so "09", "05" and PM format as "9:05 PM"; the day comes from the
                // drop-down value.
                DateTime dt = DateTime.Parse(DateTime.Now.Date.ToShortDateString() + " " + this.txtHour.Text + ":" + this.txtMinute.Text + " " + this.ddlAmPm.SelectedValue);
                this.txtName.Text = string.Format(OperationNameFormat, objectName, this.ddlDay.SelectedValue, dt.ToShortTimeString());
            }

            // The default name is cut to 32 characters, the same limit used when the copies are
            // named.
            this.txtName.Text = CheckSize(this.txtName.Text, 32);
        }

        /// <summary>
        /// Forces day-and-time mode, shows its fields, and disables the schedule checkbox so that
        /// the user cannot switch to named schedules.
        /// </summary>
        private void SetEnterDayTimeOnly()
        {
            this.SetRunOnFields(true);
            this.chkDayAndTime.Checked = true;
            this.chkScheduleName.Checked = false;
            this.chkScheduleName.Enabled = false;
        }
    }
}
