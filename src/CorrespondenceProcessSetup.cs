/*
 * Reads and writes correspondence process setups in the CorrProcessSetup table, and lists setups
 * for lookups. The m_Columns array fixes the column order both for the SQL that Add, Update and
 * Load build and for Values(), so parameters @p0, @p1 and onward line up by index. The report
 * getters resolve report keys lazily, creating and loading a new report component on every access.
 * The collection class loads a schema by product family and common id, selects from it with the
 * caller's conditions, and returns the first table as a pager.
 */
using System.Data;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Server = Welririx.Core.ServerApplication.ServerApplication;

namespace Welririx.Core.Correspondence
{
    public interface ICorrespondenceProcessSetup
    {
        int CorrespondenceProcessSetupKey { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>The setup type id: a ProcessId of CorrespondenceProcess.Config.</summary>
        int CorrespondenceSetupType { get; set; }
        /// <summary>The setup type of CorrespondenceSetupType; null when there is none.</summary>
        CorrespondenceProcessSetupType CorrespondenceProcessSetupType { get; }
        /// <summary>A CorrespondenceDelivery value; 0 when the contact's preference decides.</summary>
        int CorrespondenceDelivery { get; set; }
        bool UseContactPreference { get; set; }
        bool ContentAsAttachment { get; set; }
        bool IsSavedInFileSystem { get; set; }
        string CorrespondenceFilePath { get; set; }
        int SubjectReport { get; set; }
        int AttachmentReport { get; set; }
        int BodyReport { get; set; }
        int PrintReport { get; set; }
        int ViewReport { get; set; }
        /// <summary>The loaded report of SubjectReport; null when the key resolves to no report.</summary>
        ICorrespondenceReport SubjectReportInfo { get; }
        ICorrespondenceReport AttachmentReportInfo { get; }
        ICorrespondenceReport BodyReportInfo { get; }
        ICorrespondenceReport PrintReportInfo { get; }
        ICorrespondenceReport ViewReportInfo { get; }
        /// <summary>Moniker of the business object the correspondence is about.</summary>
        string ObjectComponent { get; set; }
        /// <summary>The business object's property that holds the e-mail address.</summary>
        string EmailComponent { get; set; }
        string AttachmentCatalog { get; set; }
        bool IsLoaded { get; }
        /// <summary>Loads by key; a key with no setup succeeds with NoDataFound.</summary>
        Result LoadByKey();
        /// <summary>Loads the setup with this Name; none succeeds with NoDataFound.</summary>
        Result LoadByID();
        Result Add();
        Result Update();
        /// <summary>Fails with code 6012, deleting nothing, while a schedule uses the setup.</summary>
        Result Delete();
        Result GetCorrespondenceProcessFromConfig(ref DataTable p_dtProcesses);
    }

    public class CorrespondenceProcessSetup : BusinessComponent, ICorrespondenceProcessSetup
    {
        private const string m_CORRESPONDENCEREPORTMONIKER = "Welririx.Core.Report.CorrespondenceReport";
        /// <summary>
        /// The code Delete returns while schedules still refer to the setup.
        /// </summary>
        private const long m_ASSOCIATEDRECORDEXISTSCode = 6012L;
        /// <summary>
        /// Values() must list the properties in this same order, so a new column needs its value at
        /// the same index there.
        /// </summary>
        private static readonly string[] m_Columns = { "Name", "Descript", "SetupType", "Delivery", "UseContactPreference",
            "ContentAsAttachment", "SavedInFileSystem", "FilePath", "SubjectReport", "AttachmentReport", "BodyReport", "PrintReport",
            "ViewReport", "ObjectComponent", "EmailComponent", "AttachmentCatalog" };

        public int CorrespondenceProcessSetupKey { get; set; }
        public string Name { get; set; } = NullDefault.StringDefault;
        public string Description { get; set; } = NullDefault.StringDefault;
        public int CorrespondenceSetupType { get; set; }
        public int CorrespondenceDelivery { get; set; }
        public bool UseContactPreference { get; set; }
        public bool ContentAsAttachment { get; set; }
        public bool IsSavedInFileSystem { get; set; }
        public string CorrespondenceFilePath { get; set; } = NullDefault.StringDefault;
        public int SubjectReport { get; set; }
        public int AttachmentReport { get; set; }
        public int BodyReport { get; set; }
        public int PrintReport { get; set; }
        public int ViewReport { get; set; }
        public string ObjectComponent { get; set; } = NullDefault.StringDefault;
        public string EmailComponent { get; set; } = NullDefault.StringDefault;
        public string AttachmentCatalog { get; set; } = NullDefault.StringDefault;
        public bool IsLoaded { get; private set; }

        /// <summary>
        /// The setup type is looked up again on every read.
        /// </summary>
        public CorrespondenceProcessSetupType CorrespondenceProcessSetupType
        {
            get
            {
                CorrespondenceProcessSetupType objType;
                CorrespondenceUtility.GetCorrespondenceProcessSetupType(CorrespondenceSetupType, out objType);
                return objType;
            }
        }

        /// <summary>
        /// Each read creates and loads a fresh report component, so reading a report twice loads it
        /// twice.
        /// </summary>
        public ICorrespondenceReport SubjectReportInfo { get { return ReportInfo(SubjectReport); } }
        public ICorrespondenceReport AttachmentReportInfo { get { return ReportInfo(AttachmentReport); } }
        public ICorrespondenceReport BodyReportInfo { get { return ReportInfo(BodyReport); } }
        public ICorrespondenceReport PrintReportInfo { get { return ReportInfo(PrintReport); } }
        public ICorrespondenceReport ViewReportInfo { get { return ReportInfo(ViewReport); } }

        public Result LoadByKey()
        {
            return Load("CorrProcessSetupKey = @p0", CorrespondenceProcessSetupKey);
        }

        public Result LoadByID()
        {
            return Load("Name = @p0", Name);
        }

        public Result Add()
        {
            int iKey;
            // With 16 columns this builds VALUES (@p0, ..., @p15). On success the new key is
            // stored and the object counts as loaded.
            Result res = Provider.Insert("INSERT INTO CorrProcessSetup (" + string.Join(", ", m_Columns) + ") VALUES ("
                + string.Join(", ", m_Columns.Select((c, i) => "@p" + i)) + ")", out iKey, Values());
            if (res.IsSuccess)
            {
                CorrespondenceProcessSetupKey = iKey;
                IsLoaded = true;
            }
            return res;
        }

        public Result Update()
        {
            // This builds SET Name = @p0, ..., AttachmentCatalog = @p15 WHERE CorrProcessSetupKey
            // = @p16, so the key is appended as the 17th value. A NoDataFound result from Execute
            // becomes a FAILEDOperation error.
            Result res = Provider.Execute("UPDATE CorrProcessSetup SET " + string.Join(", ", m_Columns.Select((c, i) => c + " = @p" + i))
                + " WHERE CorrProcessSetupKey = @p" + m_Columns.Length, Values().Concat(new object[] { CorrespondenceProcessSetupKey }).ToArray());
            return res.IsNoDataFound ? new Result(this, CorrespondenceUtility.ResultCodes.FAILEDOperation, ResultSeverity.Error,
                "No correspondence setup " + CorrespondenceProcessSetupKey + " to update.") : res;
        }

        public Result Delete()
        {
            DataTable dtUse;
            // COUNT(*) always returns one row, which is why Rows[0] is read without a row check.
            Result res = Provider.Select("SELECT COUNT(*) AS Schedules FROM CorrSchedule WHERE CorrProcessSetupKey = @p0", out dtUse,
                CorrespondenceProcessSetupKey);
            // Any schedule that uses the setup stops the delete before anything is removed.
            if (res.IsSuccess && Converter.CastToInt(dtUse.Rows[0]["Schedules"]) > 0)
            {
                return new Result(this, m_ASSOCIATEDRECORDEXISTSCode, ResultSeverity.Error,
                    "Correspondence schedules use the correspondence setup " + CorrespondenceProcessSetupKey + ".");
            }
            if (res.IsSuccess)
            {
                res += Provider.Execute("DELETE FROM CorrProcessSetup WHERE CorrProcessSetupKey = @p0", CorrespondenceProcessSetupKey);
                IsLoaded = false;
            }
            return res;
        }

        public Result GetCorrespondenceProcessFromConfig(ref DataTable p_dtProcesses)
        {
            return CorrespondenceUtility.GetCorrespondenceProcessFromConfig(ref p_dtProcesses);
        }

        /// <summary>
        /// LoadByKey and LoadByID share this load. When several rows match, as setups sharing one
        /// Name can, the first row returned is taken.
        /// </summary>
        private Result Load(string p_sCondition, object p_Value)
        {
            DataTable dtSetup;
            Result res = Provider.Select("SELECT CorrProcessSetupKey, " + string.Join(", ", m_Columns) + " FROM CorrProcessSetup WHERE "
                + p_sCondition, out dtSetup, p_Value);
            // IsLoaded is false both on a failed select and when no row matches. A failure is
            // returned unchanged, while an empty match becomes NoDataFound.
            IsLoaded = res.IsSuccess && dtSetup.Rows.Count > 0;
            if (res.IsSuccess && !IsLoaded)
                return new Result(this, 0, ResultSeverity.NoDataFound, "No correspondence setup " + p_Value + ".");
            if (IsLoaded)
            {
                DataRow row = dtSetup.Rows[0];
                CorrespondenceProcessSetupKey = Converter.CastToInt(row["CorrProcessSetupKey"]);
                Name = Converter.CastToString(row["Name"]);
                Description = Converter.CastToString(row["Descript"]);
                CorrespondenceSetupType = Converter.CastToInt(row["SetupType"]);
                CorrespondenceDelivery = Converter.CastToInt(row["Delivery"]);
                // The flags are stored as integers, and any nonzero value reads as true.
                UseContactPreference = Converter.CastToInt(row["UseContactPreference"]) != 0;
                ContentAsAttachment = Converter.CastToInt(row["ContentAsAttachment"]) != 0;
                IsSavedInFileSystem = Converter.CastToInt(row["SavedInFileSystem"]) != 0;
                CorrespondenceFilePath = Converter.CastToString(row["FilePath"]);
                SubjectReport = Converter.CastToInt(row["SubjectReport"]);
                AttachmentReport = Converter.CastToInt(row["AttachmentReport"]);
                BodyReport = Converter.CastToInt(row["BodyReport"]);
                PrintReport = Converter.CastToInt(row["PrintReport"]);
                ViewReport = Converter.CastToInt(row["ViewReport"]);
                ObjectComponent = Converter.CastToString(row["ObjectComponent"]);
                EmailComponent = Converter.CastToString(row["EmailComponent"]);
                AttachmentCatalog = Converter.CastToString(row["AttachmentCatalog"]);
            }
            return res;
        }

        /// <summary>
        /// The values of m_Columns, in their order.
        /// </summary>
        private object[] Values()
        {
            return new object[] { Name, Description, CorrespondenceSetupType, CorrespondenceDelivery, UseContactPreference,
                ContentAsAttachment, IsSavedInFileSystem, CorrespondenceFilePath, SubjectReport, AttachmentReport, BodyReport,
                PrintReport, ViewReport, ObjectComponent, EmailComponent, AttachmentCatalog };
        }

        private ICorrespondenceReport ReportInfo(int p_iReportId)
        {
            // A key of zero or less means no report, and in that case no component is created.
            if (p_iReportId <= 0)
                return null;
            ICorrespondenceReport objReport = Server.NewComponent(m_CORRESPONDENCEREPORTMONIKER, User) as ICorrespondenceReport;
            if (objReport == null)
                return null;
            objReport.ReportId = p_iReportId;
            Result res = objReport.Load();
            // Both a failed load and NoDataFound give null, so callers see a missing report the
            // same way in either case.
            return res.IsSuccess && !res.IsNoDataFound ? objReport : null;
        }
    }

    public interface ICorrespondenceProcessSetupCollection
    {
        /// <summary>The setups that meet the conditions, with the columns of CorrProcessSetup.</summary>
        Result GetCorrespondenceSetups(DBOperativeCollection p_Conditions, ref DataTablePager p_Pager);
    }

    public class CorrespondenceProcessSetupCollection : BusinessComponent, ICorrespondenceProcessSetupCollection
    {
        private const string m_sProductFamily = "Core.Correspondence";
        private const string m_sCommonId = "CorrespondenceProcessSetup";

        public Result GetCorrespondenceSetups(DBOperativeCollection p_Conditions, ref DataTablePager p_Pager)
        {
            CDBSchema objSchema = null;
            DataSource dsSetups = new DataSource();
            DataSetPager dsPager = null;
            // This caps the records of an unpaged lookup at the system-configured maximum.
            dsSetups.MaxRecords = Server.SysConfig.MaximumUnPagedLookups;
            // Each step runs only after the previous one succeeded. p_Pager is replaced only when
            // all steps succeed, and otherwise it is left as passed.
            Result res = new SchemaLoader(Provider).AddToSchemaByCommonID(m_sProductFamily, m_sCommonId, ref objSchema);
            if (res.IsSuccess)
                res += dsSetups.Init(objSchema, Provider);
            if (res.IsSuccess)
            {
                res += dsSetups.Select_AsSingleTable(new DBOperativeCollection { new IDOperativeByCommonID(m_sProductFamily, m_sCommonId) },
                    p_Conditions, ref dsPager);
            }
            if (res.IsSuccess)
                p_Pager = dsPager.Tables[0];
            return res;
        }
    }
}
