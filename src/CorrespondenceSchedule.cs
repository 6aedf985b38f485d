/*
 * Holds correspondence schedules, the files made for them, and the list of files per schedule. A
 * schedule loads its setup, and a correspondence loads its schedule, on first access and then
 * keeps it. LoadByKey, Clear and Fill drop the kept object so that the next access reloads it for
 * the new key. The collection's Load replaces its items with the rows of one schedule, ordered by
 * key.
 */
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    public interface ICorrespondenceSchedule
    {
        int CorrespondenceScheduleKey { get; set; }
        CorrespondenceStatus Status { get; set; }
        string ExceptionDescription { get; set; }
        /// <summary>The setup the schedule was made by.</summary>
        ICorrespondenceProcessSetup CorrespondenceProcessSetup { get; }
        bool IsCorrespondenceSent { get; }
        bool IsLoaded { get; }
        Result Clear();
        /// <summary>Loads by key; a key with no schedule succeeds with NoDataFound.</summary>
        Result LoadByKey();
        /// <summary>Stores the status and the exception description.</summary>
        Result Update();
    }

    public class CorrespondenceSchedule : BusinessComponent, ICorrespondenceSchedule
    {
        /// <summary>
        /// The setup key is set by LoadByKey and read by the lazy setup getter.
        /// </summary>
        private int m_iProcessSetupKey;
        private ICorrespondenceProcessSetup m_ProcessSetup;

        public int CorrespondenceScheduleKey { get; set; }
        public CorrespondenceStatus Status { get; set; }
        public string ExceptionDescription { get; set; } = NullDefault.StringDefault;
        public bool IsCorrespondenceSent { get; private set; }
        public bool IsLoaded { get; private set; }

        public ICorrespondenceProcessSetup CorrespondenceProcessSetup
        {
            get
            {
                // The load's result is not kept, so the returned setup's IsLoaded tells whether
                // the key matched a setup.
                if (m_ProcessSetup == null)
                {
                    CorrespondenceProcessSetup objSetup = new CorrespondenceProcessSetup { User = User, CorrespondenceProcessSetupKey = m_iProcessSetupKey };
                    objSetup.LoadByKey();
                    m_ProcessSetup = objSetup;
                }
                return m_ProcessSetup;
            }
        }

        public Result Clear()
        {
            CorrespondenceScheduleKey = NullDefault.IntDefault;
            // Status falls back to All, which has the value 0.
            Status = CorrespondenceStatus.All;
            ExceptionDescription = NullDefault.StringDefault;
            IsCorrespondenceSent = false;
            IsLoaded = false;
            m_iProcessSetupKey = NullDefault.IntDefault;
            m_ProcessSetup = null;
            return Result.Success;
        }

        public Result LoadByKey()
        {
            DataTable dtSchedule;
            Result res = Provider.Select("SELECT CorrProcessSetupKey, Status, ExceptionDesc, CORRSENTFLAG FROM CorrSchedule WHERE CorrScheduleKey = @p0",
                out dtSchedule, CorrespondenceScheduleKey);
            IsLoaded = res.IsSuccess && dtSchedule.Rows.Count > 0;
            // The kept setup is dropped on every load, even a failed one, so the getter reloads it
            // for the current key.
            m_ProcessSetup = null;
            if (res.IsSuccess && !IsLoaded)
                return new Result(this, 0, ResultSeverity.NoDataFound, "No correspondence schedule " + CorrespondenceScheduleKey + ".");
            if (IsLoaded)
            {
                DataRow row = dtSchedule.Rows[0];
                m_iProcessSetupKey = Converter.CastToInt(row["CorrProcessSetupKey"]);
                // The stored integer is cast to the enum directly, so a number outside the named
                // values gives an unnamed status.
                Status = (CorrespondenceStatus)Converter.CastToInt(row["Status"]);
                ExceptionDescription = Converter.CastToString(row["ExceptionDesc"]);
                // Only "Y" in any letter case counts as sent, and any other text, including empty,
                // does not.
                IsCorrespondenceSent = Converter.CastToString(row["CORRSENTFLAG"]).ToUpperInvariant() == "Y";
            }
            return res;
        }

        public Result Update()
        {
            // Only the status and the exception description are written.
            Result res = Provider.Execute("UPDATE CorrSchedule SET Status = @p0, ExceptionDesc = @p1 WHERE CorrScheduleKey = @p2",
                Status, ExceptionDescription, CorrespondenceScheduleKey);
            // A NoDataFound result from Execute becomes a FAILEDOperation error.
            return res.IsNoDataFound ? new Result(this, CorrespondenceUtility.ResultCodes.FAILEDOperation, ResultSeverity.Error,
                "No correspondence schedule " + CorrespondenceScheduleKey + " to update.") : res;
        }
    }

    public interface ICorrespondence
    {
        /// <summary>0 for a correspondence that is not stored.</summary>
        int CorrespondenceKey { get; }
        ICorrespondenceSchedule CorrespondenceSchedule { get; }
        string FileName { get; }
        /// <summary>The folder of the file, ending with a separator.</summary>
        string CorrespondenceFilePath { get; }
        Result CopyFrom(ICorrespondence p_Source);
    }

    /// <summary>
    /// The file made for a correspondence schedule.
    /// </summary>
    public class Correspondence : BusinessComponent, ICorrespondence
    {
        private int m_iScheduleKey;
        private ICorrespondenceSchedule m_Schedule;

        public int CorrespondenceKey { get; private set; }
        public string FileName { get; private set; } = NullDefault.StringDefault;
        public string CorrespondenceFilePath { get; private set; } = NullDefault.StringDefault;

        public ICorrespondenceSchedule CorrespondenceSchedule
        {
            get
            {
                if (m_Schedule == null)
                {
                    CorrespondenceSchedule objSchedule = new CorrespondenceSchedule { User = User, CorrespondenceScheduleKey = m_iScheduleKey };
                    objSchedule.LoadByKey();
                    m_Schedule = objSchedule;
                }
                return m_Schedule;
            }
        }

        /// <summary>
        /// The copy shares the source's schedule object instead of loading its own. Reading it may
        /// trigger the source's lazy load.
        /// </summary>
        public Result CopyFrom(ICorrespondence p_Source)
        {
            CorrespondenceKey = p_Source.CorrespondenceKey;
            FileName = p_Source.FileName;
            CorrespondenceFilePath = p_Source.CorrespondenceFilePath;
            m_Schedule = p_Source.CorrespondenceSchedule;
            // The key is taken from the shared schedule so that the key and the object stay in
            // step.
            m_iScheduleKey = m_Schedule.CorrespondenceScheduleKey;
            return Result.Success;
        }

        /// <summary>
        /// The collection fills each item from its row this way. The kept schedule is dropped so
        /// that it loads for the new key.
        /// </summary>
        internal void Fill(DataRow p_Row)
        {
            CorrespondenceKey = Converter.CastToInt(p_Row["CorrespondenceKey"]);
            m_iScheduleKey = Converter.CastToInt(p_Row["CorrScheduleKey"]);
            FileName = Converter.CastToString(p_Row["FileName"]);
            CorrespondenceFilePath = Converter.CastToString(p_Row["FilePath"]);
            m_Schedule = null;
        }
    }

    public interface ICorrespondenceCollection
    {
        /// <summary>The schedule key whose correspondence Load reads.</summary>
        int CorrespondenceSchedule { get; set; }
        Result Load();
        int Count { get; }
        ICorrespondence this[int p_iIndex] { get; }
    }

    public class CorrespondenceCollection : BusinessComponent, ICorrespondenceCollection
    {
        private readonly List<Correspondence> m_Items = new List<Correspondence>();

        public int CorrespondenceSchedule { get; set; }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public ICorrespondence this[int p_iIndex]
        {
            get { return m_Items[p_iIndex]; }
        }

        public Result Load()
        {
            DataTable dtItems;
            // Because of the ORDER BY, index 0 is always the lowest key.
            Result res = Provider.Select("SELECT CorrespondenceKey, CorrScheduleKey, FileName, FilePath FROM Correspondence WHERE CorrScheduleKey = @p0 ORDER BY CorrespondenceKey",
                out dtItems, CorrespondenceSchedule);
            // The items are cleared before the result is checked, so a failed load leaves the
            // collection empty.
            m_Items.Clear();
            if (res.IsSuccess)
            {
                foreach (DataRow row in dtItems.Rows)
                {
                    Correspondence objItem = new Correspondence { User = User };
                    objItem.Fill(row);
                    m_Items.Add(objItem);
                }
            }
            return res;
        }
    }
}
