/*
 * Backs a modal page for creating or editing one correspondence process setup record.
 * SetDefaultValues registers a process-setup component and a report component in CompList, and
 * every handler fetches them again by those IDs. The InitView overloads set the record key before
 * opening the page, so that InitialLoad can load the record and then fill the type dropdown, the
 * report name boxes and the control visibility. Page events choose reports, file paths, delivery
 * options, bound properties and attachment catalogs through child applets, and they toggle
 * controls through page commands. Saving validates the page and checks the output directory, then
 * adds or updates the record and closes the dialog; two named state values carry a save-button
 * flag and the process table between requests.
 */
using System;
using System.Data;
using System.IO;
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Declares no instance fields. Page data lives only in the components held in CompList and in
    /// named state values, so each handler looks up the setup component by its ID and checks it for
    /// null before using it.
    /// </summary>
    public class CorrespondenceSetupApplet : Welririx.UI.Web.ChildVisualApplet
    {
        //***Constants
        private const string m_CORRESPONDENCEPROCESSSETUP = "CorrespondenceProcessSetup";
        /// <summary>
        /// ID of the report component, which OnSelectCorrespondenceReport uses to load a report's
        /// name after the user picks it in the lookup.
        /// </summary>
        private const string m_CORRESPONDENCEREPORT = "CorrespondenceReport";

        //***Moniker Constants   
        private const string m_CORRESPONDENCEPROCESSSETUPMONIKER = "Welririx.Core.Correspondence.CorrespondenceProcessSetup"; 
        /// <summary>
        /// Moniker passed to NewComponent for the report component created in SetDefaultValues.
        /// </summary>
        private const string m_CORRESPONDENCEREPORTMONIKER = "Welririx.Core.Report.CorrespondenceReport";
        /// <summary>
        /// Child applet that OnClickFilePath opens to browse for an output folder; its result comes
        /// back through OnCloseFilePath.
        /// </summary>
        private const string m_DIRECTORYSEARCHMoniker = "Welririx.Core.DataOutput.DirectoryFolderPathSearchApplet";
        private const string m_CORRESPONDENCESETUPRDIRECTORYSEARCHAPPLETMoniker ="Welririx.Core.DataInput.DirectoryFileSearchApplet";
        /// <summary>
        /// Lookup applet that OnClickCorrespondenceReportLookup opens for any of the five report
        /// slots; its selection returns through OnSelectCorrespondenceReport.
        /// </summary>
        private const string m_CORRESPONDENCEREPORTLOOKUPAPPLETMoniker = "Welririx.Core.Reports.GeneralReportsLookupApplet";  
 
       

        //***WebPage Constants
        private const string m_CORRESPONDENCESETUPPAGE="CorrespondenceSetupPage.aspx";

        //***Service Variable Constants
        private const string m_SVCORRESPONDENCEPROCESSTable = "CorrespondenceProcess";
        /// <summary>
        /// State key that holds the disable-save flag as the string form of a bool. InitView writes
        /// it, and RenderCorrespondenceSetupPage and OnCloseCorrespondenceProcessSetup read it.
        /// </summary>
        private const string m_SVDISABLEDSAVEButton = "DisabledSaveButton";
        private const string m_NOTEXISTSPROCESSTYPEKEY="NotExistsProcessTypeKey";


        //**Key constants [Page DataEntry Control Keys]
        private const string m_CORRSETUPNAMEEditBox = "ebName";
        /// <summary>
        /// The control keys below are undecorated. The *Containing and SetControlAttribute helpers
        /// take them as they are, while the Page.AddCommand calls first pass them through
        /// GetDecoratedName.
        /// </summary>
        private const string m_CORRSETUPTYPEDropdownBox = "ddbType";
        private const string m_CORRSETUPDESCRIPTIONEditBox = "ebDescription";
        private const string m_CORRDELIVERYDropdownBox = "ddbCorrDelivery";
        private const string m_FILEPATHEditBox = "ebFilePath";
        private const string m_MONIKEREditBox = "ebMoniker";
        private const string m_OBJECTCOMPONENETEditBox = "ebObjectComponent";
        private const string m_EMAILCOMPONENETEditBox = "ebEmailComponent";
        private const string m_ATTACHMENTCATALOGEditBox = "ebAttachmentCatalog";
        private const string m_CONTENTASATTACHMENTCheckBox="chkContentAsAttachment";
        private const string m_SUBJECTEditBox = "ebSubject";
        private const string m_ATTACHMENTEditBox = "ebAttachment";
        private const string m_BODYEditBox = "ebBody";
        private const string m_PRINTEditBox = "ebPrint";
        private const string m_VIEWEditBox = "ebView";
        /// <summary>
        /// The remove labels share the prefix "lblRemove", which is nine characters long.
        /// OnClickRemoveReport depends on that length when it cuts the slot name out of the source
        /// ID.
        /// </summary>
        private const string m_REMOVESUBJECTLabel="lblRemoveSubject";
        private const string m_REMOVEATTACHMENTLabel="lblRemoveAttachment";
        private const string m_REMOVEBODYLabel="lblRemoveBody";
        private const string m_REMOVEPRINTLabel="lblRemovePrint";
        private const string m_REMOVEVIEWLabel="lblRemoveView";

        /// <summary>
        /// Dialog size in pixels, shared by all three InitView overloads so the window opens at 700
        /// by 500 whichever entry point is used.
        /// </summary>
        private const int m_CORRESPONDENCESETUPWINDOWWidth = 700;
        private const int m_CORRESPONDENCESETUPWINDOWHeight = 500;


        //**Text Local String Constants
        private const string m_CORRESPONDENCESETUPPAGETitle = "PageTitle";

        //***Properties
        protected override string PageUrl
        {
            // The page address is built from the base PagePath. For example, a PagePath of
            // "Correspondence" gives "Correspondence/CorrespondenceSetupPage.aspx".
            get {return (this.PagePath + "/"+ m_CORRESPONDENCESETUPPAGE);}
        }
        //***Public Methods
        public CorrespondenceSetupApplet():base()
        {}


        //***OVERRIDES***
        protected override Result SetDefaultValues()
        {
            // Results are combined with +=, and success is checked after each group of steps.
            // Later steps read the combined state, so one failure blocks the steps that depend on
            // it.
            Result res = Result.Success;   
            res += base.SetDefaultValues();
            // Components are only created when the base defaults succeeded. If base setup failed,
            // CompList stays without the setup component, and each handler then takes its
            // null-component branch.
            if (res.IsSuccess)
            {
               //Instantiate and add Components to the components list 
                ICorrespondenceProcessSetup objCorrespondenceProcessSetup =  NewComponent(m_CORRESPONDENCEPROCESSSETUPMONIKER, CurrentUser) as ICorrespondenceProcessSetup;
                if (objCorrespondenceProcessSetup != null)
                {
                     CompList.Add(objCorrespondenceProcessSetup, m_CORRESPONDENCEPROCESSSETUP);
                }

                // The report component is created with the same user as the setup component and is
                // registered separately, so the report lookup can load report names without
                // touching the setup record.
                Welririx.Core.ICorrespondenceReport objCorrespondenceReport = NewComponent(m_CORRESPONDENCEREPORTMONIKER, CurrentUser) as Welririx.Core.ICorrespondenceReport;
                 if (objCorrespondenceReport != null)
                 {
                     CompList.Add(objCorrespondenceReport, m_CORRESPONDENCEREPORT);
                 }
            }
            return res;
        }
        /// <summary>
        /// Clears the two values that this class saves into state, so a later use of the applet
        /// does not inherit the process table or a disabled save button.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();       
            this.ClearStateValue(m_SVCORRESPONDENCEPROCESSTable);
            this.ClearStateValue(m_SVDISABLEDSAVEButton);
        }
        /// <summary>
        /// Opens the dialog without setting a key, so the setup component keeps the key it was
        /// created with. RenderCorrespondenceSetupPage then loads nothing unless that key is
        /// greater than 1.
        /// </summary>
        public override Result InitView()
        {
            Result res = Result.Success;
		    // The title starts at the default string and is filled from the local string table. A
		    // failed load is added to res but still lets the window open with the default title.
		    string strDialogTitle = NullDefault.StringDefault;

            res += ServerApplication.Strings.LoadLocalString(ref strDialogTitle, this, m_CORRESPONDENCESETUPPAGETitle);
            res += OpenModalWindow(PageUrl, m_CORRESPONDENCESETUPWINDOWWidth, m_CORRESPONDENCESETUPWINDOWHeight, strDialogTitle);

            return res;
        }
        /// <summary>
        /// Opens the dialog for an existing record. The key has to be set before OpenModalWindow,
        /// because InitialLoad reads it to decide whether to call LoadByKey.
        /// </summary>
        public Result InitView(int p_iProcessSetupKey)
        {
            Result res = Result.Success;
		    string strDialogTitle = NullDefault.StringDefault;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;

             if (objCorrespondenceProcessSetup != null)
            {
                 // For example, a key of 57 makes RenderCorrespondenceSetupPage call LoadByKey,
                 // while 0 or 1 leaves a new, unloaded record.
                 objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey = p_iProcessSetupKey;

                 res += ServerApplication.Strings.LoadLocalString(ref strDialogTitle, this, m_CORRESPONDENCESETUPPAGETitle);
                 res += OpenModalWindow(PageUrl, m_CORRESPONDENCESETUPWINDOWWidth, m_CORRESPONDENCESETUPWINDOWHeight, strDialogTitle);
            }
            else
            {
                // Without the component the window is not opened at all; only this error result is
                // returned.
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in InitView().");
            }
            return res;
        }
        //This method is used to launch the setup from process setup grid. Helps us to disable save button
        public Result InitView(int p_iProcessSetupKey, bool p_bDisableSaveButton)
        {
            Result res = Result.Success;
		    string strDialogTitle = NullDefault.StringDefault;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;

            if (objCorrespondenceProcessSetup != null)
            {
                objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey = p_iProcessSetupKey;
                // The flag is stored as the text of the bool, for example "True". Its readers
                // convert it back with Converter.StringToBoolean rather than casting the state
                // object.
                SaveStateValue(m_SVDISABLEDSAVEButton, p_bDisableSaveButton.ToString());

                res += ServerApplication.Strings.LoadLocalString(ref strDialogTitle, this, m_CORRESPONDENCESETUPPAGETitle);
                res += OpenModalWindow(PageUrl, m_CORRESPONDENCESETUPWINDOWWidth, m_CORRESPONDENCESETUPWINDOWHeight, strDialogTitle);
            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in InitView().");
            }
            return res;
        }
        /// <summary>
        /// The page is rendered only when the base load succeeded, so a failed base load leaves the
        /// controls unfilled and returns that failure.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            
            //First call the parent InitialLoad
            res += base.InitialLoad();
            if (res.IsSuccess)
            {
                res += RenderCorrespondenceSetupPage();
            }
            return res;
        }
        //***Public Methods
        public Result OnSaveCorrespondenceProcessSetup()
        {
            Result res = Result.Success;
            if (ValidatePageControls())
            {
                // The directory check runs before any write, so a missing output folder stops both
                // the Add and the Update.
                res += CheckFilesInSystem();
                if (res.IsSuccess)
                {
                    ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
                    if (objCorrespondenceProcessSetup != null)
                    {
                        if (res.IsSuccess)
                        {
                            // The key decides the operation. For example, key 57 calls Update,
                            // while a key of 0 or 1 calls Add. The same greater-than-1 test is
                            // used when the page is rendered and when it is closed.
                            if (objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey > 1)
                            {
                                res += objCorrespondenceProcessSetup.Update();
                            }
                            else
                                res += objCorrespondenceProcessSetup.Add();

                            // The dialog closes only on a successful write and hands the key and
                            // Name back to the caller. After Add, this is whatever key the
                            // component holds once Add returns.
                            if (res.IsSuccess)
                                res = res + CloseModalView(objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey,objCorrespondenceProcessSetup.Name);
                            else
                                res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Error saving CorrespondenceProcessSetup in OnSaveCorrespondenceProcessSetup().");
                        }
                    }
                    else
                    {
                        res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in OnSaveCorrespondenceProcessSetup().");
                    }
                }
                else
                {
                    // When CheckFilesInSystem fails, a validation message has already been queued
                    // on the file path box. The failure result is replaced with success, so the
                    // user sees only that inline message and the dialog stays open.
                    res = Result.Success;
                }
            }
           return res;
        }
        /// <summary>
        /// Checks only that the setup component is present in CompList. It returns an error result
        /// if the component is missing and success otherwise, without checking any field.
        /// </summary>
        private Result ValidateSetupSettings()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup == null)
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in ValidateSetupSettings().");
            }
            return res;
        }
        /// <summary>
        /// Checks the output folder stored on the setup component, not the text currently in the
        /// edit box. A missing component, or a path equal to NullDefault.StringDefault, skips the
        /// check.
        /// </summary>
        private Result CheckFilesInSystem()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if ((objCorrespondenceProcessSetup != null) && (objCorrespondenceProcessSetup.CorrespondenceFilePath != NullDefault.StringDefault))
            {
                // Directory.Exists returns false for a folder that does not exist, for an invalid
                // path, and for one the process cannot access. All three cases produce the same
                // message.
                if (!Directory.Exists(objCorrespondenceProcessSetup.CorrespondenceFilePath))
                {
                    // The message is attached to the decorated file path control, so it shows next
                    // to that field. The following error result is what makes
                    // OnSaveCorrespondenceProcessSetup stop before writing.
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetValidationMsg(GetDecoratedName(m_FILEPATHEditBox), "The specified output file path is not found."));
                    res +=new Result (this, AppletResultCodes.FAILEDOperation,ResultSeverity.Error," File Not found.");
                    return res;
                }
            }
            return res;
        }
        /// <summary>
        /// Closes the dialog. It passes the key back only for a saved record opened in editable
        /// mode; every other case closes without returning a key.
        /// </summary>
        public Result OnCloseCorrespondenceProcessSetup()
        {
            Result res = Result.Success;
            bool bDisableSaveButton =NullDefault.BoolDefault;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup != null)
            {
                // Without a saved flag the local keeps NullDefault.BoolDefault, so InitView calls
                // that did not pass the flag take whatever that default gives.
                if (GetStateValue(m_SVDISABLEDSAVEButton) != null)
                    bDisableSaveButton = Converter.StringToBoolean(GetStateValue(m_SVDISABLEDSAVEButton).ToString());
                // For example, key 57 opened with the save button disabled closes without a key,
                // and key 57 opened normally returns 57 to the caller.
                if (objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey > 1 && (!bDisableSaveButton))
                    res += CloseModalView(objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey);
                else
                    res += CloseModalView();
            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in OnCloseCorrespondenceProcessSetup().");
            }
            return res;
        }
        /// <summary>
        /// Opens the report lookup for the slot whose control raised the event, and preselects the
        /// report already stored in that slot when there is one.
        /// </summary>
        public Result OnClickCorrespondenceReportLookup()
        {
            Result res = Result.Success;
             int iReportID = NullDefault.IntDefault;
             string strLookUpField = NullDefault.StringDefault;
             string strReportId=VContext.SourceID;
             // Substring(2) drops the first two characters of the source ID, so "ebSubject" gives
             // "Subject". A source ID shorter than two characters makes Substring throw
             // ArgumentOutOfRangeException.
             strLookUpField = strReportId.Substring(2);
            
             ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
             if (objCorrespondenceProcessSetup != null)
             {
                 // A name that matches none of the five cases leaves iReportID at its default, so
                 // the lookup opens with no preselection.
                 switch (strLookUpField)
                 {
                     case "Subject":
                         iReportID = Converter.CastToInt(objCorrespondenceProcessSetup.SubjectReport);
                         break;
                     case "Attachment":
                         iReportID = Converter.CastToInt(objCorrespondenceProcessSetup.AttachmentReport);
                         break;
                     case "Body":
                         iReportID = Converter.CastToInt(objCorrespondenceProcessSetup.BodyReport);
                         break;
                     case "Print":
                         iReportID = Converter.CastToInt(objCorrespondenceProcessSetup.PrintReport);
                         break;
                     case "View":
                         iReportID = Converter.CastToInt(objCorrespondenceProcessSetup.ViewReport);
                         break;
                 }
             }
             // Only IDs greater than 1 are passed as a preselection. For example, a stored
             // BodyReport of 12 opens the lookup on report 12, while 0 or 1 opens it empty.
             if (iReportID > 1)
                res += CallChildApplet(m_CORRESPONDENCEREPORTLOOKUPAPPLETMoniker, OnSelectCorrespondenceReport, iReportID);
             else
                 res += CallChildApplet(m_CORRESPONDENCEREPORTLOOKUPAPPLETMoniker, OnSelectCorrespondenceReport, NullDefault.IntDefault);
   
             return res;
        }
        /// <summary>
        /// Clears one report slot. It resets the ID on the setup component and empties the matching
        /// edit box, so the record and the page agree before saving.
        /// </summary>
        public Result OnClickRemoveReport()
        {
            Result res=Result.Success;
            string strLookUpField = NullDefault.StringDefault;
            string strReportId = VContext.SourceID;
            // "lblRemove" has nine characters, so "lblRemoveAttachment" gives "Attachment". A
            // source ID shorter than nine characters makes Substring throw.
            strLookUpField = strReportId.Substring(9);
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup != null)
            {
                // An unmatched name changes nothing and still returns success. The cases must
                // match the spellings used in the lookup and select handlers.
                switch (strLookUpField)
                {
                    case "Subject":
                        objCorrespondenceProcessSetup.SubjectReport = NullDefault.IntDefault;
                        res += SetControlValueContaining(m_SUBJECTEditBox, NullDefault.StringDefault);
                        break;
                    case "Attachment":
                        objCorrespondenceProcessSetup.AttachmentReport = NullDefault.IntDefault;
                        res += SetControlValueContaining(m_ATTACHMENTEditBox, NullDefault.StringDefault);
                        break;
                    case "Body":
                        objCorrespondenceProcessSetup.BodyReport = NullDefault.IntDefault;
                        res += SetControlValueContaining(m_BODYEditBox, NullDefault.StringDefault);
                        break;
                    case "Print":
                        objCorrespondenceProcessSetup.PrintReport = NullDefault.IntDefault;
                        res += SetControlValueContaining(m_PRINTEditBox, NullDefault.StringDefault);
                        break;
                    case "View":
                        objCorrespondenceProcessSetup.ViewReport = NullDefault.IntDefault;
                        res += SetControlValueContaining(m_VIEWEditBox, NullDefault.StringDefault);
                        break;

                }

            }

            return res;
        }
        /// <summary>
        /// Callback from the report lookup. The first element of the array is the chosen report ID;
        /// a null or empty array returns success and changes nothing.
        /// </summary>
        public Result OnSelectCorrespondenceReport(params object[] p_objCorrespondenceReport)
        {
            Result res = Result.Success;
            if (p_objCorrespondenceReport != null && p_objCorrespondenceReport.Length > 0)
            {
                ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
                ICorrespondenceReport objCorrespondenceReport = CompList.GetByID(m_CORRESPONDENCEREPORT) as ICorrespondenceReport;
                string strLookUpField = NullDefault.StringDefault;
                string strReportId = VContext.SourceID;
                // The slot is worked out from the source ID in the same way as
                // OnClickCorrespondenceReportLookup, by dropping the first two characters, so
                // "ebPrint" gives "Print".
                strLookUpField = strReportId.Substring(2);
                if (objCorrespondenceProcessSetup != null)
                {
                    switch (strLookUpField)
                    {
                        case "Subject":
                            // Each case follows the same sequence: store the ID on the setup
                            // record, point the report component at the same ID, load it, then
                            // show its ReportName in the slot's edit box. The Result returned by
                            // Load is not added to res.
                            objCorrespondenceProcessSetup.SubjectReport = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.ReportId = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.Load();
                            res += SetControlValueContaining(m_SUBJECTEditBox, objCorrespondenceReport.ReportName);
                            break;
                        case "Attachment":
                            objCorrespondenceProcessSetup.AttachmentReport = Converter.CastToInt(p_objCorrespondenceReport[0]); 
                            objCorrespondenceReport.ReportId = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.Load();
                            res += SetControlValueContaining(m_ATTACHMENTEditBox, objCorrespondenceReport.ReportName);
                            break;
                        case "Body":
                            objCorrespondenceProcessSetup.BodyReport = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.ReportId = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.Load();
                            res += SetControlValueContaining(m_BODYEditBox, objCorrespondenceReport.ReportName);
                            break;
                        case "Print":
                            objCorrespondenceProcessSetup.PrintReport = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.ReportId = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.Load();
                            res += SetControlValueContaining(m_PRINTEditBox, objCorrespondenceReport.ReportName);
                            break;
                        case "View":
                            objCorrespondenceProcessSetup.ViewReport = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.ReportId = Converter.CastToInt(p_objCorrespondenceReport[0]);
                            objCorrespondenceReport.Load();
                            res += SetControlValueContaining(m_VIEWEditBox, objCorrespondenceReport.ReportName);
                            break;
                    }
                    // The message is built from the slot name, so a failure in the Body case reads
                    // "Unable to set ebBody..." and names the control involved.
                    if (!res.IsSuccess)
                        res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to set eb" + strLookUpField + "control's value in OnSelectCorrespondenceReport().");
                }
                else
                    res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in Complist in OnSelectCorrespondenceReport().");
            }
            return res;
        }
        public Result OnSelectCorrespondenceFilePath()
        {
            Result res = Result.Success;
            // This handler creates a new setup component with NewComponent instead of reading the
            // one in CompList, and shows that new component's CorrespondenceFilePath.
            // OnSelectSavedInFileSystem reads the stored record instead.
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = NewComponent(m_CORRESPONDENCEPROCESSSETUPMONIKER, CurrentUser) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup != null)
            {
                res += SetControlValueContaining(m_FILEPATHEditBox, objCorrespondenceProcessSetup.CorrespondenceFilePath);
            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in Complist in OnSelectCorrespondenceFilePath().");
            }
            if (res.IsSuccess)
            {
                // The box is marked required and shown only after the value was set without error,
                // which leaves the page unchanged when filling the box fails.
                res += SetControlAttribute(m_FILEPATHEditBox, "Required", true);
                res += SetControlAttribute(m_FILEPATHEditBox, "Visible", true);

            }

            return res;
        }
        public Result OnClickFilePath()
        {
            Result res = Result.Success;
            // The current text of the path box is passed as the starting folder, and the chosen
            // folder returns through OnCloseFilePath.
            res += CallChildApplet(m_DIRECTORYSEARCHMoniker, OnCloseFilePath, GetControlValueContaining(m_FILEPATHEditBox));
            return res;
        }
        public Result OnCloseFilePath(params object[] p_objFileInfo)
        {
            Result res = Result.Success;
            // Only a non-null result longer than NullDefault.IntDefault is used; its first
            // element, converted to a string, replaces the path text.
            if (p_objFileInfo != null && p_objFileInfo.Length > NullDefault.IntDefault)
            {
                res += SetControlValueContaining(m_FILEPATHEditBox, Converter.CastToString(p_objFileInfo[0]));
            }
            return res;
        }
        /// <summary>
        /// Runs when the saved-in-file-system option is cleared. It empties the path box first,
        /// then hides it and drops the required mark, so a hidden empty box cannot block
        /// validation.
        /// </summary>
        public Result OnDeSelectSavedInFileSystem()
        {
            Result res = Result.Success;
            res += SetControlValueContaining(m_FILEPATHEditBox, NullDefault.StringDefault);
            if (res.IsSuccess)
            {
                res += SetControlAttribute(m_FILEPATHEditBox, "Visible", false);
                res += SetControlAttribute(m_FILEPATHEditBox, "Required", false);
                
            }
            return res;
        }
        /// <summary>
        /// Counterpart of OnDeSelectSavedInFileSystem. It restores the path stored on the setup
        /// record and makes the box visible and required again.
        /// </summary>
        public Result OnSelectSavedInFileSystem()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (objCorrespondenceProcessSetup != null)
            {
                res += SetControlValueContaining(m_FILEPATHEditBox, objCorrespondenceProcessSetup.CorrespondenceFilePath);
            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in Complist in OnSelectSavedInFileSystem().");
            }
            if (res.IsSuccess)
            {
                res += SetControlAttribute(m_FILEPATHEditBox, "Required", true);
                res += SetControlAttribute(m_FILEPATHEditBox, "Visible", true);
            }

            return res;
        }
        /// <summary>
        /// Runs when contact preference is turned on. It hides the delivery dropdown and the
        /// content-as-attachment checkbox, shows the subject, attachment and body boxes with their
        /// remove labels, and resets the stored delivery to 0 and ContentAsAttachment to false.
        /// </summary>
        public Result OnSelectUseContactPreference()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            if (res.IsSuccess)
            {
                res += SetControlAttribute(m_CORRDELIVERYDropdownBox, "Visible", false);
                // The checkbox and the remove labels are switched with CmdSetControlAttribute page
                // commands on their decorated names, using the lowercase attribute "visible". The
                // edit boxes use the SetControlAttribute helper with "Visible".
                res+=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", false));
                res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", true);
                res += SetControlAttribute(m_SUBJECTEditBox, "Visible", true);
                res += SetControlAttribute(m_BODYEditBox, "Visible", true);
              
                res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", true);
                res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", true);
                res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", true);
                res +=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVESUBJECTLabel), "visible", true));
                res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVEATTACHMENTLabel), "visible", true));
                res +=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVEBODYLabel), "visible", true));


                // The record is changed after the control updates, so the stored delivery value
                // and the flag are reset whatever those updates returned.
                objCorrespondenceProcessSetup.CorrespondenceDelivery =0;
                objCorrespondenceProcessSetup.ContentAsAttachment = false;
            }
            return res;
        }
        /// <summary>
        /// Runs when contact preference is turned off. It shows the delivery dropdown and then lets
        /// OnDeliveryMethodChanged set the dependent controls from the value currently selected.
        /// </summary>
        public Result OnDeSelectUseContactPreference()
        {
            Result res = Result.Success;
            if (res.IsSuccess)
            {
                res += SetControlAttribute(m_CORRDELIVERYDropdownBox, "Visible", true);
                res += OnDeliveryMethodChanged();
            }
            return res;
        }
        /// <summary>
        /// Opens the property binding editor for the component named in the object component box.
        /// It first checks that the text is not blank and that it resolves to a known moniker.
        /// </summary>
        public Result OnPopupComponentId()
        {
            Result res = Result.Success;
            // The value is read with GetDecoratedName applied, and then hard-cast to string. Blank
            // or whitespace-only text returns a message box result at once.
            string componentId = (string)GetControlValue(GetDecoratedName(m_OBJECTCOMPONENETEditBox));
            if (String.IsNullOrWhiteSpace(componentId))
            {
                string message = LoadLocalString("BusinessObjectComponentSelection");
                return OpenMessageBox(message, Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.Information,
                    LoadLocalString(m_CORRESPONDENCESETUPPAGETitle), "");
            }
            string attId = "";
            string instanceId = VContext.InstanceId;
            string monikerName = VContext.Moniker.MonikerName;
            string seedValues = "";
            string applicationName = "Peja";
            string parentControlId = "";
            string propertyTypeName = "";
            string idType = "any";

            //check if the component id is valid.
            Moniker mon = null;
            // TryGetMoniker reports through both its return value and res, and both must signal
            // success. Otherwise a warning that names the entered component ID is shown.
            bool success = ServerApplication.TryGetMoniker(componentId, false, ref mon, ref res);
            if (res.IsSuccess && success)
            {
                // The editor is opened with no callback, the fixed seed arguments declared above,
                // the current instance ID and the applet's own moniker name.
                res += CallChildApplet("Welririx.Content.Editor.BindEditorApplet", null, LoadLocalString("SelectProperties"),
                componentId, attId, instanceId, monikerName, idType, seedValues, true, applicationName, parentControlId, propertyTypeName);
            }
            else
            {
                return OpenMessageBox(LoadLocalString("EMailComponentMoniker", componentId), Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.Warning);
            }
            return res;
        }
        /// <summary>
        /// Writes a chosen binding path into the control ctrlId, after checking that the selected
        /// property has a column type.
        /// </summary>
        public Result UpdateBindAndType(string ctrlId, string propId, string bind, string moniker, string type, string pkOfParent, string pkOfSelected, string columnType)
        {
            Result res = Result.Success;
            // A blank columnType returns an information result with code -1 and leaves the control
            // unchanged. A null columnType throws NullReferenceException at Trim.
            if (string.IsNullOrEmpty(columnType.Trim()))
            {
                res = new Result("Correspondence Setup",-1,ResultSeverity.Information,LoadLocalString("InValidPropertyForEmail"));
            }
            else
            {
                // Every ".SearchItem" in the path is removed. For example,
                // "Employee.Name.SearchItem" becomes "Employee.Name" before it is written.
                bind = bind.Replace(".SearchItem", "");
                res = SetControlValue(ctrlId, bind);
            }
            return res;
        }
        public Result OnSetupTypeChanged()
        {
            Result res = Result.Success;
            // The dropdown value is the ProcessId that FillProcessTypeDropDown stored for each
            // item, converted here to an int.
            int iSetupType = Converter.CastToInt(GetControlValueContaining(m_CORRSETUPTYPEDropdownBox));
            string strMoniker = NullDefault.StringDefault; 
            // res is replaced rather than added to. The moniker box is written even when the
            // lookup fails, and then it gets whatever strMoniker holds.
            res = CorrespondenceUtility.GetCorrespondenceProcessSetupTypeMoniker(iSetupType, ref strMoniker);
            res += SetControlValueContaining(m_MONIKEREditBox, strMoniker);
            return res;
        }
        /// <summary>
        /// Shows or hides the email-related controls according to the selected delivery method. It
        /// also clears the stored subject, attachment and body reports when those fields no longer
        /// apply.
        /// </summary>
        public Result OnDeliveryMethodChanged()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;            
            // The dropdown value is converted to a string and parsed with Enum.Parse, which
            // accepts either a member name or its number. An empty or unknown value throws
            // ArgumentException.
            CorrespondenceDelivery CorrespondenceDeliveryEnumType = (CorrespondenceDelivery)Enum.Parse(typeof(CorrespondenceDelivery), Converter.CastToString(GetControlValueContaining(m_CORRDELIVERYDropdownBox)));

            // Both save options hide the checkbox, the three report boxes and their remove labels.
            // Print and View are left untouched, and the other methods show everything again.
            if (CorrespondenceDeliveryEnumType == CorrespondenceDelivery.SaveToFileSystem || CorrespondenceDeliveryEnumType ==  CorrespondenceDelivery.SaveToAppSpace)
            {
                res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", false));
                res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", false);
                res += SetControlAttribute(m_SUBJECTEditBox, "Visible", false);
                res += SetControlAttribute(m_BODYEditBox, "Visible", false);
                res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", false);
                res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", false);
                res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", false);
                // Only the IDs on the record are cleared, not the text in the now-hidden boxes.
                // Choosing an email method again shows the boxes but does not restore the IDs.
                objCorrespondenceProcessSetup.AttachmentReport = NullDefault.IntDefault;
                objCorrespondenceProcessSetup.SubjectReport = NullDefault.IntDefault;
                objCorrespondenceProcessSetup.BodyReport = NullDefault.IntDefault;
                objCorrespondenceProcessSetup.ContentAsAttachment = false;
             
            }
            else
            {
                res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", true));
                res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", true);
                res += SetControlAttribute(m_SUBJECTEditBox, "Visible", true);
                res += SetControlAttribute(m_BODYEditBox, "Visible", true);
                res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", true);
                res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", true);
                res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", true);
                res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVESUBJECTLabel), "visible", true));
                res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVEATTACHMENTLabel), "visible", true));
                res +=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_REMOVEBODYLabel), "visible", true));
            }
            return res;
        }
        /// <summary>
        /// Opens the existing-catalogs popup, seeded with the attachments of a new Employee
        /// component, so the user can choose a catalog for attachments.
        /// </summary>
        public Result OnCatalogPopupRule()
        {
            Result res = Result.Success;
            string sourceId = "MyApplication";
            string appletMoniker = "Welririx.Core.Attachments.ExistingCatalogsPopupApplet";
            string catalogMoniker = "Welririx.Resources.Employee";
            // A direct cast, so a component of another type throws InvalidCastException. It is
            // added to CompList under "MyApplication" before the null check, because
            // OnCatalogPopupClosed finds it again by that ID.
            Welririx.Resources.IEmployee comp = (Welririx.Resources.IEmployee)NewComponent(catalogMoniker);
            CompList.Add(comp, sourceId);

            //Use same catalog which the emplooyee is using
            if (comp != null)
            {
                Welririx.Core.Attachments.IAttachmentLinkCollection attachments = comp.Attachments;
                Welririx.Core.Attachments.AttachmentInfo aInfo = new Welririx.Core.Attachments.AttachmentInfo();
                aInfo.Bind = sourceId;  //Binding in the Applet for the components data
                aInfo.Moniker = "Welririx.Resources.EmployeeAttachmentCollection";  //Moniker
                aInfo.MainKey = "";
                aInfo.KeyType = "System.String";
                // The seed holds the AttachmentInfo, bound to the same CompList ID, the employee's
                // attachment collection, then 0 and true. It is then wrapped in an outer array
                // when passed to the popup.
                object[] seedFields = new object[] { aInfo, attachments, 0, true };

                // res is replaced by the result of the child call. When the component is null, no
                // popup opens and success is returned.
                res = CallChildApplet(appletMoniker, OnCatalogPopupClosed, new object[] { seedFields });
            }

            return res;
        }
        /// <summary>
        /// The callback arguments are not read. The catalog is taken from the Employee component
        /// that OnCatalogPopupRule registered under "MyApplication".
        /// </summary>
        public Result OnCatalogPopupClosed(params object[] obj)
        {
            Result res = Result.Success;
            string sourceId = "MyApplication";
            Welririx.Resources.IEmployee comp = (Welririx.Resources.IEmployee)CompList.GetByID(sourceId);

            // Nothing is written unless the component exists and has at least one attachment. Only
            // the first attachment's catalog ID is used, whatever the count.
            if ((comp != null) && comp.Attachments.Count > 0)
            {
                Welririx.Resources.IEmployeeAttachment attachment = (Welririx.Resources.IEmployeeAttachment)comp.Attachments[0];
                string catalogId = attachment.Attachment.Catalog.CatalogID;
                res += SetControlValueContaining(m_ATTACHMENTCATALOGEditBox, catalogId);
            }
            return res;
        }
        //****Private Methods****
        private Result RenderCorrespondenceSetupPage()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            
            if (objCorrespondenceProcessSetup != null)
            {
                // Only keys greater than 1 are loaded, matching the Add/Update test in the save
                // handler. A new record keeps its defaults.
                if (objCorrespondenceProcessSetup.CorrespondenceProcessSetupKey > 1)
                    res += objCorrespondenceProcessSetup.LoadByKey();

                if (res.IsSuccess)
                {
                    // The three results are added together without checking between them, so a
                    // dropdown failure does not stop the report names or visibility from being
                    // set.
                    res += FillProcessTypeDropDown();
                    res += FillCorrespondenceReportNames();
                    res += SetPageControlsVisability();
                    if (res.IsSuccess)
                    {
                        // The state flag is used only when InitView stored it. Its value is given
                        // directly to the btnSave disable command, so "True" disables the button
                        // and "False" enables it.
                        if (GetStateValue(m_SVDISABLEDSAVEButton) != null)
                        {
                            bool bDisableSaveButton = Converter.StringToBoolean(GetStateValue(m_SVDISABLEDSAVEButton).ToString());
                            res = DisableNavigationButton("btnSave", bDisableSaveButton);
                        }
                    }
                }
            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object CorrespondenceProcessSetup in CompList in RenderCorrespondenceSetupPage().");
            }
            return res;
        }
        /// <summary>
        /// Sets control visibility from the loaded record. The file path box follows
        /// IsSavedInFileSystem, and the delivery and email controls follow UseContactPreference and
        /// CorrespondenceDelivery.
        /// </summary>
        private Result SetPageControlsVisability()
        {
            Result res = Result.Success;
            // The component is not checked for null here; RenderCorrespondenceSetupPage only calls
            // this method after its own null check.
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
            //FilePath Visibility
            if (!objCorrespondenceProcessSetup.IsSavedInFileSystem)
            {
              
                // When the record is not saved to the file system, the box is emptied and only
                // then hidden and made optional, the same sequence as OnDeSelectSavedInFileSystem.
                res += SetControlValueContaining(m_FILEPATHEditBox,NullDefault.StringDefault);
                if (res.IsSuccess)
                {
                    res += SetControlAttribute(m_FILEPATHEditBox, "Visible", false);
                    res += SetControlAttribute(m_FILEPATHEditBox, "Required", false);

                }
            
            }
            else
            {
                res += SetControlValueContaining(m_FILEPATHEditBox, objCorrespondenceProcessSetup.CorrespondenceFilePath);
                if (res.IsSuccess)
                {
                    res += SetControlAttribute(m_FILEPATHEditBox, "Visible", true);
                    res += SetControlAttribute(m_FILEPATHEditBox, "Required", true);

                }
             
            }

            //CorrespondenceDelivery Visibility
            if (!objCorrespondenceProcessSetup.UseContactPreference)
            {
                // The delivery-related controls are set only if the file path step succeeded.
                if (res.IsSuccess)
                {

                    res += SetControlAttribute(m_CORRDELIVERYDropdownBox, "Visible", true);
                    // The stored delivery value goes through its string form before Enum.Parse, so
                    // either a number or a name is accepted. A value that matches no member throws
                    // ArgumentException.
                    CorrespondenceDelivery CorrespondenceDeliveryEnumType = (CorrespondenceDelivery)Enum.Parse(typeof(CorrespondenceDelivery), Converter.CastToString(objCorrespondenceProcessSetup.CorrespondenceDelivery));

                    // Mirrors OnDeliveryMethodChanged but only changes visibility. It leaves the
                    // stored report IDs alone, so a loaded record is shown without being changed.
                    if (CorrespondenceDeliveryEnumType == CorrespondenceDelivery.SaveToFileSystem || CorrespondenceDeliveryEnumType == CorrespondenceDelivery.SaveToAppSpace)
                    {
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", false));
                        res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", false);
                        res += SetControlAttribute(m_SUBJECTEditBox, "Visible", false);
                        res += SetControlAttribute(m_BODYEditBox, "Visible", false);
                        res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", false);
                        res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", false);
                        res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", false);
                    }
                    else
                    {
                        res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", true));
                        res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", true);
                        res += SetControlAttribute(m_SUBJECTEditBox, "Visible", true);
                        res += SetControlAttribute(m_BODYEditBox, "Visible", true);
                        res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", true);
                        res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", true);
                        res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", true);
                    }
                }


            }
            else
            {
                // With contact preference on, the page looks the same as after
                // OnSelectUseContactPreference, but the stored delivery and attachment flag are
                // not reset here.
                if (res.IsSuccess)
                {
                    res += SetControlAttribute(m_CORRDELIVERYDropdownBox, "Visible", false);
                    res+=Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute(GetDecoratedName(m_CONTENTASATTACHMENTCheckBox), "visible", false));
                  
                    res += SetControlAttribute(m_ATTACHMENTEditBox, "Visible", true);
                    res += SetControlAttribute(m_SUBJECTEditBox, "Visible", true);
                    res += SetControlAttribute(m_BODYEditBox, "Visible", true);
                    res += SetControlAttribute(m_REMOVESUBJECTLabel, "Visible", true);
                    res += SetControlAttribute(m_REMOVEATTACHMENTLabel, "Visible", true);
                    res += SetControlAttribute(m_REMOVEBODYLabel, "Visible", true);
                }
            }
            return res;
        }
        /// <summary>
        /// Shows the five report names. For each slot it prefers the loaded report info, falls back
        /// to a marker when an ID exists without info, and otherwise leaves the box as it is.
        /// </summary>
        private Result FillCorrespondenceReportNames()
        {
            Result res = Result.Success;
            ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;

            if (objCorrespondenceProcessSetup != null)
            {
                // For example, SubjectReport 15 with SubjectReportInfo present shows that report's
                // name, while 15 with no info shows "! Invalid Report !". This test uses greater
                // than 0, whereas the lookup preselection uses greater than 1.
                if (objCorrespondenceProcessSetup.SubjectReportInfo != null)
                    res += SetControlValueContaining(m_SUBJECTEditBox, objCorrespondenceProcessSetup.SubjectReportInfo.ReportName);
                else  if ((objCorrespondenceProcessSetup.SubjectReport > 0))
                    res += SetControlValueContaining(m_SUBJECTEditBox, "! Invalid Report !");

                if (objCorrespondenceProcessSetup.AttachmentReportInfo != null)
                    res += SetControlValueContaining(m_ATTACHMENTEditBox, objCorrespondenceProcessSetup.AttachmentReportInfo.ReportName);
                else if((objCorrespondenceProcessSetup.AttachmentReport > 0))
                    res += SetControlValueContaining(m_ATTACHMENTEditBox, "! Invalid Report !");

                if (objCorrespondenceProcessSetup.BodyReportInfo != null)
                    res += SetControlValueContaining(m_BODYEditBox, objCorrespondenceProcessSetup.BodyReportInfo.ReportName);
                else if ((objCorrespondenceProcessSetup.BodyReport > 0))
                    res += SetControlValueContaining(m_BODYEditBox, "! Invalid Report !");

                if (objCorrespondenceProcessSetup.PrintReportInfo != null)
                    res += SetControlValueContaining(m_PRINTEditBox, objCorrespondenceProcessSetup.PrintReportInfo.ReportName);
                else if ((objCorrespondenceProcessSetup.PrintReport > 0))
                    res += SetControlValueContaining(m_PRINTEditBox, "! Invalid Report !");

            
                if (objCorrespondenceProcessSetup.ViewReportInfo != null)
                    res += SetControlValueContaining(m_VIEWEditBox, objCorrespondenceProcessSetup.ViewReportInfo.ReportName);
                else if ((objCorrespondenceProcessSetup.ViewReport > 0))
                    res += SetControlValueContaining(m_VIEWEditBox, "! Invalid Report !");

            }
            else
            {
                res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object objCorrespondenceProcessSetup in Complist in FillCorrespondenceReportNames().");
            }
            return res;
        }
        /// <summary>
        /// Shows a local string either as a message box or as an inline validation message. An
        /// empty control ID picks the message box; a null one throws NullReferenceException at
        /// Equals.
        /// </summary>
        private Result DisplayMessage(string p_sMsgID, string p_sControlID)
        {
            Result res = Result.Success;
            string sMsg = NullDefault.StringDefault;
            res += ServerApplication.Strings.LoadLocalString(ref sMsg, this, p_sMsgID);
           
            if (res.IsSuccess)
            {
                // The control ID is decorated before the command is queued, so callers pass the
                // plain key, for example "ebFilePath".
                if (p_sControlID.Equals(NullDefault.StringDefault))
                {
                    res += OpenMessageBox(sMsg, Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.Information);
                }
                else
                {
                    res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetValidationMsg(GetDecoratedName(p_sControlID), sMsg));
                }
                if (!res.IsSuccess)
                    res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Display Message failed in DisplayMessage().");
            }
            else
                res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            return res;
        }
        private Result DisableNavigationButton(string p_BtnName, bool p_Disable)
        {
            Result res = Result.Success;
            // The button name is passed without GetDecoratedName, unlike the control keys.
            // RenderCorrespondenceSetupPage passes "btnSave" as it is.
            res += Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetInternalButtonDisabled(p_BtnName, p_Disable));
           
            return res;
        }
        /// <summary>
        /// Fills the process type dropdown from the setup component's process configuration and
        /// keeps the table in state. It then shows the current type's moniker.
        /// </summary>
        private Result FillProcessTypeDropDown()
        {
            Result res = Result.Success;
            DataTable ServiceDataTable = null;

            object objControl = FindControl(m_CORRSETUPTYPEDropdownBox);
            if (objControl != null)
            {
                // A direct cast, so if the control found under "ddbType" is not a DropDownBox,
                // InvalidCastException is thrown.
                Welririx.UI.Web.Controls.DropDownBox ddbType = (Welririx.UI.Web.Controls.DropDownBox)objControl;
                ICorrespondenceProcessSetup objCorrespondenceProcessSetup = CompList.GetByID(m_CORRESPONDENCEPROCESSSETUP) as ICorrespondenceProcessSetup;
                if (objCorrespondenceProcessSetup != null)
                {
                    // The table comes back through the ref argument. It is saved to state only
                    // when the call succeeded and actually returned a table.
                    res += objCorrespondenceProcessSetup.GetCorrespondenceProcessFromConfig(ref ServiceDataTable);
                    if (res.IsSuccess)
                    {
                        if (ServiceDataTable != null)
                        {
                            SaveStateValue(m_SVCORRESPONDENCEPROCESSTable, ServiceDataTable);
                        }
                    }
                    else
                        res += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to load CorrespondenceProcess.Config file in FillProcessTypeDropDown().");
                }
                else
                    res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object objCorrespondenceProcessSetup in Complist in FillProcessTypeDropDown().");

                // A null component leaves an error in res, so this block is skipped. That is why
                // the component can be used below without another null check.
                if (res.IsSuccess)
                {
                    if (ServiceDataTable != null)
                    {
                        // A row becomes an item only if none of its five trimmed values equals
                        // NullDefault.StringDefault. Its ProcessName is the visible text and its
                        // ProcessId is the value that OnSetupTypeChanged reads. A DBNull cell
                        // becomes an empty string through ToString.
                        foreach (DataRow row in ServiceDataTable.Rows)
                        {
                            string strModuleForDropDown = row[CorrespondenceDataSetup.ModuleForDropDown].ToString();
                            string strProcessName = row[CorrespondenceDataSetup.ProcessName].ToString();
                            string strProcessId = row[CorrespondenceDataSetup.ProcessId].ToString();
                            string strProductFamily = row[CorrespondenceDataSetup.ProductFamily].ToString();
                            string strProcessMoniker = row[CorrespondenceDataSetup.ProcessMoniker].ToString();
                            //*** Make sure none of values in the row is null or empty in the service
                            if (!strModuleForDropDown.Trim().Equals(NullDefault.StringDefault) && !strProcessName.Trim().Equals(NullDefault.StringDefault)
                                && !strProcessId.Trim().Equals(NullDefault.StringDefault) && !strProductFamily.Trim().Equals(NullDefault.StringDefault) && !strProcessMoniker.Trim().Equals(NullDefault.StringDefault))
                            {
                                //*** Adding row to the DropDown
                                ddbType.AddItem(new Welririx.UI.Web.Controls.DropDownItem(strProcessName, strProcessId, NullDefault.StringDefault));
                            }
                        }
                    }
                    // The moniker box is filled only when the record has a setup type; otherwise
                    // it keeps its current text.
                    if (objCorrespondenceProcessSetup.CorrespondenceProcessSetupType != null)
                    {
                        res += SetControlValueContaining(m_MONIKEREditBox, objCorrespondenceProcessSetup.CorrespondenceProcessSetupType.Moniker);
                    }
                }
            }
            else
                res += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Not found controlddbType in FillProcessTypeDropDown().");
            return res;
        }

        /// <summary>
        /// Numeric codes for the results this applet creates.
        /// </summary>
        public struct AppletResultCodes
        {
            public const long NULLComponent = 0;
            public const long FAILEDOperation = 1;
            public const long NULLControl = 2;
            /// <summary>
            /// Returned when FindControl cannot locate the type dropdown in
            /// FillProcessTypeDropDown.
            /// </summary>
            public const long NOTFOUNDControl = 3;
        }
    }
}
