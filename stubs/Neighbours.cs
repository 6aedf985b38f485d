// Stand-ins for the neighbouring modules the correspondence module calls: accounts
// (Welririx.Billing), employees' attachment links in catalogs (Welririx.Resources and
// Welririx.Core.Attachments) and reports (Welririx.Core.ICorrespondenceReport and the report
// module). They work on their own tables, created by StandInSchema.sql; the report renderer is a
// plain one that writes the report's name and data as text lines.
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Attachments;
using Welririx.Core.Business;

namespace Welririx.Billing
{
    public interface IAccount
    {
        int AccountKey { get; set; }
        string Number { get; set; }
        Result LoadByID();
        Result LoadByKey();
    }

    public class Account : BusinessComponent, IAccount
    {
        public int AccountKey { get; set; }
        public string Number { get; set; } = "";

        /// <summary>Loads by number; an unknown number leaves the key 0, with NoDataFound.</summary>
        public Result LoadByID()
        {
            return Load("Number = @p0", Number);
        }

        public Result LoadByKey()
        {
            return Load("AccountKey = @p0", AccountKey);
        }

        private Result Load(string p_sWhere, object p_Value)
        {
            DataTable dtAccount;
            Result res = Provider.Select("SELECT AccountKey, Number FROM Account WHERE " + p_sWhere, out dtAccount, p_Value);
            if (!res.IsSuccess)
                return res;
            if (dtAccount.Rows.Count == 0)
            {
                AccountKey = NullDefault.IntDefault;
                Number = NullDefault.StringDefault;
                return new Result(this, 0, ResultSeverity.NoDataFound, "No account with " + p_Value + ".");
            }
            AccountKey = Converter.CastToInt(dtAccount.Rows[0]["AccountKey"]);
            Number = Converter.CastToString(dtAccount.Rows[0]["Number"]);
            return res;
        }
    }
}

namespace Welririx.Core.Attachments
{
    /// <summary>How an attachment popup finds the component's links.</summary>
    public class AttachmentInfo
    {
        public string Bind { get; set; }
        public string Moniker { get; set; }
        public string MainKey { get; set; }
        public string KeyType { get; set; }
    }

    public class Catalog
    {
        public string CatalogID { get; set; }
    }

    public class Attachment
    {
        public int AttachmentKey { get; set; }
        public int AttachmentID { get; set; }
        public Catalog Catalog { get; set; }
    }

    public interface IAttachmentLinkCollection
    {
        int Count { get; }
        object this[int p_iIndex] { get; }
        /// <summary>Links the first attachment of the catalog, as the catalog popup does when the
        /// user picks that catalog.</summary>
        Result LinkAttachmentFromCatalog(string p_sCatalogId);
    }
}

namespace Welririx.Resources
{
    public interface IEmployee
    {
        IAttachmentLinkCollection Attachments { get; }
    }

    public interface IEmployeeAttachment
    {
        Attachment Attachment { get; }
    }

    public class Employee : BusinessComponent, IEmployee
    {
        private EmployeeAttachmentCollection m_Attachments;

        public IAttachmentLinkCollection Attachments
        {
            get { return m_Attachments ?? (m_Attachments = new EmployeeAttachmentCollection { User = User }); }
        }
    }

    public class EmployeeAttachment : IEmployeeAttachment
    {
        public Attachment Attachment { get; set; }
    }

    public class EmployeeAttachmentCollection : BusinessComponent, IAttachmentLinkCollection
    {
        private readonly List<EmployeeAttachment> m_Links = new List<EmployeeAttachment>();

        public int Count
        {
            get { return m_Links.Count; }
        }

        public object this[int p_iIndex]
        {
            get { return m_Links[p_iIndex]; }
        }

        public Result LinkAttachmentFromCatalog(string p_sCatalogId)
        {
            DataTable dtAttachment;
            Result res = Provider.Select("SELECT AttachmentKey, AttachmentID FROM Attachment WHERE CatalogID = @p0 ORDER BY AttachmentKey LIMIT 1",
                out dtAttachment, p_sCatalogId);
            if (res.IsSuccess && dtAttachment.Rows.Count == 0)
                return new Result(this, 0, ResultSeverity.Error, "The catalog " + p_sCatalogId + " holds no attachment.");
            if (res.IsSuccess)
                m_Links.Add(new EmployeeAttachment
                {
                    Attachment = new Attachment
                    {
                        AttachmentKey = Converter.CastToInt(dtAttachment.Rows[0]["AttachmentKey"]),
                        AttachmentID = Converter.CastToInt(dtAttachment.Rows[0]["AttachmentID"]),
                        Catalog = new Catalog { CatalogID = p_sCatalogId }
                    }
                });
            return res;
        }
    }
}

namespace Welririx.Core
{
    public interface ICorrespondenceReport
    {
        int ReportId { get; set; }
        string ReportName { get; }
        string ReportType { get; }
        string ReportOutputType { get; }
        /// <summary>Loads the report of ReportId; an unknown id gives NoDataFound.</summary>
        Result Load();
        /// <summary>Writes the report over the data into the file.</summary>
        Result Render(DataTable p_Data, string p_sFile);
    }
}

namespace Welririx.Core.Report
{
    public class CorrespondenceReport : BusinessComponent, ICorrespondenceReport
    {
        public int ReportId { get; set; }
        public string ReportName { get; private set; } = "";
        public string ReportType { get; private set; } = "";
        public string ReportOutputType { get; private set; } = "";

        public Result Load()
        {
            DataTable dtReport;
            Result res = Provider.Select("SELECT ReportName, ReportType, OutputType FROM Report WHERE ReportId = @p0", out dtReport, ReportId);
            DataRow row = res.IsSuccess ? dtReport.Rows.Cast<DataRow>().FirstOrDefault() : null;
            ReportName = row == null ? "" : Converter.CastToString(row["ReportName"]);
            ReportType = row == null ? "" : Converter.CastToString(row["ReportType"]);
            ReportOutputType = row == null ? "" : Converter.CastToString(row["OutputType"]);
            return res.IsSuccess && row == null ? new Result(this, 0, ResultSeverity.NoDataFound, "No report " + ReportId + ".") : res;
        }

        /// <summary>The plain renderer: the report's name, then each data row as "column: value" lines.</summary>
        public Result Render(DataTable p_Data, string p_sFile)
        {
            List<string> lines = new List<string> { ReportName };
            foreach (DataRow row in p_Data.Rows)
                lines.AddRange(p_Data.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ": " + Converter.CastToString(row[c])));
            try
            {
                File.WriteAllLines(p_sFile, lines);
                return Result.Success;
            }
            catch (IOException e)
            {
                return new Result(this, 0, ResultSeverity.Error, "The report " + ReportName + " could not be written to " + p_sFile + ": " + e.Message, e);
            }
        }
    }
}
