/*
 * Reads the list of correspondence processes from an XML configuration file and turns it into
 * setup types that can be looked up by id. It also renders a correspondence report for a schedule
 * into a file and records that file in the Correspondence table. The lookups form a chain: the raw
 * config table is reshaped into a typed table, searched by id, and then narrowed to a moniker or a
 * name. The file is read again on every call. TransformCorrespondenceReport creates and loads the
 * report, chooses a folder and file name, selects the schedule row, renders the file, and then
 * updates or inserts the Correspondence row. ResendCorrespondence and DeleteRecreateCorrespondence
 * both load the schedule through LoadSchedule first, and the second deletes the old files and rows
 * before running the transform again.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Welririx.Core.Data;
using Server = Welririx.Core.ServerApplication.ServerApplication;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Column names of the process list in CorrespondenceProcess.Config.
    /// </summary>
    public static class CorrespondenceDataSetup
    {
        public const string ModuleForDropDown = "ModuleForDropDown";
        public const string ProcessName = "ProcessName";
        /// <summary>
        /// Read as text from the XML and converted with Converter.CastToInt into the int TypeId
        /// column, which the lookup by id casts back with (int).
        /// </summary>
        public const string ProcessId = "ProcessId";
        public const string ProductFamily = "ProductFamily";
        public const string ProcessMoniker = "ProcessMoniker";
    }

    /// <summary>
    /// A setup type: one process of CorrespondenceProcess.Config.
    /// </summary>
    public class CorrespondenceProcessSetupType
    {
        /// <summary>
        /// Both values are set only here, because the setters are private, so a setup type is not
        /// changed after it is built from a row of the types table.
        /// </summary>
        public CorrespondenceProcessSetupType(string p_sTypeName, string p_sMoniker)
        {
            TypeName = p_sTypeName;
            Moniker = p_sMoniker;
        }

        public string TypeName { get; private set; }
        public string Moniker { get; private set; }
    }

    public static class CorrespondenceUtility
    {
        /// <summary>
        /// Resolved against the application's base directory on every read, so a change to the file
        /// shows in the next lookup.
        /// </summary>
        private const string m_PROCESSCONFIGFile = "CorrespondenceProcess.Config";
        private const string m_CORRESPONDENCEREPORTMONIKER = "Welririx.Core.Report.CorrespondenceReport";

        /// <summary>
        /// Local result codes.
        /// </summary>
        public struct ResultCodes
        {
            /// <summary>
            /// NULLComponent is used only when the report component cannot be created as an
            /// ICorrespondenceReport; every other failure in this class uses FAILEDOperation and is
            /// told apart by its severity.
            /// </summary>
            public const long NULLComponent = 0L;
            public const long FAILEDOperation = 1L;
        }

        /// <summary>
        /// The process list of CorrespondenceProcess.Config, which lies beside the program.
        /// </summary>
        internal static Result GetCorrespondenceProcessFromConfig(ref DataTable p_dtProcesses)
        {
            try
            {
                // A missing file, malformed XML or a file with no table (Tables[0] then throws)
                // all land in the catch, and p_dtProcesses keeps whatever the caller passed in.
                DataSet dsConfig = new DataSet();
                dsConfig.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, m_PROCESSCONFIGFile));
                p_dtProcesses = dsConfig.Tables[0];
                return Result.Success;
            }
            catch (Exception e)
            {
                return new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.Error,
                    "Unable to read " + m_PROCESSCONFIGFile + ": " + e.Message, e);
            }
        }

        /// <summary>
        /// The setup types, with the columns TypeName, TypeId, ProductFamily and Moniker, one for
        /// each process of the configuration; a type's id is its ProcessId.
        /// </summary>
        public static Result GetCorrespondenceProcessSetupTypes(ref DataTable p_dtTypes)
        {
            DataTable dtProcesses = null;
            Result res = GetCorrespondenceProcessFromConfig(ref dtProcesses);
            if (res.IsSuccess)
            {
                DataTable dtTypes = new DataTable("CorrespondenceProcessSetupType");
                dtTypes.Columns.Add("TypeName", typeof(string));
                dtTypes.Columns.Add("TypeId", typeof(int));
                dtTypes.Columns.Add("ProductFamily", typeof(string));
                dtTypes.Columns.Add("Moniker", typeof(string));
                // Indexing a row by a column name that the file does not contain throws, and this
                // happens outside any try, so such a file surfaces as an exception rather than as
                // a failed Result.
                foreach (DataRow row in dtProcesses.Rows)
                {
                    dtTypes.Rows.Add(row[CorrespondenceDataSetup.ProcessName], Converter.CastToInt(row[CorrespondenceDataSetup.ProcessId]),
                        row[CorrespondenceDataSetup.ProductFamily], row[CorrespondenceDataSetup.ProcessMoniker]);
                }
                // Assigned only on success; when the config cannot be read, the caller's table is
                // left as it was and the read's failure is returned.
                p_dtTypes = dtTypes;
            }
            return res;
        }

        /// <summary>
        /// The setup type of this id; null, with NoDataFound, when no process has it.
        /// </summary>
        internal static Result GetCorrespondenceProcessSetupType(int p_iTypeId, out CorrespondenceProcessSetupType p_Type)
        {
            DataTable dtTypes = null;
            // Set to null first so that every path except a match leaves the out value null, which
            // the moniker and name wrappers test.
            p_Type = null;
            Result res = GetCorrespondenceProcessSetupTypes(ref dtTypes);
            if (res.IsSuccess)
            {
                // When several processes share a ProcessId, the first row in file order wins.
                DataRow row = dtTypes.Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["TypeId"] == p_iTypeId);
                if (row == null)
                {
                    // Uses the NoDataFound severity so that callers can tell a missing id from a
                    // config that cannot be read; the out value stays null.
                    return new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.NoDataFound,
                        "No correspondence process has the id " + p_iTypeId + ".");
                }
                p_Type = new CorrespondenceProcessSetupType(Converter.CastToString(row["TypeName"]), Converter.CastToString(row["Moniker"]));
            }
            return res;
        }

        public static Result GetCorrespondenceProcessSetupTypeMoniker(int p_iTypeId, ref string p_sMoniker)
        {
            CorrespondenceProcessSetupType objType;
            Result res = GetCorrespondenceProcessSetupType(p_iTypeId, out objType);
            // Always assigned. When the config fails or the id is absent, it gets
            // NullDefault.StringDefault, and the Result says which case it was (for example, id 7
            // with no process gives NoDataFound and the default moniker).
            p_sMoniker = objType == null ? NullDefault.StringDefault : objType.Moniker;
            return res;
        }

        public static Result GetCorrespondenceProcessSetupTypeName(int p_iTypeId, ref string p_sTypeName)
        {
            CorrespondenceProcessSetupType objType;
            Result res = GetCorrespondenceProcessSetupType(p_iTypeId, out objType);
            // Same rule as the moniker wrapper: NullDefault.StringDefault whenever no type was
            // found.
            p_sTypeName = objType == null ? NullDefault.StringDefault : objType.TypeName;
            return res;
        }

        /// <summary>
        /// Renders the report over the schedule's record into a file and records the file as the
        /// schedule's correspondence. The file goes into p_sFilePath when one is given, else into
        /// the setup's output folder when the setup saves in the file system, else into the
        /// application's space. It is named after the kind and the schedule key, with the report's
        /// output type as its extension.
        /// </summary>
        public static Result TransformCorrespondenceReport(int p_iReportId, string p_sKind, ICorrespondenceSchedule p_Schedule, string p_sFilePath)
        {
            // The `as` cast turns a component of another type into null, which is reported with
            // NULLComponent.
            ICorrespondenceReport objReport = Server.NewComponent(m_CORRESPONDENCEREPORTMONIKER, User.Default) as ICorrespondenceReport;
            if (objReport == null)
            {
                return new Result(typeof(CorrespondenceUtility), ResultCodes.NULLComponent, ResultSeverity.Error,
                    "Null object CorrespondenceReport in TransformCorrespondenceReport().");
            }
            objReport.ReportId = p_iReportId;
            Result res = objReport.Load();
            // Only NoDataFound is turned into an error here. Any other failed Load leaves res
            // unsuccessful, so the select, render and record steps below are skipped and that
            // result is returned.
            if (res.IsNoDataFound)
            {
                return new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.Error,
                    "No report " + p_iReportId + " to transform for correspondence schedule " + p_Schedule.CorrespondenceScheduleKey + ".");
            }

            ICorrespondenceProcessSetup objSetup = p_Schedule.CorrespondenceProcessSetup;
            // NullDefault.StringDefault in p_sFilePath means no folder was given. The order of
            // precedence is the explicit folder, then the setup's CorrespondenceFilePath when it
            // saves to the file system, then the application space path.
            string sFolder = p_sFilePath != NullDefault.StringDefault ? p_sFilePath
                : objSetup.IsSavedInFileSystem ? objSetup.CorrespondenceFilePath : Server.SysConfig.ApplicationSpacePath;
            // Surrounding spaces are dropped and the type is lowercased, so an output type of "
            // PDF " gives "pdf". An output type equal to the default string gives "txt".
            string sExtension = objReport.ReportOutputType.Trim() == NullDefault.StringDefault ? "txt" : objReport.ReportOutputType.Trim().ToLowerInvariant();
            // For example, kind "Print", schedule key 42 and extension "pdf" give "Print_42.pdf".
            string sFileName = p_sKind + "_" + p_Schedule.CorrespondenceScheduleKey + "." + sExtension;
            DataTable dtSchedule = null;
            if (res.IsSuccess)
            {
                // The schedule's own row is the data the report renders. The select's result is
                // joined into res, and the steps below check res.IsSuccess.
                res += User.Default.GetProvider().Select("SELECT * FROM CorrSchedule WHERE CorrScheduleKey = @p0", out dtSchedule,
                    p_Schedule.CorrespondenceScheduleKey);
            }
            if (res.IsSuccess)
            {
                try
                {
                    // Resolves a relative folder to a full path and replaces any trailing slashes
                    // or backslashes with exactly one separator. Appending the file name and the
                    // later FilePath + FileName concatenation in DeleteRecreateCorrespondence both
                    // depend on that separator.
                    sFolder = Path.GetFullPath(sFolder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
                    // Creates missing parent folders too, and does nothing when the folder already
                    // exists. An invalid or inaccessible path ends in the catch, with the folder
                    // named in the message.
                    Directory.CreateDirectory(sFolder);
                }
                catch (Exception e)
                {
                    return new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.Error,
                        "The correspondence folder " + sFolder + " cannot be used: " + e.Message, e);
                }
                res += objReport.Render(dtSchedule, sFolder + sFileName);
            }
            if (res.IsSuccess)
                res += RecordCorrespondence(p_Schedule.CorrespondenceScheduleKey, sFileName, sFolder);
            return res;
        }

        /// <summary>
        /// The schedule's correspondence gets the file; one is added when it has none.
        /// </summary>
        private static Result RecordCorrespondence(int p_iScheduleKey, string p_sFileName, string p_sFilePath)
        {
            DataProvider objProvider = User.Default.GetProvider();
            Result res = objProvider.Execute("UPDATE Correspondence SET FileName = @p0, FilePath = @p1 WHERE CorrScheduleKey = @p2",
                p_sFileName, p_sFilePath, p_iScheduleKey);
            // A NoDataFound from the update is taken to mean that the schedule has no row yet, so
            // one is inserted. Any other failure of the update is returned as is, and when several
            // rows match, all of them get the file.
            if (res.IsNoDataFound)
            {
                int iKey;
                res = objProvider.Insert("INSERT INTO Correspondence (CorrScheduleKey, FileName, FilePath) VALUES (@p0, @p1, @p2)", out iKey,
                    p_iScheduleKey, p_sFileName, p_sFilePath);
            }
            return res;
        }

        /// <summary>
        /// Puts the schedule to Resend, so that the batch task sends its correspondence again.
        /// Fails with a description when there is no such schedule or it cannot be stored.
        /// </summary>
        public static Result ResendCorrespondence(int p_iScheduleKey)
        {
            CorrespondenceSchedule objSchedule;
            Result res = LoadSchedule(p_iScheduleKey, "resent", out objSchedule);
            if (res.IsSuccess)
            {
                // The status change exists only in memory until Update stores it. When
                // LoadSchedule fails, nothing is changed or stored.
                objSchedule.Status = CorrespondenceStatus.Resend;
                res += objSchedule.Update();
            }
            return res;
        }

        /// <summary>
        /// Deletes the schedule's correspondence and its files, and creates it again as
        /// TransformCorrespondenceReport does, with the setup's print report, else its attachment
        /// report.
        /// </summary>
        public static Result DeleteRecreateCorrespondence(int p_iScheduleKey)
        {
            CorrespondenceSchedule objSchedule;
            Result res = LoadSchedule(p_iScheduleKey, "recreated", out objSchedule);
            if (!res.IsSuccess)
                return res;

            ICorrespondenceProcessSetup objSetup = objSchedule.CorrespondenceProcessSetup;
            ICorrespondenceReport objReport = objSetup.PrintReportInfo;
            // The kind is decided before the fallback, so it names whichever report is used:
            // "Print" when a print report exists, otherwise "Attachment".
            string sKind = objReport != null ? "Print" : "Attachment";
            objReport = objReport ?? objSetup.AttachmentReportInfo;
            if (objReport == null)
            {
                return new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.Error,
                    "The setup of correspondence schedule " + p_iScheduleKey + " has no print or attachment report.");
            }

            DataProvider objProvider = User.Default.GetProvider();
            DataTable dtFiles;
            res += objProvider.Select("SELECT FileName, FilePath FROM Correspondence WHERE CorrScheduleKey = @p0", out dtFiles, p_iScheduleKey);
            if (res.IsSuccess)
            {
                foreach (DataRow row in dtFiles.Rows)
                {
                    // Relies on FilePath ending with a separator, as TransformCorrespondenceReport
                    // stores it. Files that are already gone are skipped.
                    string sFile = Converter.CastToString(row["FilePath"]) + Converter.CastToString(row["FileName"]);
                    if (File.Exists(sFile))
                        File.Delete(sFile);
                }
                // The files are deleted before the rows, so when this delete fails, the files do
                // not come back.
                res += objProvider.Execute("DELETE FROM Correspondence WHERE CorrScheduleKey = @p0", p_iScheduleKey);
            }
            if (res.IsSuccess)
                res = TransformCorrespondenceReport(objReport.ReportId, sKind, objSchedule, NullDefault.StringDefault);
            return res;
        }

        /// <summary>
        /// Loads a schedule; a key with no schedule fails, naming what could not be done.
        /// </summary>
        private static Result LoadSchedule(int p_iScheduleKey, string p_sAction, out CorrespondenceSchedule p_Schedule)
        {
            // Always assigned, even on failure, so callers get a non-null schedule.
            p_Schedule = new CorrespondenceSchedule();
            p_Schedule.CorrespondenceScheduleKey = p_iScheduleKey;
            Result res = p_Schedule.LoadByKey();
            // LoadByKey can succeed without finding a row. IsLoaded catches that case, and the
            // action goes into the message: key 5 with "resent" gives "Correspondence schedule 5
            // does not exist, so it cannot be resent."
            if (res.IsSuccess && !p_Schedule.IsLoaded)
            {
                res = new Result(typeof(CorrespondenceUtility), ResultCodes.FAILEDOperation, ResultSeverity.Error,
                    "Correspondence schedule " + p_iScheduleKey + " does not exist, so it cannot be " + p_sAction + ".");
            }
            return res;
        }
    }
}
