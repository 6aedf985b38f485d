/*
 * Runs a searchable lookup screen for correspondence schedules and the actions on its grid rows.
 * The InitView overloads store the account number, setup type, modal flag and a skip-search flag
 * in state, then open the page; InitialLoad later reads that state to set the title, fill the
 * dropdowns and decide whether to search. OnSearchCorrespondences turns control values and state
 * into filter operatives, runs one query and hands the first table to
 * PopulateCorrespondenceScheduleGrid, which fills the display columns for each page. Cancel,
 * resend and file-download handlers edit the grid's rows in memory instead of searching again.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Summary description for LookupCorrespondenceScheduleApplet.
    /// </summary>
    public class LookupCorrespondenceScheduleApplet : ChildVisualApplet
    {
        #region Monikers
        /// <summary>
        /// Key of the process setup component that SetDefaultValues puts into CompList.
        /// PopulateCorrespondenceSchedule and GetCorrespondenceProcessType look it up by this same
        /// key and reload the one shared instance for each setup key.
        /// </summary>
        private const string m_CORRESPONDENCEPROCESSSETUP = "CorrespondenceProcessSetup";
        #endregion Monikers

        #region Member Constants
        /// <summary>
        /// Relative page path. PageUrl appends it to PagePath, and every InitView overload opens
        /// that combined URL, either as a modal window or as the current view.
        /// </summary>
        private const string m_PAGEURL = @"/LookupCorrespondenceSchedule.aspx";
        /// <summary>
        /// Product family passed with every common ID, both in the filter operatives of the search
        /// and in the schema loader calls. It must match the family under which the
        /// CorrespondenceSchedule common IDs are registered.
        /// </summary>
        private const string m_sProductFamily = "Core.Correspondence";

        /// <summary>
        /// Monikers passed to NewComponent. m_CORRESPONDENCEPROCESSSETUPMONIKER and
        /// m_CORRESPONDENCEPSETUPMoniker hold the same string.
        /// </summary>
        private const string m_CORRESPONDENCESCHEDULEMONIKER = "Welririx.Core.Correspondence.CorrespondenceSchedule";
        private const string m_CORRESPONDENCESMONIKER = "Welririx.Core.Correspondence.CorrespondenceCollection";
        private const string m_CORRESPONDENCEMONIKER = "Welririx.Core.Correspondence.Correspondence";
        private const string m_CORRESPONDENCEPROCESSSETUPMONIKER = "Welririx.Core.Correspondence.CorrespondenceProcessSetup";
        private const string m_CORRESPONDENCEPROCESSSETUPTYPEMONIKER = "Welririx.Core.Correspondence.CorrespondenceProcessSetupType";
        private const string m_CORRESPONDENCEREPORTMONIKER = "Welririx.Core.Report.CorrespondenceReport";

        /// <summary>
        /// State keys. AccountNumber is set by the four-argument InitView and read by
        /// RenderCorrespondenceSchedulePage and by the first search, which clears it after use.
        /// SetupTypeTable holds the table loaded for the setup type dropdown. OpenModal and
        /// IsInitialSearchNotRequired steer InitialLoad. SetupType holds the selected type filter.
        /// </summary>
        private const string m_SVAccountNumber = "AccountNumber";
        private const string m_SVSetupTypeTable = "SetupTypeTable";
        private const string m_SVOpenModal = "OpenModal";
        private const string m_SVIsInitialSearchNotRequired = "IsInitialSearchNotRequired";
        private const string m_SVSetupType = "SetupType";
        /// <summary>
        /// Monikers of the child applets opened by CallChildApplet: the setup lookup from
        /// OnClickCorrespondenceSetup and the account number popup from
        /// OnAccountNumberCustomPopupClick.
        /// </summary>
        private const string m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker = "Welririx.Core.Correspondence.CorrespondenceSetupLookupApplet";
        private const string m_ACCOUNTNOPopUpMoniker = "Welririx.Billing.AccountNumberPopupApplet";
        private const string m_CORRESPONDENCEPSETUPMoniker = "Welririx.Core.Correspondence.CorrespondenceProcessSetup";
        /// <summary>
        /// Control IDs, matched by GetControlValueContaining and FindControl. The eb, cb and sr
        /// prefixes also matter to OnClickClear, which picks the controls to blank by whether their
        /// keys contain these substrings.
        /// </summary>
        private const string m_STATUSDropdownBox = "ddbStatus";
        private const string m_ACCOUNTEditBox = "ebAccount";
        private const string m_SETUPNAMEEditBox = "ebSetupName";
        private const string m_SETUPTYPEDropdownBox = "ddbSetupType";
        private const string m_EMAILCheckBox = "cbEmail";
        private const string m_ATTACHMENTCheckBox = "cbAttachment";
        private const string m_SCHEDULEDATEEQUALSRadioButton = "rbScheduleDateEquals";
        private const string m_SCHEDULEDAYSAHEADRadioButton = "rbScheduleDaysAhead";
        private const string m_SHEDULEDATEBETWEENRadioButton = "rbSheduleDateBetween";
        private const string m_STARTDATEEQUALSRadioButton = "rbStartDateEquals";
        private const string m_STARTDAYSAHEADRadioButton = "rbStartDaysAhead";
        private const string m_STARTDATEBETWEENRadioButton = "rbStartDateBetween";
        private const string m_SCHEDULEDATEEQUALSEditBox = "ebScheduleDateEquals";
        private const string m_SCHEDULEDAYSAHEADEditBox = "ebScheduleDaysAhead";
        private const string m_SHEDULEDATEFROMEditBox = "ebSheduleDateFrom";
        private const string m_SHEDULEDATETOEditBox = "ebSheduleDateTo";
        private const string m_STARTDATEEQUALSEditBox = "ebStartDateEquals";
        private const string m_STARTDAYSAHEADEditBox = "ebStartDaysAhead";
        private const string m_STARTDATEFROMEditBox = "ebStartDateFrom";
        private const string m_STARTDATETOEditBox = "ebStartDateTo";
        /// <summary>
        /// SearchRange controls for the "between" date modes. The search reads Items[0] as the from
        /// box and Items[1] as the to box, and both must be TextBox instances for the casts to
        /// hold.
        /// </summary>
        private const string m_SCHEDULEDATESearchRange = "srScheduleDate";
        private const string m_STARTDATESearchRange = "srStartDate";
        /// <summary>
        /// ID of the results grid. Every grid handler fetches its GridState through this name.
        /// </summary>
        private const string m_CORRESPONDENCESCHEDULEGrid = "gdCorrespondenceSchedule";

        /// <summary>
        /// Size of the modal window opened by the InitView overloads that take p_bOpenModalWindow =
        /// true.
        /// </summary>
        private const int m_CORRESPONDENCELOOKUPWINDOWWidth = 1400;
        private const int m_CORRESPONDENCELOOKUPWINDOWHeight = 600;
        /// <summary>
        /// Longest error text written into a grid row's ExceptionDesc column. The resend and
        /// download failure paths cut the text to this length.
        /// </summary>
        private const int m_EXCEPTIONDESCMaxLength = 600;
        /// <summary>
        /// Key of the localized page title. It is used both for the modal window caption and for
        /// the tab title set in InitialLoad.
        /// </summary>
        private const string m_CORRESPONDENCEPSCHEDULELOOKUPPAGETitle = "PageTitle";
        #endregion Member Constants

        #region Properties
        protected override string PageUrl
        {
            // PagePath comes from the base applet. The result is the URL that SetViewPage and
            // OpenModalWindow open.
            get { return (this.PagePath + m_PAGEURL); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// No set-up work happens here. State is filled by InitView and SetDefaultValues, and
        /// components are created on demand in each handler.
        /// </summary>
        public LookupCorrespondenceScheduleApplet() : base()
        {

        }
        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Clean up the internal state
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first, then the applet's own keys are cleared. Clearing
            // matters because InitialLoad and the search branch on whether these keys are present.
            // For example, a leftover skip flag would suppress a first search, and a leftover
            // account number would be locked into the account box.
            base.CleanUpStateSettings();

            //applet specific
            ClearStateValue(m_SVAccountNumber);
            // The setup type table and the selected type are removed together, so a reused applet
            // does not keep filtering by an earlier type.
            ClearStateValue(m_SVSetupTypeTable);
            ClearStateValue(m_SVSetupType);
            ClearStateValue(m_SVOpenModal);
            ClearStateValue(m_SVIsInitialSearchNotRequired);
        }

        /// <summary>
        /// Initial View Entry to LookupCorrespondenceScheduleApplet.
        /// </summary>
        /// <returns></returns>
        public override Result InitView()
        {
            Result result = Result.Success;
            // Only the skip-search flag is stored. OpenModal stays absent, so InitialLoad takes
            // its null branch and sets the tab title.
            SaveStateValue(m_SVIsInitialSearchNotRequired, true);
            result += base.SetViewPage(this.PageUrl);
            return result;
        }

        /// <summary>
        /// Initial View Entry to the Correspondence Schedule lookup screen.
        /// </summary>
        /// <returns></returns>
        public Result InitView(bool p_bOpenModalWindow)
        {
            Result result = Result.Success;
            // Stored so that InitialLoad can skip the tab title when the page runs inside a modal
            // window.
            SaveStateValue(m_SVOpenModal, p_bOpenModalWindow);
            SaveStateValue(m_SVIsInitialSearchNotRequired, true);
            if (p_bOpenModalWindow)
            {
                string sPageTitle = NullDefault.StringDefault;
                // The localized title becomes the modal caption. The window is opened at the fixed
                // size of 1400 by 600.
                ServerApplication.Strings.LoadLocalString(ref sPageTitle, this, m_CORRESPONDENCEPSCHEDULELOOKUPPAGETitle);
                result += base.OpenModalWindow(this.PageUrl, m_CORRESPONDENCELOOKUPWINDOWWidth, m_CORRESPONDENCELOOKUPWINDOWHeight, sPageTitle);
            }
            else
            {
                // Non-modal opening shows the page as the current view. InitialLoad then sets the
                // tab title because OpenModal holds false.
                result += base.SetViewPage(this.PageUrl);
            }
            return result;
        }

        /// <summary>
        /// Initial View Entry to LookupCorrespondenceScheduleApplet.
        /// </summary>
        /// <returns></returns>
        public Result InitView(int p_iSetupTypeId, bool p_bOpenModalWindow)
        {
            Result result = Result.Success;
            // Only a setup type above NullDefault.IntDefault is kept in state. Anything else falls
            // back to the overload without a type. Both paths store the skip-search flag.
            if (p_iSetupTypeId > NullDefault.IntDefault)
            {
                // The type is stored before the page opens. OnSearchCorrespondences and
                // PopulateCorrespondenceSchedule read it back as the setup type filter, and
                // OnClickCorrespondenceSetup passes it to the setup lookup.
                SaveStateValue(m_SVSetupType, p_iSetupTypeId);
                SaveStateValue(m_SVIsInitialSearchNotRequired, true);
                SaveStateValue(m_SVOpenModal, p_bOpenModalWindow);
                if (p_bOpenModalWindow)
                {
                    // The caption is the empty-default prefix followed by the loaded title string,
                    // so the text matches the one used by the overload without a type.
                    string sPageTitle = NullDefault.StringDefault;
                    string sPageTitleExtension = NullDefault.StringDefault;
                    if (result.IsSuccess)
                    {
                        ServerApplication.Strings.LoadLocalString(ref sPageTitleExtension, this, m_CORRESPONDENCEPSCHEDULELOOKUPPAGETitle);
                        result += base.OpenModalWindow(this.PageUrl, m_CORRESPONDENCELOOKUPWINDOWWidth, m_CORRESPONDENCELOOKUPWINDOWHeight, (sPageTitle + sPageTitleExtension));
                    }
                }
                else
                {
                    result += base.SetViewPage(this.PageUrl);
                }
            }
            else
            {
                // A type at or below NullDefault.IntDefault is not stored, and the modal flag is
                // handled by the bool-only overload.
                result += InitView(p_bOpenModalWindow);
            }
            return result;
        }

        /// <summary>
        /// Initial View Entry to the Correspondence Schedule lookup screen.
        /// </summary>
        /// <returns></returns>
        public Result InitView(int p_iSetupTypeId, string p_sAccountNumber, bool p_bOpenModalWindow)
        {
            Result result = Result.Success;
            // The account number is kept only when it has more than one character, so a
            // one-character value is dropped. The parameter must not be null, because its Length
            // is read first.
            if (p_sAccountNumber.Length > 1)
            {
                SaveStateValue(m_SVAccountNumber, p_sAccountNumber);
            }
            // The setup type and modal handling are delegated. The account number saved above is
            // picked up later by RenderCorrespondenceSchedulePage and by the first search.
            result += InitView(p_iSetupTypeId, p_bOpenModalWindow);
            return result;
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Called after all the controls have been initialized.
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The base load runs first so that the controls exist before titles, dropdowns or a
            // search touch them.
            result += base.InitialLoad();

            if (result.IsSuccess)
            {
                // OpenModal holds true or false when an InitView overload with a modal flag ran.
                // It is absent after the parameterless InitView, and that case also gets the tab
                // title.
                object o = GetStateValue(m_SVOpenModal);
                if (o != NullDefault.NullObject)
                {
                    // The stored object is unboxed straight to bool. Only InitView writes this
                    // key, and it always writes a bool there.
                    bool isModal = (bool)o;
                    if (!isModal)
                    {
                        string sPageTitle = NullDefault.StringDefault;
                        ServerApplication.Strings.LoadLocalString(ref sPageTitle, this, m_CORRESPONDENCEPSCHEDULELOOKUPPAGETitle);
                        result += base.SetViewTabTitle(sPageTitle);
                    }
                }
                else
                {
                    string sPageTitle = NullDefault.StringDefault;
                    ServerApplication.Strings.LoadLocalString(ref sPageTitle, this, m_CORRESPONDENCEPSCHEDULELOOKUPPAGETitle);
                    result += base.SetViewTabTitle(sPageTitle);
                }
                // if this has been called with search parameters
                // populate the controls
                result += RenderCorrespondenceSchedulePage();
                if (result.IsSuccess)
                {
                    object oIsInitialSearchNotRequired = GetStateValue(m_SVIsInitialSearchNotRequired);
                    // A search runs on first load only when no InitView overload stored the skip
                    // flag. Every shown InitView path stores it, so the lookup opens without a search.
                    if (oIsInitialSearchNotRequired == NullDefault.NullObject)
                    {
                        result += OnSearchCorrespondences();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Called after all the controls have been initialized.
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            // Base defaults come first. The process setup component is created only when they
            // succeed.
            result += base.SetDefaultValues();

            if (result.IsSuccess)
            {
                // The component is created once and registered in CompList under
                // m_CORRESPONDENCEPROCESSSETUP. If creation fails, nothing is added, and the later
                // CompList lookups report a null component instead of loading rows.
                ICorrespondenceProcessSetup objCorrespondenceProcessSetup = NewComponent(m_CORRESPONDENCEPROCESSSETUPMONIKER, CurrentUser) as ICorrespondenceProcessSetup;
                if (objCorrespondenceProcessSetup != NullDefault.NullObject)
                    CompList.Add(objCorrespondenceProcessSetup, m_CORRESPONDENCEPROCESSSETUP);
            }
            return (result);
        }

        #endregion Protected Methods

        #region Event Handlers

        /// <summary>
        /// OnSearchCorrespondence
        /// </summary>
        /// <returns></returns>
        public Result OnSearchCorrespondences()
        {
            Result result = Result.Success;

            // Create DBOperativeCollection from the collected field
            DBOperativeCollection dbOpCol = new DBOperativeCollection();
            DBOperativeCollection colCommonIdList = new DBOperativeCollection();

            // The setup type table is dropped at the start of each search.
            this.ClearStateValue(m_SVSetupTypeTable);

            // Add CDB Common Id
            colCommonIdList.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule"));


            // Search by Setup Name
            string sSetupName = Converter.CastToString(GetControlValueContaining(m_SETUPNAMEEditBox));
            // An empty setup name adds no condition. Otherwise the name is matched with the Like
            // operator against the process setup's Name.
            if (!sSetupName.Equals(NullDefault.StringDefault))
            {
                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceProcessSetup.Name", ComparisonOperator.Like, sSetupName));
            }

            // Search by Setup Type
            object oSetupType = GetStateValue(m_SVSetupType);
            // The type comes from state, not from the dropdown. OnSetupTypeChanged copies the
            // dropdown into state, and the "All" item stores 0, which the check below treats as no
            // filter.
            int iSetupType = Converter.CastToInt(oSetupType);
            if (iSetupType != NullDefault.IntDefault && iSetupType > 0)
                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceSetupType", ComparisonOperator.Equals, iSetupType));

            // Search by Account
            string sAccount = Converter.CastToString(GetControlValueContaining(m_ACCOUNTEditBox));
            // When the box is empty, the account number passed to InitView is used once and then
            // removed from state. Later searches rely on the box, which
            // RenderCorrespondenceSchedulePage filled and locked.
            if (sAccount.Equals(NullDefault.StringDefault) && GetStateValue(m_SVAccountNumber) != null)
            {
                sAccount = Converter.CastToString(GetStateValue(m_SVAccountNumber));
                this.ClearStateValue(m_SVAccountNumber);
            }
            Welririx.Billing.IAccount objAccount = NewComponent("Welririx.Billing.Account", CurrentUser) as Welririx.Billing.IAccount;
            // The account number is resolved to a key by LoadByID. A key above 1 filters by that
            // account. Otherwise a filter with value 0 is still added, so an unknown number
            // narrows the search instead of being ignored. A failed LoadByID makes result fail,
            // which skips the status and date filters and the query.
            if (objAccount != NullDefault.NullObject && sAccount.Trim() != NullDefault.StringDefault)
            {
                objAccount.Number = sAccount;
                result += objAccount.LoadByID();
                if (result.IsSuccess && objAccount.AccountKey > 1)
                    dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.Account", ComparisonOperator.Like, objAccount.AccountKey));
                else
                    dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.Account", ComparisonOperator.Like, 0));
            }

            // Search by Status
            if (result.IsSuccess)
            {
                object oStatus = GetControlValueContaining(m_STATUSDropdownBox);
                if (oStatus != null)
                {
                    // The dropdown holds enum names (see FillCorrespondenceStatusDropDown), so
                    // Enum.Parse maps the selected text back to CorrespondenceStatus. Text that is
                    // not an enum name makes Enum.Parse throw, and nothing here catches it.
                    CorrespondenceStatus en = (CorrespondenceStatus)Enum.Parse(typeof(CorrespondenceStatus), Converter.CastToString(oStatus));
                    int iStatus = Converter.CastToInt(en);
                    // A status whose integer value equals NullDefault.IntDefault adds no
                    // condition. Every other status filters on an exact match.
                    if (iStatus != NullDefault.IntDefault)
                        dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.Status", ComparisonOperator.Equals, iStatus));
                }

                //Search by Query for Scheduled Date
                // Scenario 1 - Equals
                bool isScheduleDateEquals = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_SCHEDULEDATEEQUALSRadioButton)));
                // The three scheduled-date modes are checked in the order Equals, Days Ahead,
                // Between. The first radio button that reads true decides, and the other modes'
                // boxes are ignored.
                if (isScheduleDateEquals)
                {
                    object oScheduleDateEquals = GetControlValueContaining(m_SCHEDULEDATEEQUALSEditBox);
                    // An empty box reads as NullDefault.DateTimeDefault, so no date filter is added.
                    DateTime dtScheduleDateEquals = Converter.CastToString(oScheduleDateEquals) == NullDefault.StringDefault ? NullDefault.DateTimeDefault : Convert.ToDateTime(oScheduleDateEquals);
                    if (dtScheduleDateEquals != NullDefault.DateTimeDefault)
                    {
                        dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.ScheduledDate", ComparisonOperator.Equals, dtScheduleDateEquals)); //By Scheduled Date
                    }
                }
                else
                {
                    // Scenario 2 - Days Ahead
                    bool isScheduleDaysAhead = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_SCHEDULEDAYSAHEADRadioButton)));
                    if (isScheduleDaysAhead)
                    {
                        object oDaysAhead = GetControlValueContaining(m_SCHEDULEDAYSAHEADEditBox);
                        // The box must hold an integer other than NullDefault.IntDefault. The date
                        // is today plus that many days, matched exactly, so 3 selects schedules
                        // dated three days from today.
                        if (Converter.CastToInt(oDaysAhead) != NullDefault.IntDefault)
                        {
                            dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.ScheduledDate", ComparisonOperator.Equals, DateTime.Today.AddDays(Converter.CastToDouble(oDaysAhead))));
                        }
                    }
                    else
                    {
                        // Scenario 3 - Date Between
                        bool isScheduleDateBetween = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_SHEDULEDATEBETWEENRadioButton)));
                        if (isScheduleDateBetween)
                        {
                            // Both ends are read from the SearchRange children. A range with only
                            // one end filled adds nothing, and a filled end that cannot be parsed
                            // makes Convert.ToDateTime throw.
                            string sScheduleFromDate = ((TextBox)((SearchRange)GetControlValue(GetDecoratedName(m_SCHEDULEDATESearchRange))).Items[0]).Text;
                            string sScheduleToDate = ((TextBox)((SearchRange)GetControlValue(GetDecoratedName(m_SCHEDULEDATESearchRange))).Items[1]).Text;
                            if (sScheduleFromDate != NullDefault.StringDefault && sScheduleToDate != NullDefault.StringDefault)
                            {
                                DateTime dtScheduleFromDate = Convert.ToDateTime(sScheduleFromDate);
                                DateTime dtScheduleToDate = Convert.ToDateTime(sScheduleToDate);
                                // Both bounds are inclusive, so a range from and to the same day
                                // matches that day.
                                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.ScheduledDate", ComparisonOperator.GreaterThanOrEqualTo, dtScheduleFromDate));
                                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.ScheduledDate", ComparisonOperator.LessThanOrEqualTo, dtScheduleToDate));
                            }
                        }
                    }
                }
                // Search by Query for Start Date
                bool isStartDateEquals = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_STARTDATEEQUALSRadioButton)));
                // Start-date modes filter CorrespondenceSendDate. They follow the same three-way
                // order as the scheduled date, and their conditions are combined with the
                // scheduled-date ones.
                if (isStartDateEquals)
                {
                    object oStartDateEquals = GetControlValueContaining(m_STARTDATEEQUALSEditBox);
                    // An empty box reads as NullDefault.DateTimeDefault, so no date filter is added.
                    DateTime dtStartDateEquals = Converter.CastToString(oStartDateEquals) == NullDefault.StringDefault ? NullDefault.DateTimeDefault : Convert.ToDateTime(oStartDateEquals);
                    if (dtStartDateEquals != NullDefault.DateTimeDefault)
                    {
                        dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceSendDate", ComparisonOperator.Equals, dtStartDateEquals)); //By Start Date
                    }
                }
                else
                {
                    // Scenario 2 - Start Days Ahead
                    bool isStartDaysAhead = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_STARTDAYSAHEADRadioButton)));
                    if (isStartDaysAhead)
                    {
                        object oStartDaysAhead = GetControlValueContaining(m_STARTDAYSAHEADEditBox);
                        if (Converter.CastToInt(oStartDaysAhead) != NullDefault.IntDefault)
                        {
                            // Same rule as the scheduled Days Ahead mode: today plus the integer
                            // entered, compared with the send date.
                            dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceSendDate", ComparisonOperator.Equals, DateTime.Today.AddDays(Converter.CastToDouble(oStartDaysAhead))));
                        }
                    }
                    else
                    {
                        // Scenario 3 - Start Date Between
                        bool isStartDateBetween = Converter.StringToBoolean(Converter.CastToString(GetControlValueContaining(m_STARTDATEBETWEENRadioButton)));
                        if (isStartDateBetween)
                        {
                            // Same from/to rule as the scheduled range. The send date must lie
                            // between both inclusive bounds, and both boxes must be filled.
                            string sStartFromDate = ((TextBox)((SearchRange)GetControlValue(GetDecoratedName(m_STARTDATESearchRange))).Items[0]).Text;
                            string sStartToDate = ((TextBox)((SearchRange)GetControlValue(GetDecoratedName(m_STARTDATESearchRange))).Items[1]).Text;
                            if (sStartFromDate != NullDefault.StringDefault && sStartToDate != NullDefault.StringDefault)
                            {
                                DateTime dtStartFromDate = Convert.ToDateTime(sStartFromDate);
                                DateTime dtStartToDate = Convert.ToDateTime(sStartToDate);
                                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceSendDate", ComparisonOperator.GreaterThanOrEqualTo, dtStartFromDate));
                                dbOpCol.Add(new IDOperativeByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceSendDate", ComparisonOperator.LessThanOrEqualTo, dtStartToDate));
                            }
                        }
                    }
                }
            }
            // The query runs only when no earlier lookup or parse step failed.
            if (result.IsSuccess)
            {
                // Schema
                CDBSchema objSchema = null;
                DataSource dsCorrespondence = new DataSource();
                SchemaLoader schemaLoader = new SchemaLoader(CurrentUser.GetProvider());
                DataSetPager dsPager = null;

                #region Create Query
                // Set Max
                dsCorrespondence.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;

                // Load up the incremental schema
                if (result.IsSuccess)
                    result += schemaLoader.AddToSchemaByCommonID(m_sProductFamily, "CorrespondenceSchedule", ref objSchema);
                // Each step runs only when the previous one succeeded, so a schema failure stops
                // the chain before Init and the select.
                if (result.IsSuccess)
                    result += schemaLoader.AddToSchemaByCommonID(m_sProductFamily, "CorrespondenceSchedule.CorrespondenceProcessSetup", ref objSchema);

                // Initialize the data source with the given schema
                if (result.IsSuccess)
                    result += dsCorrespondence.Init(objSchema, CurrentUser.GetProvider());
                #endregion Create Query

                #region Run Query
                // Run the query
                if (result.IsSuccess)
                    result += dsCorrespondence.Select_AsSingleTable(colCommonIdList, dbOpCol, ref dsPager);

                #endregion Run Query

                // Only the first table is bound. Any failure in the query chain adds one generic
                // error result instead of filling the grid.
                if (result.IsSuccess)
                    result += PopulateCorrespondenceScheduleGrid(dsPager.Tables[0]);
                else
                    result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Error calling LoadExternal() value in PerformSearch().");

            }

            return result;
        }

        /// <summary>
        /// OnAccountNumberCustomPopupClick
        /// </summary>
        /// <returns></returns>
        public Result OnAccountNumberCustomPopupClick()
        {
            Result result = Result.Success;
            // The current text of the account box is handed to the popup.
            // OnAccountNumberPopupClosed receives the chosen row when the popup closes.
            object oAccountNumber = GetControlValueContaining(m_ACCOUNTEditBox);
            if (oAccountNumber != null)
            {
                string sAccountNumber = Converter.CastToString(oAccountNumber);
                // When the popup closes, OnAccountNumberPopupClosed is called with the selection.
                result = result + CallChildApplet(m_ACCOUNTNOPopUpMoniker, new EventDelegate(OnAccountNumberPopupClosed), sAccountNumber);
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null control EditBox control " + m_ACCOUNTEditBox + " in OnAccountNumberCustomPopupClick().");
            }
            return result;
        }

        /// <summary>
        /// OnAccountNumberPopupClosed
        /// </summary>
        /// <param name="p_SelectedAccountInfo"></param>
        /// <returns></returns>
        public Result OnAccountNumberPopupClosed(params object[] p_SelectedAccountInfo)
        {
            Result result = Result.Success;
            // An empty argument list, or a first argument that is not a GridState, leaves the page
            // unchanged and returns success.
            if (p_SelectedAccountInfo.Length > 0)
            {
                GridState g = p_SelectedAccountInfo[0] as GridState;
                if (g != NullDefault.NullObject)
                {
                    // Only the first selected row is used, so the popup is expected to return at
                    // least one selected row.
                    GridState.GridRow gRow = g.SelectedRows[0]; //single selection only for linking

                    string sAccountNumber = Converter.CastToString(gRow.Cells["Account.Number"].Value);
                    // The number is written to the control named by VContext.SourceID, and the
                    // result of that write replaces the running result.
                    result = SetControlValue(this.VContext.SourceID, sAccountNumber);
                    if (!result.IsSuccess)
                        result = result + new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to set EditBox " + m_ACCOUNTEditBox + " value in OnAccountNumberPopupClosed().");
                }
            }
            return result;
        }

        /// <summary>
        /// OnClickCorrespondenceSetup
        /// </summary>
        /// <returns></returns>
        public Result OnClickCorrespondenceSetup()
        {
            Result result = Result.Success;
            // A setup key above 1 counts as found. It stays at NullDefault.IntDefault when the
            // name box is empty or the name does not resolve.
            int iCorrSetupKey = NullDefault.IntDefault;
            ICorrespondenceProcessSetup objCorrSetup = ServerApplication.NewComponent<ICorrespondenceProcessSetup>();
            string sSetupName = Converter.CastToString(GetControlValueContaining(m_SETUPNAMEEditBox));
            if (sSetupName != NullDefault.StringDefault)
            {
                objCorrSetup.Name = sSetupName;
                // The typed name is looked up with LoadByID. Each branch below assigns result
                // instead of adding to it, so a failed lookup leaves only the key unset.
                result += objCorrSetup.LoadByID();
                if (result.IsSuccess && objCorrSetup.CorrespondenceProcessSetupKey > 1)
                    iCorrSetupKey = objCorrSetup.CorrespondenceProcessSetupKey;
            }

            // The setup type comes from state, which InitView and OnSetupTypeChanged set.
            int iSetupType = NullDefault.IntDefault;
            if (GetStateValue(m_SVSetupType) != null)
            {
                object oSetupType = GetStateValue(m_SVSetupType);
                iSetupType = Converter.CastToInt(oSetupType);
            }

            // Four argument sets are possible. A found key passes the key, the type (or 0) and the
            // loaded name. A type alone passes 1, the type and the typed name if there is one. A
            // name alone passes 1, 0 and the name. With neither, only true is passed. For example,
            // an unmatched name with no type sends (true, 1, 0, name).
            if (iCorrSetupKey != NullDefault.IntDefault && iCorrSetupKey > 1)
            {
                if (iSetupType != NullDefault.IntDefault && iSetupType > 0)
                {
                    result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true, iCorrSetupKey, iSetupType, objCorrSetup.Name);
                }
                else
                {
                    result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true, iCorrSetupKey, 0, objCorrSetup.Name);
                }
            }
            else if (iSetupType != NullDefault.IntDefault && iSetupType > 0)
            {
                if (sSetupName != NullDefault.StringDefault)
                {
                    result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true, 1, iSetupType, sSetupName);
                }
                else
                {
                    result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true, 1, iSetupType);
                }
            }
            else if (sSetupName != NullDefault.StringDefault)
            {
                result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true, 1, 0, sSetupName);
            }
            else
            {
                result = CallChildApplet(m_CORRESPONDENCESETUPLOOKUPAPPLETMoniker, new EventDelegate(OnSelectCorrespondenceSetup), true);
            }
            return (result);
        }

        /// <summary>
        /// OnSelectCorrespondenceSetup
        /// </summary>
        /// <returns></returns>
        public Result OnSelectCorrespondenceSetup(params object[] p_Return)
        {
            Result result = Result.Success;
            // p_Return[0] is read as the chosen setup key. A null or empty return, such as a
            // cancelled lookup, leaves the name box as it is.
            if (p_Return != null && p_Return.Length > 0)
            {
                ICorrespondenceProcessSetup objCorrSetup = ServerApplication.NewComponent(m_CORRESPONDENCEPROCESSSETUPMONIKER, CurrentUser) as ICorrespondenceProcessSetup;
                if (objCorrSetup != NullDefault.NullObject)
                {
                    int iCorrSetupKey = Converter.CastToInt(p_Return[0]);
                    // Only a key above 1 triggers LoadByKey. Otherwise the new component's Name is
                    // written unloaded.
                    if (iCorrSetupKey != NullDefault.IntDefault && iCorrSetupKey > 1)
                    {
                        objCorrSetup.CorrespondenceProcessSetupKey = iCorrSetupKey;
                        result += objCorrSetup.LoadByKey();
                    }
                    if (result.IsSuccess)
                        result = result + SetControlValueContaining(m_SETUPNAMEEditBox, Converter.CastToString(objCorrSetup.Name));
                }
                else
                    result += new Result(this, 4425991L, ResultSeverity.Error, "CorrespondenceProcessSetup component is NULL in OnSelectCorrespondenceSetup().", result.Exception);
                // Any failure, whether from loading, from the null component or from setting the
                // control, gets one more generic error appended.
                if (!result.IsSuccess)
                    result = result + new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to set ebSetupNamecontrol's value in OnSelectCorrespondenceSetup().");
            }
            return (result);
        }

        /// <summary>
        /// OnCancelCorrespondenceSchedule
        /// </summary>
        /// <returns></returns>
        public Result OnCancelCorrespondenceSchedule()
        {
            Result result = Result.Success;
            // The grid state holds the selected rows. All changes below are made to its in-memory
            // data.
            GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
            int iScheduleKey = NullDefault.IntDefault;
            int iCancelFailureCnt = NullDefault.IntDefault;
            if (gsCorrespondenceSchedule != NullDefault.NullObject)
            {
                // One schedule component serves every selected row. Clear runs before each load so
                // that fields from the previous row do not carry over.
                ICorrespondenceSchedule objCorrespondenceSchedule = NewComponent(m_CORRESPONDENCESCHEDULEMONIKER, CurrentUser) as ICorrespondenceSchedule;
                if (objCorrespondenceSchedule != NullDefault.NullObject)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gsCorrespondenceSchedule.SelectedRows)
                    {
                        Result itemResult = Result.Success;
                        try
                        {
                            // Rows with a null key are passed over without counting as failures.
                            if (gRow.Cells["CORRSCHEDULEKEY"].Value != null)
                            {
                                iScheduleKey = Converter.CastToInt(gRow.Cells["CORRSCHEDULEKEY"].Value);

                                itemResult += objCorrespondenceSchedule.Clear();
                                objCorrespondenceSchedule.CorrespondenceScheduleKey = iScheduleKey;
                                itemResult += objCorrespondenceSchedule.LoadByKey();
                                if (itemResult.IsSuccess)
                                {
                                    // Only Scheduled or Failed rows become Cancelled, with their
                                    // error text cleared. Rows in any other status are left as
                                    // they are and are not counted as failures.
                                    if (objCorrespondenceSchedule.Status == CorrespondenceStatus.Scheduled || objCorrespondenceSchedule.Status == CorrespondenceStatus.Failed)
                                    {
                                        objCorrespondenceSchedule.Status = CorrespondenceStatus.Cancelled;
                                        objCorrespondenceSchedule.ExceptionDescription = NullDefault.StringDefault;
                                        // The update result is kept for this row alone, so a failed
                                        // row does not stop the status refresh of later rows.
                                        itemResult += objCorrespondenceSchedule.Update();
                                        // After a successful update, only that row's in-memory
                                        // status changes. The grid is refreshed once at the end,
                                        // not searched again.
                                        if (itemResult.IsSuccess)
                                            result = result + RefreshGridForStatus(gsCorrespondenceSchedule, iScheduleKey, CorrespondenceStatus.Cancelled);
                                        else
                                        {
                                            itemResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to update objCorrespondenceSchedule in OnCancelCorrespondenceSchedule().");
                                            result += itemResult;
                                            // Each failed row adds its error to result, bumps the
                                            // failure count and resets itemResult before the next
                                            // row, so the loop always goes through every selected
                                            // row.
                                            itemResult = Result.Success;
                                            iCancelFailureCnt++;
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    itemResult += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load objCorrespondenceSchedule in OnCancelCorrespondenceSchedule().");
                                    result += itemResult;
                                    itemResult = Result.Success;
                                    iCancelFailureCnt++;
                                    continue;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            itemResult += new Result(AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e);
                            result += itemResult;
                            itemResult = Result.Success;
                            iCancelFailureCnt++;
                            continue;
                        }
                    }
                }
                else
                {
                    result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, " CorrespondenceSchedule object  could not be created in OnCancelCorrespondenceSchedule().");
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Null control GridState " + gsCorrespondenceSchedule + " in OnCancelCorrespondenceSchedule().");
            }

            // A single message box reports how many rows failed. The count is placed directly in
            // front of the text.
            if (iCancelFailureCnt > NullDefault.IntDefault)
                base.OpenMessageBox(iCancelFailureCnt + "Correspondence Encountered problem during the cancelation process;");

            // The single refresh makes all the row edits from RefreshGridForStatus visible.
            gsCorrespondenceSchedule.Refresh(true);
            return (result);
        }

        /// <summary>
        /// OnResendCorrespondenceSchedule
        /// </summary>
        /// <returns></returns>
        public Result OnResendCorrespondenceSchedule()
        {
            Result result = Result.Success;
            GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
            int iScheduleKey = NullDefault.IntDefault;
            int iResendFailureCnt = NullDefault.IntDefault;
            if (gsCorrespondenceSchedule != NullDefault.NullObject)
            {
                // One schedule component is created up front. The resend itself goes through
                // CorrespondenceUtility by key.
                ICorrespondenceSchedule objCorrespondenceSchedule = NewComponent(m_CORRESPONDENCESCHEDULEMONIKER, CurrentUser) as ICorrespondenceSchedule;
                if (objCorrespondenceSchedule != NullDefault.NullObject)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gsCorrespondenceSchedule.SelectedRows)
                    {
                        Result itemResult = Result.Success;
                        try
                        {
                            // The status is parsed from the gcStatus display column, which
                            // PopulateCorrespondenceSchedule fills with enum names. Trimming
                            // guards against padded cell text.
                            CorrespondenceStatus enGridCorrStatus = (CorrespondenceStatus)Enum.Parse(typeof(CorrespondenceStatus), Converter.CastToString(gRow.Cells["gcStatus"].Value).Trim());
                            switch (enGridCorrStatus)
                            {
                                // Processing and Resend rows are skipped, and the check below also
                                // skips Scheduled and Failed rows. Only rows in the remaining
                                // statuses are resent.
                                case CorrespondenceStatus.Processing:
                                case CorrespondenceStatus.Resend:
                                    break;
                                default:
                                    if (enGridCorrStatus != CorrespondenceStatus.Scheduled && enGridCorrStatus != CorrespondenceStatus.Failed)
                                    {
                                        iScheduleKey = Converter.CastToInt(gRow.Cells["CORRSCHEDULEKEY"].Value);
                                        itemResult += CorrespondenceUtility.ResendCorrespondence(iScheduleKey);
                                        if (itemResult.IsSuccess)
                                        {
                                            // The new displayed status is chosen like this. A sent
                                            // flag of "Y" (any case) gives Failed. Otherwise a
                                            // Cancelled row gives Scheduled. Otherwise a
                                            // Correspondence cell reading "SCHEDULED" gives
                                            // Scheduled. Anything else gives Failed. For example,
                                            // a Cancelled row with sent flag "N" shows Scheduled.
                                            if (Converter.CastToString(gRow.Cells["CORRSENTFLAG"].Value).ToUpper().Equals("Y"))
                                            {
                                                result += RefreshGridForStatus(gsCorrespondenceSchedule, iScheduleKey, CorrespondenceStatus.Failed);
                                            }
                                            else if (enGridCorrStatus == CorrespondenceStatus.Cancelled)
                                            {
                                                result = result + RefreshGridForStatus(gsCorrespondenceSchedule, iScheduleKey, CorrespondenceStatus.Scheduled);
                                            }
                                            else if (Converter.CastToString(gRow.Cells["gcCorrespondence"].Value).Trim().ToUpper() == "SCHEDULED")
                                            {
                                                result = result + RefreshGridForStatus(gsCorrespondenceSchedule, iScheduleKey, CorrespondenceStatus.Scheduled);
                                            }
                                            else
                                            {
                                                result = result + RefreshGridForStatus(gsCorrespondenceSchedule, iScheduleKey, CorrespondenceStatus.Failed);
                                            }
                                        }
                                        else
                                        {
                                            // On failure, the row is found in the grid's data by
                                            // key, so the error can be shown in its ExceptionDesc
                                            // cell.
                                            System.Data.DataView dv = (System.Data.DataView)gsCorrespondenceSchedule.DataSource;
                                            System.Data.DataRow[] drCol = dv.Table.Select("CorrScheduleKey = " + iScheduleKey);
                                            System.Data.DataRow drItem = null;
                                            if (drCol.Length == 1)
                                            {
                                                drItem = drCol[0];
                                                // A failed resend writes its error text into the
                                                // row's ExceptionDesc column, cut to
                                                // m_EXCEPTIONDESCMaxLength (600) characters; a
                                                // 750-character description keeps its first 600.
                                                // AcceptChanges stops the edit from showing as a
                                                // pending change.
                                                drItem["ExceptionDesc"] = (itemResult.Description.Length > m_EXCEPTIONDESCMaxLength) ? itemResult.Description.Substring(0, m_EXCEPTIONDESCMaxLength) : itemResult.Description;
                                                drItem.AcceptChanges();
                                            }
                                            // The failure is added to result and counted, and
                                            // itemResult is reset so the next row starts clean.
                                            itemResult += new Result(AppletResultCodes.FAILEDOperation, ResultSeverity.Error, itemResult.Description);
                                            result += itemResult;
                                            itemResult = Result.Success;
                                            iResendFailureCnt++;
                                            continue;
                                        }
                                    }
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            itemResult += new Result(AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e);
                            result += itemResult;
                            itemResult = Result.Success;
                            iResendFailureCnt++;
                            continue;
                        }
                    }
                }
                else
                {
                    result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, " CorrespondenceSchedule object  could not be created in OnCancelCorrespondenceSchedule().");
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Null control GridState " + gsCorrespondenceSchedule + " in OnCancelCorrespondenceSchedule().");
            }

            // As in cancel, the failure count is shown in one message box before the grid refresh.
            if (iResendFailureCnt > NullDefault.IntDefault)
                base.OpenMessageBox(iResendFailureCnt + "Correspondence Encountered problem during the cancelation process;");

            gsCorrespondenceSchedule.Refresh(true);
            return (result);
        }

        /// <summary>
        /// Opens a confirmation dialog box
        /// </summary>
        /// <returns></returns>
        public Result OnResendCorrespondenceScheduleClick()
        {
            Result result = Result.Success;
            GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
            string sSelectCorrespondenceSchedule = NullDefault.StringDefault;
            if (gsCorrespondenceSchedule != NullDefault.NullObject)
            {
                // With rows selected, a Yes/No question is asked and the answer goes to
                // OnConfirmResendCorrespondence. With none selected, only an OK message is shown.
                if (gsCorrespondenceSchedule.SelectedRows.Count > 0)
                {
                    ServerApplication.Strings.LoadLocalString(ref sSelectCorrespondenceSchedule, this, "RecreateCorrespondence");
                    result = OpenMessageBox(sSelectCorrespondenceSchedule, new EventDelegate(OnConfirmResendCorrespondence), CmdShowMessageBox.MessageBoxButton.YesNo);
                }
                else
                {
                    ServerApplication.Strings.LoadLocalString(ref sSelectCorrespondenceSchedule, this, "SelectCorrSchedule");
                    result += OpenMessageBox(sSelectCorrespondenceSchedule, CmdShowMessageBox.MessageBoxType.OK, "Correspondence Schedule Resend");
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Null control GridState " + gsCorrespondenceSchedule + " in OnResendCorrespondenceScheduleClick().");
            }
            return result;
        }


        /// <summary>
        /// OnConfirmResendCorrespondence
        /// </summary>
        /// <returns></returns>
        public Result OnConfirmResendCorrespondence(params object[] yesNo)
        {
            Result result = Result.Success;
            // "Yes" deletes and recreates the correspondence of every selected row. Any other
            // answer, including an empty argument list, takes the plain resend path.
            if (yesNo.Length > 0 && Converter.CastToString(yesNo[0]).Equals("Yes"))
            {
                result = DeleteRecreateCorrespondence();
            }
            else
            {
                result = OnResendCorrespondenceSchedule();
            }

            // After a successful action the search runs again so the grid shows fresh data. Its
            // own result is not merged into the returned result.
            if (result.IsSuccess)
                OnSearchCorrespondences();

            return (result);
        }

        /// <summary>
        /// DeleteRecreateCorrespondence
        /// </summary>
        /// <returns></returns>
        private Result DeleteRecreateCorrespondence()
        {
            Result result = Result.Success;
            string sSelectCorrespondenceSchedule = NullDefault.StringDefault;
            GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
            int iScheduleKey = NullDefault.IntDefault;
            if (gsCorrespondenceSchedule != NullDefault.NullObject)
            {
                // With no selection, the same OK message as OnResendCorrespondenceScheduleClick is
                // shown.
                if (gsCorrespondenceSchedule.SelectedRows.Count > 0)
                {
                    foreach (Welririx.UI.Web.Controls.GridState.GridRow gRow in gsCorrespondenceSchedule.SelectedRows)
                    {
                        Result itemResult = Result.Success;
                        try
                        {
                            // Each selected key goes to
                            // CorrespondenceUtility.DeleteRecreateCorrespondence, and its result
                            // is merged directly. No grid row is edited here, because
                            // OnConfirmResendCorrespondence runs a new search afterwards.
                            iScheduleKey = Converter.CastToInt(gRow.Cells["CORRSCHEDULEKEY"].Value);
                            result += CorrespondenceUtility.DeleteRecreateCorrespondence(iScheduleKey);
                        }
                        catch (Exception e)
                        {
                            itemResult += new Result(AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e);
                            result += itemResult;
                            itemResult = Result.Success;
                            continue;
                        }
                    }
                }
                else
                {
                    ServerApplication.Strings.LoadLocalString(ref sSelectCorrespondenceSchedule, this, "SelectCorrSchedule");
                    result += OpenMessageBox(sSelectCorrespondenceSchedule, CmdShowMessageBox.MessageBoxType.OK, "Correspondence Schedule Resend");
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Null control GridState " + gsCorrespondenceSchedule + " in DeleteRecreateCorrespondence().");
            }
            return result;
        }

        /// <summary>
        /// OnCorrespondenceClick
        /// </summary>
        /// <param name="p_objKeyColumn"></param>
        /// <returns></returns>
        public Result OnCorrespondenceClick(params object[] p_objKeyColumn)
        {
            Result result = Result.Success;
            GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
            ICorrespondenceSchedule objCorrespondenceSchedule = null;
            ICorrespondence objCorrespondence = null;
            int iReportId = NullDefault.IntDefault;
            if (gsCorrespondenceSchedule != NullDefault.NullObject)
            {
                try
                {
                    // p_objKeyColumn[0] is the schedule key of the clicked row. When the key does
                    // not match exactly one row, drRowItem stays null and reading from it throws,
                    // which the catch below turns into a FAILEDOperation result.
                    DataViewPager dvCorrespondenceSchedule = (DataViewPager)gsCorrespondenceSchedule.DataSource;
                    DataRow[] drRow = dvCorrespondenceSchedule.Table.DataTable.Select("CorrScheduleKey = " + p_objKeyColumn[0]);
                    DataRow drRowItem = null;
                    if (drRow.Length == 1)
                        drRowItem = drRow[0];
                    string sCorrespondenceValue = NullDefault.StringDefault;
                    string sCorrespondenceName = NullDefault.StringDefault;
                    // The Correspondence cell text chooses the action further down, after being
                    // mapped in the switch on sGridCorrStatus.
                    string sGridCorrStatus = Converter.CastToString(drRowItem["gcCorrespondence"]);
                    int iCorrSchedulekey = Converter.CastToInt(drRowItem["CorrScheduleKey"]);
                    string sReportMimeType = NullDefault.StringDefault;
                    objCorrespondenceSchedule = NewComponent(m_CORRESPONDENCESCHEDULEMONIKER, CurrentUser) as ICorrespondenceSchedule;
                    if (objCorrespondenceSchedule != NullDefault.NullObject)
                    {
                        objCorrespondenceSchedule.CorrespondenceScheduleKey = Converter.CastToInt(p_objKeyColumn[0]);
                        result += objCorrespondenceSchedule.LoadByKey();
                        if (result.IsSuccess && objCorrespondenceSchedule.IsLoaded)
                        {
                            // The print report is preferred. The attachment report is used only
                            // when no print report is set, and with neither a message is shown and
                            // nothing downloads.
                            if (objCorrespondenceSchedule.CorrespondenceProcessSetup.PrintReportInfo != null)
                            {
                                if (objCorrespondenceSchedule.CorrespondenceProcessSetup.PrintReportInfo.ReportType == "CrystalEmbedded")
                                {
                                    // A "CrystalEmbedded" report streams the stored file straight
                                    // away and returns on success, even if no file was found to
                                    // send. On failure the mime type stays empty, so the "Mime
                                    // Type has not been defined" message follows.
                                    result += LoadCorrespondenceDetailFile(iCorrSchedulekey, objCorrespondenceSchedule.CorrespondenceProcessSetup.PrintReportInfo.ReportOutputType);
                                    if (result.IsSuccess)
                                        return (result);
                                }
                                else
                                {
                                    sReportMimeType = objCorrespondenceSchedule.CorrespondenceProcessSetup.PrintReportInfo.ReportOutputType;
                                    iReportId = objCorrespondenceSchedule.CorrespondenceProcessSetup.PrintReportInfo.ReportId;
                                }
                            }
                            else if (objCorrespondenceSchedule.CorrespondenceProcessSetup.AttachmentReportInfo != null)
                            {
                                if (objCorrespondenceSchedule.CorrespondenceProcessSetup.AttachmentReportInfo.ReportType == "CrystalEmbedded")
                                {
                                    result += LoadCorrespondenceDetailFile(iCorrSchedulekey, objCorrespondenceSchedule.CorrespondenceProcessSetup.AttachmentReportInfo.ReportOutputType);
                                    if (result.IsSuccess)
                                        return (result);
                                }
                                else
                                {
                                    sReportMimeType = objCorrespondenceSchedule.CorrespondenceProcessSetup.AttachmentReportInfo.ReportOutputType;
                                    iReportId = objCorrespondenceSchedule.CorrespondenceProcessSetup.AttachmentReportInfo.ReportId;
                                }
                            }
                            else
                            {
                                result += OpenMessageBox("This option only works with the existence of the Print or Attachment Report in Correspondence Process Setup.");
                                return (result);
                            }
                        }
                    }
                    else
                    {
                        result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null CorrespondenceSchedule object in OnCorrespondenceClick().");
                    }

                    // The output type is turned into a content type for the download. Only
                    // non-embedded reports reach this point with a mime type.
                    if (sReportMimeType != NullDefault.StringDefault)
                    {
                        sCorrespondenceName = Welririx.Core.EMail.GetMimeType(sReportMimeType);

                        string sFilePath = NullDefault.StringDefault;
                        string sFileName = NullDefault.StringDefault;
                        string sPathAndFileName = NullDefault.StringDefault;
                        // The cell texts from GetCorrespondenceText are mapped here. "DownLoad
                        // File" gives DownLoad, "Scheduled" and "Processing" keep their names, ""
                        // gives nothing, and anything else, a file name, gives File Exists. Only
                        // DownLoad and File Exists lead to a download.
                        switch (sGridCorrStatus)
                        {
                            case "":
                                break;
                            case "DownLoad File":
                                sCorrespondenceValue = "DownLoad";
                                break;
                            case "Scheduled":
                                sCorrespondenceValue = "Scheduled";
                                break;
                            case "Processing":
                                sCorrespondenceValue = "Processing";
                                break;
                            default:
                                sCorrespondenceValue = "File Exists";
                                break;
                        }

                        if (sCorrespondenceValue.Equals("DownLoad"))
                        {
                            string sCorrespondenceFilePath = NullDefault.StringDefault;
                            // The report is generated with an empty path argument, and the
                            // correspondence record is read again to learn the file name and path
                            // it produced.
                            result += CorrespondenceUtility.TransformCorrespondenceReport(iReportId, "Print", objCorrespondenceSchedule, sCorrespondenceFilePath);
                            if (result.IsSuccess)
                            {
                                result += GetCorrespondence(iCorrSchedulekey, out objCorrespondence);
                                if (result.IsSuccess)
                                {
                                    if (objCorrespondence.FileName.Trim() != NullDefault.StringDefault)
                                    {
                                        sFileName = objCorrespondence.FileName;
                                        sFilePath = objCorrespondence.CorrespondenceFilePath;
                                        // Path and name are joined without adding a separator, so
                                        // the stored path is expected to end with one.
                                        sPathAndFileName = sFilePath + sFileName;
                                        // The name and path are written into the row, and its
                                        // Correspondence cell becomes the file name. A later click
                                        // on the same row then takes the File Exists branch.
                                        result += RefreshGridForFilePathAndName(gsCorrespondenceSchedule, drRowItem, sFileName, sFilePath);
                                    }
                                }
                            }
                            if (!result.IsSuccess)
                            {
                                // The error text, cut to 600 characters, is shown in the row's
                                // ExceptionDesc cell, and the grid is refreshed to display it.
                                drRowItem["ExceptionDesc"] = (result.Description.Length > m_EXCEPTIONDESCMaxLength) ? result.Description.Substring(0, m_EXCEPTIONDESCMaxLength) : result.Description;
                                drRowItem.AcceptChanges();
                                result += gsCorrespondenceSchedule.Refresh(true);
                            }
                        }
                        else if (sCorrespondenceValue.Equals("File Exists"))
                        {
                            sFilePath = Converter.CastToString(drRowItem["gcCorrespondenceFilePath"]);
                            sFileName = Converter.CastToString(drRowItem["gcCorrespondenceFileName"]);

                            // A separator is added when the stored path ends in neither kind of
                            // slash. For example, "C:\out" and "a.pdf" become "C:\out\a.pdf".
                            if (!sFilePath.EndsWith(@"\") && !sFilePath.EndsWith("/"))
                                sFilePath += @"\";

                            sPathAndFileName = sFilePath + sFileName;
                            // When the recorded file is missing on disk, the report is generated
                            // again. This time the new name and path must both be non-empty before
                            // the row is updated.
                            if (!File.Exists(sPathAndFileName))
                            {
                                sFilePath = NullDefault.StringDefault;
                                sFileName = NullDefault.StringDefault;
                                string sCorrespondenceFilePath = NullDefault.StringDefault;
                                result += CorrespondenceUtility.TransformCorrespondenceReport(iReportId, "Print", objCorrespondenceSchedule, sCorrespondenceFilePath);
                                if (result.IsSuccess)
                                {
                                    result += GetCorrespondence(iCorrSchedulekey, out objCorrespondence);
                                    if (result.IsSuccess)
                                    {
                                        if (objCorrespondence.FileName.Trim() != NullDefault.StringDefault && objCorrespondence.CorrespondenceFilePath.Trim() != NullDefault.StringDefault)
                                        {
                                            sFileName = objCorrespondence.FileName;
                                            sFilePath = objCorrespondence.CorrespondenceFilePath;
                                            sPathAndFileName = sFilePath + sFileName;
                                            result += RefreshGridForFilePathAndName(gsCorrespondenceSchedule, drRowItem, sFileName, sFilePath);
                                        }
                                    }
                                }
                            }
                        }

                        // The file is sent only when every step succeeded and the cell named a
                        // downloadable file. "Scheduled", "Processing" and empty cells send
                        // nothing.
                        if (result.IsSuccess && (sCorrespondenceValue.Equals("File Exists") || sCorrespondenceValue.Equals("DownLoad")))
                        {
                            result += LoadDisplayPage(sCorrespondenceName, sPathAndFileName.Trim());
                        }
                    }
                    else
                    {
                        result += OpenMessageBox("Mime Type has not been defined for the file");
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the handler, including a missing row or an unreadable file
                    // in LoadDisplayPage, becomes an error result instead of escaping.
                    result += new Result(AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e);
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Null GridState object gsCorrespondenceSchedule in OnCorrespondenceClick().");
            }
            return (result);
        }

        /// <summary>
        /// OnCorrespondenceProcessSetupUpdate
        /// </summary>
        /// <returns></returns>
        public Result OnCorrespondenceProcessSetupUpdate(params object[] p_objKeyColumn)
        {
            Result result = Result.Success;
            ICorrespondenceSchedule objCorrespondenceSchedule = NewComponent(m_CORRESPONDENCESCHEDULEMONIKER, CurrentUser) as ICorrespondenceSchedule;
            if (objCorrespondenceSchedule != NullDefault.NullObject)
            {
                // The first argument is the schedule key. The schedule is loaded to find its
                // process setup key, and the setup applet opens with no callback.
                objCorrespondenceSchedule.CorrespondenceScheduleKey = Converter.CastToInt(p_objKeyColumn[0]);
                result += objCorrespondenceSchedule.LoadByKey();
                if (result.IsSuccess && objCorrespondenceSchedule.IsLoaded)
                    result += CallChildApplet("Welririx.Core.Correspondence.CorrespondenceSetupApplet", null, objCorrespondenceSchedule.CorrespondenceProcessSetup.CorrespondenceProcessSetupKey);
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null CorrespondenceSchedule object in OnCorrespondenceScheduleUpdate().");
            }

            return (result);
        }

        /// <summary>
        /// OnSetupTypeChanged
        /// </summary>
        /// <returns></returns>
        public Result OnSetupTypeChanged()
        {
            Result result = Result.Success;
            // The dropdown value is cast to int and stored. The "All" item's value "0" becomes 0,
            // which the search and the row filter treat as no type filter.
            int iSetupType = Converter.CastToInt(GetControlValueContaining(m_SETUPTYPEDropdownBox));
            this.SaveStateValue(m_SVSetupType, iSetupType);
            return (result);
        }

        /// <summary>
        /// Called when the Clear button is pressed.
        /// </summary>
        /// <returns>A result of the operation.</returns>
        public Result OnClickClear()
        {
            Result result = Result.Success;
            // The control-value keys are scanned by substring. Any key containing "eb", "cb" or
            // "sr" anywhere is collected into a list before any value changes.
            IDictionaryEnumerator vcEnumerator = VContext.ControlValues.GetEnumerator();
            ArrayList colControls = new ArrayList();
            if (vcEnumerator != null)
            {
                while (vcEnumerator.MoveNext())
                {
                    if (vcEnumerator.Key.ToString().IndexOf("eb") != -1 || vcEnumerator.Key.ToString().IndexOf("cb") != -1 || vcEnumerator.Key.ToString().IndexOf("sr") != -1)
                        colControls.Add(vcEnumerator.Key.ToString());
                }

                foreach (string sControl in colControls)
                {
                    // Checks run in the order eb, cb, then search range. A key containing both
                    // "eb" and "cb" is cleared as an edit box, and anything left over is treated
                    // as a SearchRange.
                    if (sControl.IndexOf("eb") != -1)
                        result = result + SetControlValue(sControl, "");
                    else if (sControl.IndexOf("cb") != -1)
                        result = result + SetControlValue(sControl, false);
                    else
                    {
                        // The boxes inside a search range are blanked through a client command for
                        // each EditBox child, by its ID.
                        SearchRange ctrl = GetControlValue(sControl) as SearchRange;
                        foreach (object o in ctrl.Items)
                        {
                            if (o is EditBox)
                            {
                                Page.AddCommand(new CmdSetControlValue(((EditBox)o).ID, ""));
                            }
                        }
                    }
                    // The first failed reset stops the loop. The dropdown resets below still run.
                    if (!result.IsSuccess)
                        break;
                }
            }
            // To be safe, handle some manually (on the win, these values would be cleared
            // because they are within a group, but to be safe...)
            result = result + SetControlValueContaining(m_SETUPTYPEDropdownBox, 0);
            result = result + SetControlValueContaining(m_STATUSDropdownBox, CorrespondenceStatus.All);
            this.ClearStateValue(m_SVSetupType);
            return (result);
        }

        /// <summary>
        /// LoadCorrespondenceDetailFile
        /// </summary>
        /// <param name="p_iCorrespondenceScheduleKey"></param>
        /// <param name="p_sReportMimeType"></param>
        /// <returns></returns>
        private Result LoadCorrespondenceDetailFile(int p_iCorrespondenceScheduleKey, string p_sReportMimeType)
        {
            Result result = Result.Success;
            string sContentType = NullDefault.StringDefault;
            string sPathAndFileName = NullDefault.StringDefault;
            ICorrespondence objCorrespondence = null;

            // The schedule's correspondence record supplies the file. Path and name are both
            // trimmed and joined with no separator, and both must be non-empty.
            result += GetCorrespondence(p_iCorrespondenceScheduleKey, out objCorrespondence);
            if (result.IsSuccess)
            {
                if (objCorrespondence.FileName.Trim() != NullDefault.StringDefault && objCorrespondence.CorrespondenceFilePath.Trim() != NullDefault.StringDefault)
                {
                    sPathAndFileName = objCorrespondence.CorrespondenceFilePath.Trim() + objCorrespondence.FileName.Trim();
                }
            }
            if (p_sReportMimeType != NullDefault.StringDefault)
            {
                // The output type is lowercased before the mime lookup. An empty output type
                // leaves the content type empty, so nothing is sent.
                sContentType = Core.EMail.GetMimeType(p_sReportMimeType.ToLower());
            }

            // A missing path or content type returns quietly with the lookup's result, so the
            // caller still treats the click as handled.
            if (sPathAndFileName.Trim() != NullDefault.StringDefault && sContentType != NullDefault.StringDefault)
            {
                result += LoadDisplayPage(sContentType, sPathAndFileName);
            }

            return (result);
        }

        /// <summary>
        /// LoadDisplayPage
        /// </summary>
        /// <param name="p_sFileContentType"></param>
        /// <param name="p_sFilePathAndName"></param>
        private Result LoadDisplayPage(string p_sFileContentType, string p_sFilePathAndName)
        {
            Result result = Result.Success;

            if (p_sFilePathAndName.Trim() != NullDefault.StringDefault && p_sFileContentType != NullDefault.StringDefault)
            {
                // The name sent to the browser is the part after the last separator.
                // "D:\out\a.pdf" and "/out/a.pdf" give "a.pdf", and a path with none is used whole.
                int iIndex = p_sFilePathAndName.LastIndexOfAny(new char[] { '\\', '/' }) + 1;
                string sFileName = p_sFilePathAndName.Substring(iIndex);

                // The whole file is read into memory and sent as an attachment with an open/save
                // dialog. File.ReadAllBytes throws when the file is missing, and the caller's try
                // block turns that into an error result.
                CmdDownloadAttachment databuffer = new CmdDownloadAttachment();
                databuffer.FileName = sFileName;
                databuffer.ContentType = p_sFileContentType;
                databuffer.ShowOpenSaveDialog = true;
                databuffer.Data = File.ReadAllBytes(p_sFilePathAndName);

                result += Page.AddCommand(databuffer);

            }

            return result;
        }

        /// <summary>
        /// RefreshGridForFilePathAndName
        /// </summary>
        /// <param name="p_gState"></param>
        /// <param name="p_drRow"></param>
        /// <param name="p_sCorrespondenceFilePath"></param>
        /// <returns></returns>
        private Result RefreshGridForFilePathAndName(GridState p_gState, DataRow p_drRow, string p_sCorrespondenceFilePath, out string p_sCorrespondenceFileName)
        {
            Result result = Result.Success;
            p_sCorrespondenceFileName = NullDefault.StringDefault;
            // A backslash-separated full path is split at its last backslash. "C:\out\a.pdf" gives
            // the path "C:\out" and the name "a.pdf" in the row's hidden columns.
            if (p_sCorrespondenceFilePath != NullDefault.StringDefault)
            {
                p_sCorrespondenceFileName = p_sCorrespondenceFilePath.Substring(p_sCorrespondenceFilePath.LastIndexOf("\\") + 1);
                if (p_drRow != null)
                {
                    p_drRow["gcCorrespondenceFilePath"] = p_sCorrespondenceFilePath.Substring(0, p_sCorrespondenceFilePath.LastIndexOf("\\"));
                    p_drRow["gcCorrespondenceFileName"] = p_sCorrespondenceFileName;
                    p_drRow["gcCorrespondence"] = p_sCorrespondenceFileName;
                    p_drRow.AcceptChanges();
                    result += p_gState.Refresh(true);
                }
            }
            return result;
        }

        /// <summary>
        /// RefreshGridForFilePathAndName
        /// </summary>
        /// <param name="p_gState"></param>
        /// <param name="p_drRow"></param>
        /// <param name="p_sCorrespondenceFileName"></param>
        /// <param name="p_sCorrespondenceFilePath"></param>
        /// <returns></returns>
        private Result RefreshGridForFilePathAndName(GridState p_gState, DataRow p_drRow, string p_sCorrespondenceFileName, string p_sCorrespondenceFilePath)
        {
            Result result = Result.Success;
            // The visible Correspondence cell is set to the file name as well, so later clicks
            // treat the row as File Exists. AcceptChanges keeps the edit from showing as pending,
            // and the grid is refreshed.
            if (p_drRow != null)
            {
                p_drRow["gcCorrespondenceFilePath"] = p_sCorrespondenceFilePath;
                p_drRow["gcCorrespondenceFileName"] = p_sCorrespondenceFileName;
                p_drRow["gcCorrespondence"] = p_sCorrespondenceFileName;
                p_drRow.AcceptChanges();
                result += p_gState.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// RefreshGridForStatus
        /// </summary>
        /// <param name="p_gState"></param>
        /// <param name="p_iCorrespondenceScheduleKey"></param>
        /// <param name="p_enNewCorrespondenceStatus"></param>
        /// <returns></returns>
        private Result RefreshGridForStatus(GridState p_gState, int p_iCorrespondenceScheduleKey, CorrespondenceStatus p_enNewCorrespondenceStatus)
        {
            Result result = Result.Success;
            // The grid source is a DataViewPager, which is also a DataView: the resend failure
            // path reads the same source as a plain DataView.
            DataViewPager dvCorrespondenceSchedule = (DataViewPager)p_gState.DataSource;
            // The row is changed only when exactly one row has this key. Otherwise the call
            // returns success without changing anything.
            DataRow[] drRow = dvCorrespondenceSchedule.Table.DataTable.Select("CorrScheduleKey = " + p_iCorrespondenceScheduleKey);
            DataRow drRowItem = null;
            if (drRow.Length == 1)
            {
                drRowItem = drRow[0];
                // The numeric Status, the displayed name and a cleared ExceptionDesc are written
                // together. The caller refreshes the grid once after all its rows.
                drRowItem["Status"] = Converter.CastToInt(p_enNewCorrespondenceStatus);
                drRowItem["gcStatus"] = Converter.CastToString(p_enNewCorrespondenceStatus);
                drRowItem["ExceptionDesc"] = NullDefault.StringDefault;
                drRowItem.AcceptChanges();
            }

            return result;
        }

        /// <summary>
        /// GetCorrespondenceMime
        /// </summary>
        /// <param name="p_enCorrespondenceMime"></param>
        /// <returns></returns>
        public Welririx.Core.EMail.MimeTypes GetCorrespondenceMime(CorrespondenceMime p_enCorrespondenceMime)
        {
            Welririx.Core.EMail.MimeTypes enMimeType = Welririx.Core.EMail.MimeTypes.CSV;
            // Pdf maps to Pdf. Rtf, and any other value, maps to CSV.
            if (p_enCorrespondenceMime == CorrespondenceMime.Pdf)
            {
                enMimeType = Welririx.Core.EMail.MimeTypes.Pdf;
            }
            else if (p_enCorrespondenceMime == CorrespondenceMime.Rtf)
            {
                enMimeType = Welririx.Core.EMail.MimeTypes.CSV;
            }
            return enMimeType;
        }
        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Render CorrespondenceSchedulePage
        /// </summary>
        /// <returns></returns>
        private Result RenderCorrespondenceSchedulePage()
        {
            Result result = Result.Success;
            string sParam = NullDefault.StringDefault;
            // An account number passed through InitView is placed in the box, and the box is
            // disabled with its popup button removed, so every search on this page keeps that
            // account.
            if (GetStateValue(m_SVAccountNumber) != null)
            {
                sParam = Converter.CastToString(GetStateValue(m_SVAccountNumber));
                EditBox ebAccountNumber = FindControl(m_ACCOUNTEditBox) as EditBox;
                if (ebAccountNumber != NullDefault.NullObject)
                {
                    ebAccountNumber.Text = sParam;
                    ebAccountNumber.Enabled = false;
                    ebAccountNumber.HasPopupButton = false;
                }
            }
            // The status dropdown is filled first. The setup type dropdown is filled only when
            // that succeeds, and each failure adds its own error.
            result += FillCorrespondenceStatusDropDown();
            if (result.IsSuccess)
            {
                result += FillProcessTypeDropDown();
                if (!result.IsSuccess)
                {
                    result = result + new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to fill ProcessDropDown by calling FillProcessDropDown() in RenderCorrespondenceSchedulePage().");
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to fill TemplateDropDown by calling FillCorrespondenceTemplateDropDown() in RenderCorrespondenceSchedulePage().");
            }

            return (result);
        }

        /// <summary>
        /// Fills the Status DropDown control
        /// </summary>
        /// <returns></returns>
        private Result FillCorrespondenceStatusDropDown()
        {
            Result result = Result.Success;

            DropDownBox ddbStatus = FindControl(m_STATUSDropdownBox) as DropDownBox;
            if (ddbStatus != NullDefault.NullObject)
            {
                // Each enum name is used as both text and value. OnSearchCorrespondences relies on
                // this when it parses the selected value with Enum.Parse.
                for (int cnt = 0; cnt < Enum.GetNames(typeof(CorrespondenceStatus)).Length; cnt++)
                {
                    ddbStatus.AddItem(new DropDownItem(Enum.GetNames(typeof(CorrespondenceStatus))[cnt], Enum.GetNames(typeof(CorrespondenceStatus))[cnt]));
                }
            }
            else
            {
                result = result + new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Not found DropDownBox control " + m_STATUSDropdownBox + " in FillCorrespondenceStatusDropDown().");
            }

            return (result);
        }

        /// <summary>
        /// FillProcessTypeDropDown
        /// </summary>
        /// <returns></returns>
        private Result FillProcessTypeDropDown()
        {
            Result result = Result.Success;
            System.Data.DataTable dtCorrProcessSetupTypes = null;
            object dd = FindControl(m_SETUPTYPEDropdownBox);
            if (dd != NullDefault.NullObject)
            {
                DropDownBox ddSetupTypes = (DropDownBox)dd;

                // The setup types come from CorrespondenceUtility. An empty or missing table is
                // reported as a failure, the same as a failed call.
                result += CorrespondenceUtility.GetCorrespondenceProcessSetupTypes(ref dtCorrProcessSetupTypes);

                if (result.IsSuccess)
                {
                    if (dtCorrProcessSetupTypes != null && dtCorrProcessSetupTypes.Rows.Count > 0)
                    {
                        // The table is saved in state, then "All" with value "0" is added first.
                        // Rows with a blank TypeName, TypeId, ProductFamily or Moniker are left
                        // out of the list.
                        this.SaveStateValue(m_SVSetupTypeTable, dtCorrProcessSetupTypes);
                        ddSetupTypes.AddItem(new DropDownItem("All", "0"));
                        foreach (DataRow dr in dtCorrProcessSetupTypes.Rows)
                        {
                            string sTypeName = dr["TypeName"].ToString();
                            string sTypeId = dr["TypeId"].ToString();
                            string sProductFamily = dr["ProductFamily"].ToString();
                            string sMoniker = dr["Moniker"].ToString();
                            if (!sTypeName.Trim().Equals(NullDefault.StringDefault) && !sTypeId.Trim().Equals(NullDefault.StringDefault) && !sProductFamily.Trim().Equals(NullDefault.StringDefault) && !sMoniker.Trim().Equals(NullDefault.StringDefault))
                            {
                                ddSetupTypes.AddItem(new DropDownItem(sTypeName, sTypeId));
                            }
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load CorrespondenceProcessSetupTypes in FillProcessTypeDropDown().");
                    }
                }
                else
                {
                    result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load CorrespondenceProcessSetupTypes in FillProcessTypeDropDown().");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Not found control" + m_SETUPTYPEDropdownBox + " in FillProcessTypeDropDown().");
            }
            return (result);
        }

        /// <summary>
        /// PopulateCorrespondenceScheduleGrid
        /// </summary>
        /// <param name="p_dtCorrespondenceSchedule"></param>
        /// <returns></returns>
        private Result PopulateCorrespondenceScheduleGrid(DataTablePager p_dtCorrespondenceSchedule)
        {
            Result result = Result.Success;

            try
            {
                // Old grid data is cleared before the new table is added.
                GridState gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
                gsCorrespondenceSchedule.ClearData();

                // Display columns are added to the query table. gcCorrespondenceFilePath and
                // gcCorrespondenceFileName are read back by OnCorrespondenceClick when a file is
                // requested.
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcScheduleKey", typeof(int)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcSetupName", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcSetupTypeId", typeof(int)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcSetupTypeName", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcAccountNumber", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcStatus", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcCorrespondence", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcCorrespondenceFilePath", typeof(string)));
                p_dtCorrespondenceSchedule.Columns.Add(new DataColumn("gcCorrespondenceFileName", typeof(string)));

                // The handler is attached to AfterPage so every page loaded later gets its display
                // columns filled. The call after it fills the current page at once.
                p_dtCorrespondenceSchedule.AfterPage += new EventHandler<PagerEventArgs>(PopulateCorrespondenceSchedule);
                PopulateCorrespondenceSchedule(p_dtCorrespondenceSchedule);
                // add the data to the grid
                if (result.IsSuccess)
                {
                    // A GridState is preferred. When there is none, the table is bound straight to
                    // the Grid control with DataBind. With neither, a not-found error is returned.
                    gsCorrespondenceSchedule = GetControlValueContaining(m_CORRESPONDENCESCHEDULEGrid) as GridState;
                    if (gsCorrespondenceSchedule != NullDefault.NullObject)
                        result += gsCorrespondenceSchedule.AddData(p_dtCorrespondenceSchedule);
                    else
                    {
                        Grid gdCorrespondenceSchedule = FindControl(m_CORRESPONDENCESCHEDULEGrid) as Grid;
                        if (gdCorrespondenceSchedule != NullDefault.NullObject)
                        {
                            result += gdCorrespondenceSchedule.AddData(p_dtCorrespondenceSchedule);
                            gdCorrespondenceSchedule.DataBind();
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Not found GridState or Grid Control in PopulateCorrespondenceScheduleGrid.");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while building the grid becomes a SYSTEMException result, without
                // the exception's details.
                result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Error, "Unhadle exception occurred in PopulateCorrespondenceScheduleGrid().");
            }
            return (result);
        }

        void PopulateCorrespondenceSchedule(object sender, PagerEventArgs e)
        {
            // Adapter for the pager's AfterPage event. It fills the page the event carries.
            PopulateCorrespondenceSchedule(e.Pager as DataTablePager);
        }

        void PopulateCorrespondenceSchedule(DataTablePager table)
        {
            Result result = Result.Success;

            ICorrespondenceProcessSetup objCPSetup = null;
            // The account and schedule components are created once and reloaded for each row. The
            // setup component comes from CompList and is shared the same way.
            Welririx.Billing.IAccount objAccount = NewComponent("Welririx.Billing.Account", CurrentUser) as Welririx.Billing.IAccount;
            ICorrespondenceSchedule objCorrespondenceSchedule = ServerApplication.NewComponent<ICorrespondenceSchedule>();

            // String comparisons in this table's Select and filter expressions ignore case.
            table.DataTable.CaseSensitive = false;

            foreach (DataRow dr in table.DataTable.Rows)
            {
                // The row's schedule is loaded so GetCorrespondenceText can check
                // IsCorrespondenceSent. Its result joins the running result, so one failed load
                // affects the rows after it.
                objCorrespondenceSchedule.CorrespondenceScheduleKey = Convert.ToInt32(dr["CorrScheduleKey"]);
                result += objCorrespondenceSchedule.LoadByKey();
                if (dr["CorrScheduleKey"] != NullDefault.NullObject)
                    dr["gcScheduleKey"] = Converter.CastToInt(dr["CorrScheduleKey"]);
                // Only setup keys above 1 are looked up. A row whose setup type differs from a
                // selected type above 0 is skipped with continue. It stays in the table with blank
                // display columns, so with type 3 selected, a type 5 row shows no setup, account
                // or status.
                if (dr["CorrProcessSetupKey"] != NullDefault.NullObject && Convert.ToInt32(dr["CorrProcessSetupKey"]) > 1)
                {
                    objCPSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
                    if (objCPSetup != NullDefault.NullObject)
                    {
                        objCPSetup.CorrespondenceProcessSetupKey = Convert.ToInt32(dr["CorrProcessSetupKey"]);
                        result += objCPSetup.LoadByKey();
                        if (result.IsSuccess && objCPSetup.IsLoaded)
                        {
                            object oSetupType = GetStateValue(m_SVSetupType);
                            int iSelectedSetupType = Converter.CastToInt(oSetupType);
                            if (iSelectedSetupType != NullDefault.IntDefault && iSelectedSetupType > 0 && iSelectedSetupType != objCPSetup.CorrespondenceSetupType)
                            {
                                continue;
                            }
                            dr["gcSetupName"] = objCPSetup.Name;
                            if (objCPSetup.CorrespondenceProcessSetupType != NullDefault.NullObject)
                            {
                                dr["gcSetupTypeId"] = objCPSetup.CorrespondenceSetupType;
                                dr["gcSetupTypeName"] = objCPSetup.CorrespondenceProcessSetupType.TypeName;
                            }
                        }
                        else
                        {
                            // A failed setup load, or a missing CompList component, stops the loop
                            // for the remaining rows, and the final AcceptChanges is skipped.
                            result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load Correspondence Process Setup object in PopulateCorrespondenceScheduleGrid.");
                            break;
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in PopulateCorrespondenceScheduleGrid().");
                        break;
                    }
                }

                // Account keys above 1 are resolved to numbers. A failed load also stops the loop.
                if (dr["AccountKey"] != NullDefault.NullObject && Converter.CastToInt(dr["AccountKey"]) > 1)
                {
                    if (objAccount != NullDefault.NullObject)
                    {
                        objAccount.AccountKey = Converter.CastToInt(dr["AccountKey"]);
                        result += objAccount.LoadByKey();
                        if (result.IsSuccess)
                        {
                            dr["gcAccountNumber"] = objAccount.Number;
                        }
                        else
                        {
                            result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load Account object in PopulateCorrespondenceScheduleGrid.");
                            break;
                        }
                    }
                    else
                    {
                        result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object objAccount in PopulateCorrespondenceScheduleGrid().");
                    }
                }

                if (dr["Status"] != NullDefault.NullObject)
                    dr["gcStatus"] = Enum.GetNames(typeof(CorrespondenceStatus))[Converter.CastToInt(dr["Status"])];

                // Enum.Parse accepts the numeric text of Status. Processing and Resend rows show
                // "Processing" without a correspondence lookup.
                CorrespondenceStatus en = (CorrespondenceStatus)Enum.Parse(typeof(CorrespondenceStatus), Converter.CastToString(dr["Status"]));
                if (en == CorrespondenceStatus.Processing || en == CorrespondenceStatus.Resend)
                {
                    dr["gcCorrespondence"] = "Processing";
                }
                else
                {
                    string sCorrespondenceValue = NullDefault.StringDefault;
                    ICorrespondence objCorrespondence = null;

                    int iCorrSchedulekey = NullDefault.IntDefault;
                    if (dr["CorrScheduleKey"] != NullDefault.NullObject)
                        iCorrSchedulekey = Converter.CastToInt(dr["CorrScheduleKey"]);

                    // For other statuses the correspondence record and its cell text are fetched.
                    // Because result accumulates, once any earlier row has failed, later rows keep
                    // empty correspondence cells.
                    result += GetCorrespondence(iCorrSchedulekey, out objCorrespondence);
                    result += GetCorrespondenceText(objCorrespondence, objCorrespondenceSchedule, out sCorrespondenceValue);
                    if (result.IsSuccess)
                    {
                        dr["gcCorrespondence"] = sCorrespondenceValue;
                        dr["gcCorrespondenceFilePath"] = objCorrespondence.CorrespondenceFilePath;
                        dr["gcCorrespondenceFileName"] = objCorrespondence.FileName;
                    }
                }
            }
            // Changes are accepted only when every row succeeded.
            if (result.IsSuccess)
            {
                table.AcceptChanges();
            }
        }

        /// <summary>
        /// Renders the Correspondence column on the grid
        /// </summary>
        /// <returns></returns>
        private Result GetCorrespondenceText(ICorrespondence correspondence, ICorrespondenceSchedule schedule, out string p_sCorrespondenceValue)
        {
            Result result = Result.Success;
            string sCorrespondenceValue = NullDefault.StringDefault;

            // A key above 1 means a correspondence record exists. It shows its file name when the
            // setup saves to the file system and a name is stored, and "DownLoad File" otherwise.
            if (correspondence.CorrespondenceKey > 1)
            {
                if (correspondence.CorrespondenceSchedule.CorrespondenceProcessSetup.IsSavedInFileSystem)
                {
                    if (correspondence.FileName.Length > 0)
                    {
                        sCorrespondenceValue = correspondence.FileName;
                    }
                    else
                    {
                        sCorrespondenceValue = "DownLoad File";
                    }
                }
                else
                {
                    sCorrespondenceValue = "DownLoad File";
                }
            }
            else
            {
                // With no record, an unsent schedule shows "Scheduled", and a sent one shows an
                // empty cell. OnCorrespondenceClick switches on exactly these strings.
                if (schedule.IsCorrespondenceSent == false)
                {
                    sCorrespondenceValue = "Scheduled";
                }
            }

            p_sCorrespondenceValue = sCorrespondenceValue;
            return (result);
        }

        /// <summary>
        /// GetCorrespondence
        /// </summary>
        /// <param name="p_iCorrespondenceScheduleKey"></param>
        /// <param name="p_objCorrespondence"></param>
        /// <returns></returns>
        private Result GetCorrespondence(int p_iCorrespondenceScheduleKey, out ICorrespondence p_objCorrespondence)
        {
            Result result = Result.Success;
            // Both components are created first. The collection is filtered by schedule key and
            // loaded, and its first item is copied into the single component returned.
            ICorrespondenceCollection objCorrespondenceCol = NewComponent(m_CORRESPONDENCESMONIKER, CurrentUser) as ICorrespondenceCollection;
            ICorrespondence objCorrespondence = NewComponent(m_CORRESPONDENCEMONIKER, CurrentUser) as ICorrespondence;
            if (objCorrespondenceCol != NullDefault.NullObject)
            {
                if (objCorrespondence != NullDefault.NullObject)
                {
                    objCorrespondenceCol.CorrespondenceSchedule = p_iCorrespondenceScheduleKey;

                    result += objCorrespondenceCol.Load();
                    if (result.IsSuccess)
                    {
                        // With no matching correspondence, the fresh unloaded component is
                        // returned with success. Callers then see its default key and file name.
                        if (objCorrespondenceCol.Count > 0)
                        {
                            result += objCorrespondence.CopyFrom(objCorrespondenceCol[0]);
                        }
                    }
                }
                else
                {
                    result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object Correspondence in GetCorrespondence().");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceCollection in GetCorrespondence().");
            }

            // The out parameter is assigned on every path. It is null only when the component
            // could not be created.
            p_objCorrespondence = objCorrespondence;

            return (result);
        }

        /// <summary>
        /// GetCorrespondenceProcessType
        /// </summary>
        /// <param name="p_iCorrespondenceProcessSetupKey"></param>
        /// <param name="p_sTypeName"></param>
        /// <returns></returns>
        private Result GetCorrespondenceProcessType(int p_iCorrespondenceProcessSetupKey, out string p_sTypeName)
        {
            Result result = Result.Success;
            p_sTypeName = NullDefault.StringDefault;
            // The shared CompList setup component is reloaded by key. A setup type that is not
            // above 0 counts as a failure.
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup != NullDefault.NullObject)
            {
                objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey = p_iCorrespondenceProcessSetupKey;
                result += objCorrespondenceProcessSetup.LoadByKey();
                if (result.IsSuccess && objCorrespondenceProcessSetup.CorrespondenceSetupType > 0)
                {
                    p_sTypeName =objCorrespondenceProcessSetup.CorrespondenceProcessSetupType.TypeName;
                }
                else
                {
                    result += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load CorrespondenceProcessSetupType Name in GetCorrespondenceProcessType().");
                }
            }
            else
            {
                result += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object objCorrespondenceProcessSetup in Complist in GetCorrespondenceProcessType().");
            }
            return result;
        }

        /// <summary>
        /// GetCorrespondenceProcessSetupTypeName
        /// </summary>
        /// <param name="p_iSetupTypeId"></param>
        /// <returns></returns>
        private Result GetCorrespondenceProcessSetupTypeName(int p_iSetupTypeId, out string p_sSetupTypeName)
        {
            Result result = Result.Success;
            p_sSetupTypeName = NullDefault.StringDefault;

            try
            {
                // Exceptions from the utility are caught here and returned as a SYSTEMException
                // result, with the inner exception appended to the message.
                result += CorrespondenceUtility.GetCorrespondenceProcessSetupTypeName(p_iSetupTypeId, ref p_sSetupTypeName);
            }
            catch (Exception e)
            {
                result += new Result(this, AppletResultCodes.SYSTEMException, ResultSeverity.Error, "Unhandled exception occurred in GetCorrespondenceProcessSetupTypeName(). " + e.InnerException);
            }

            return (result);
        }
        
        #endregion Private Methods

        #region Results Codes
        /// <summary>
        /// Result codes used by this applet.
        /// </summary>
        public struct AppletResultCodes
        {
            /// <summary>
            /// Numeric codes passed into the Result objects this applet builds. They are constants
            /// inside this applet's own type.
            /// </summary>
            public const long NULLComponent = 0; //Null Component
            public const long FAILEDOperation = 1; //Failed Operation
            public const long NULLControl = 2; //Null Control
            public const long NOTFOUNDControl = 3; //Not Found Control
            public const long SYSTEMException = 4; // System.Exception

        }
        #endregion Results Codes        
    }
}
