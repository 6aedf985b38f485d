// Stand-in for the framework's data layer (Welririx.Core.Data and Welririx.Core.Data.Paging) over
// SQLite through Mono.Data.Sqlite. Common ids are mapped to tables and columns by the CommonIdMap
// table that the project's schema fills. Not the framework's data layer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
    public class DataProvider
    {
        private static DataProvider s_Default;

        public DataProvider(string p_sDatabaseFile)
        {
            DatabaseFile = p_sDatabaseFile;
        }

        /// <summary>The provider of the database file that the settings name.</summary>
        public static DataProvider Default
        {
            get
            {
                string sFile = ServerApplication.ServerApplication.SysConfig.DatabaseFile;
                if (s_Default == null || s_Default.DatabaseFile != sFile)
                    s_Default = new DataProvider(sFile);
                return s_Default;
            }
        }

        public string DatabaseFile { get; private set; }

        public Result Select(string p_sSql, out DataTable p_Table, params object[] p_Values)
        {
            DataTable dtResult = new DataTable();
            Result res = Run(p_sSql, p_Values, cmd => { new SqliteDataAdapter(cmd).Fill(dtResult); return Result.Success; });
            p_Table = dtResult;
            return res;
        }

        /// <summary>A statement that changes no row gives NoDataFound.</summary>
        public Result Execute(string p_sSql, params object[] p_Values)
        {
            return Run(p_sSql, p_Values, cmd => cmd.ExecuteNonQuery() > 0 ? Result.Success
                : new Result(this, 0, ResultSeverity.NoDataFound, "No row changed."));
        }

        public Result Insert(string p_sSql, out int p_iKey, params object[] p_Values)
        {
            int iKey = 0;
            Result res = Run(p_sSql, p_Values, cmd =>
            {
                cmd.ExecuteNonQuery();
                cmd.CommandText = "SELECT last_insert_rowid()";
                cmd.Parameters.Clear();
                iKey = Convert.ToInt32(cmd.ExecuteScalar());
                return Result.Success;
            });
            p_iKey = iKey;
            return res;
        }

        private Result Run(string p_sSql, object[] p_Values, Func<SqliteCommand, Result> p_Work)
        {
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = new SqliteCommand(p_sSql, conn))
                {
                    for (int i = 0; i < p_Values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, ToDbValue(p_Values[i]));
                    return p_Work(cmd);
                }
            }
            catch (Exception e)
            {
                return new Result(this, 0, ResultSeverity.Error, e.Message, e);
            }
        }

        /// <summary>A new database file gets the schema files (*.sql) that lie beside the program.</summary>
        private SqliteConnection Open()
        {
            bool bNew = !File.Exists(DatabaseFile);
            SqliteConnection conn = new SqliteConnection("Data Source=" + DatabaseFile);
            conn.Open();
            if (bNew)
            {
                foreach (string sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
                    using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(sFile), conn))
                        cmd.ExecuteNonQuery();
            }
            return conn;
        }

        /// <summary>Dates are stored as text "yyyy-MM-dd HH:mm:ss", flags as 1 and 0, enums as numbers.</summary>
        private static object ToDbValue(object p_Value)
        {
            if (p_Value == null)
                return DBNull.Value;
            if (p_Value is DateTime)
                return ((DateTime)p_Value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (p_Value is bool)
                return (bool)p_Value ? 1 : 0;
            if (p_Value is Enum)
                return Convert.ToInt32(p_Value);
            return p_Value;
        }
    }

    public enum ComparisonOperator { Equals, Like, GreaterThanOrEqualTo, LessThanOrEqualTo }

    /// <summary>A table or a condition named by a product family's common id.</summary>
    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string p_sProductFamily, string p_sCommonId)
            : this(p_sProductFamily, p_sCommonId, ComparisonOperator.Equals, null) { }

        public IDOperativeByCommonID(string p_sProductFamily, string p_sCommonId, ComparisonOperator p_Operator, object p_Value)
        {
            ProductFamily = p_sProductFamily;
            CommonId = p_sCommonId;
            Operator = p_Operator;
            Value = p_Value;
        }

        public string ProductFamily { get; private set; }
        public string CommonId { get; private set; }
        public ComparisonOperator Operator { get; private set; }
        public object Value { get; private set; }
    }

    public class DBOperativeCollection : List<IDOperativeByCommonID> { }

    /// <summary>The tables of a query: the first is the main one, each other joins its parent.</summary>
    public class CDBSchema
    {
        internal readonly List<SchemaTable> Tables = new List<SchemaTable>();

        internal SchemaTable Find(string p_sCommonId)
        {
            return Tables.FirstOrDefault(t => t.CommonId == p_sCommonId);
        }

        /// <summary>"A.B.C" has the parent "A.B".</summary>
        internal static string Parent(string p_sCommonId)
        {
            int iDot = p_sCommonId.LastIndexOf('.');
            return iDot < 0 ? "" : p_sCommonId.Substring(0, iDot);
        }
    }

    internal class SchemaTable
    {
        public string CommonId, TableName, JoinColumn, Alias;
    }

    public class SchemaLoader
    {
        private readonly DataProvider m_Provider;

        public SchemaLoader(DataProvider p_Provider)
        {
            m_Provider = p_Provider;
        }

        public Result AddToSchemaByCommonID(string p_sProductFamily, string p_sCommonId, ref CDBSchema p_Schema)
        {
            DataTable dtMap;
            Result res = m_Provider.Select("SELECT TableName, JoinColumn FROM CommonIdMap WHERE ProductFamily = @p0 AND CommonId = @p1 AND TableName IS NOT NULL",
                out dtMap, p_sProductFamily, p_sCommonId);
            if (!res.IsSuccess)
                return res;
            if (dtMap.Rows.Count == 0)
                return new Result(this, 0, ResultSeverity.Error, "No table is mapped to " + p_sProductFamily + " " + p_sCommonId + ".");
            p_Schema = p_Schema ?? new CDBSchema();
            SchemaTable table = new SchemaTable
            {
                CommonId = p_sCommonId,
                TableName = Converter.CastToString(dtMap.Rows[0]["TableName"]),
                JoinColumn = Converter.CastToString(dtMap.Rows[0]["JoinColumn"]),
                Alias = "t" + p_Schema.Tables.Count
            };
            if (p_Schema.Tables.Count > 0 && p_Schema.Find(CDBSchema.Parent(p_sCommonId)) == null)
                return new Result(this, 0, ResultSeverity.Error, p_sCommonId + " joins a table that is not in the schema.");
            p_Schema.Tables.Add(table);
            return res;
        }
    }

    public class DataSource
    {
        private CDBSchema m_Schema;
        private DataProvider m_Provider;

        /// <summary>The most rows a select returns; 0 means no limit.</summary>
        public int MaxRecords { get; set; }

        public Result Init(CDBSchema p_Schema, DataProvider p_Provider)
        {
            m_Schema = p_Schema;
            m_Provider = p_Provider;
            return m_Schema == null ? new Result(this, 0, ResultSeverity.Error, "No schema.") : Result.Success;
        }

        /// <summary>The columns of the tables named in p_Tables, in one table, for the rows that meet
        /// every condition.</summary>
        public Result Select_AsSingleTable(DBOperativeCollection p_Tables, DBOperativeCollection p_Conditions, ref DataSetPager p_Pager)
        {
            List<string> columns = new List<string>();
            foreach (IDOperativeByCommonID op in p_Tables)
            {
                SchemaTable table = m_Schema.Find(op.CommonId);
                if (table == null)
                    return new Result(this, 0, ResultSeverity.Error, op.CommonId + " is not in the schema.");
                columns.Add(table.Alias + ".*");
            }
            StringBuilder sbSql = new StringBuilder("SELECT ").Append(string.Join(", ", columns));
            List<object> values = new List<object>();
            sbSql.Append(" FROM ").Append(m_Schema.Tables[0].TableName).Append(' ').Append(m_Schema.Tables[0].Alias);
            foreach (SchemaTable table in m_Schema.Tables.Skip(1))
            {
                SchemaTable parent = m_Schema.Find(CDBSchema.Parent(table.CommonId));
                sbSql.AppendFormat(" LEFT JOIN {0} {1} ON {1}.{2} = {3}.{2}", table.TableName, table.Alias, table.JoinColumn, parent.Alias);
            }
            string sWhere = " WHERE ";
            foreach (IDOperativeByCommonID op in p_Conditions)
            {
                DataTable dtMap;
                Result res = m_Provider.Select("SELECT ColumnName FROM CommonIdMap WHERE ProductFamily = @p0 AND CommonId = @p1 AND ColumnName IS NOT NULL",
                    out dtMap, op.ProductFamily, op.CommonId);
                SchemaTable table = m_Schema.Find(CDBSchema.Parent(op.CommonId));
                if (!res.IsSuccess || dtMap.Rows.Count == 0 || table == null)
                    return res + new Result(this, 0, ResultSeverity.Error, "No column of the schema is mapped to " + op.CommonId + ".");
                sbSql.Append(sWhere).Append(table.Alias).Append('.').Append(dtMap.Rows[0]["ColumnName"])
                    .Append(SqlOperator(op.Operator)).Append("@p").Append(values.Count);
                values.Add(op.Value);
                sWhere = " AND ";
            }
            if (MaxRecords > 0)
                sbSql.Append(" LIMIT ").Append(MaxRecords);
            DataTable dtResult;
            Result resSelect = m_Provider.Select(sbSql.ToString(), out dtResult, values.ToArray());
            p_Pager = new DataSetPager();
            p_Pager.Tables.Add(new DataTablePager(dtResult));
            return resSelect;
        }

        private static string SqlOperator(ComparisonOperator p_Operator)
        {
            switch (p_Operator)
            {
                case ComparisonOperator.Like: return " LIKE ";
                case ComparisonOperator.GreaterThanOrEqualTo: return " >= ";
                case ComparisonOperator.LessThanOrEqualTo: return " <= ";
                default: return " = ";
            }
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    public class PagerEventArgs : EventArgs
    {
        public PagerEventArgs(DataTablePager p_Pager)
        {
            Pager = p_Pager;
        }

        public DataTablePager Pager { get; private set; }
    }

    /// <summary>The rows of a select. This stand-in holds them all in one page, so AfterPage is
    /// never raised.</summary>
    public class DataTablePager
    {
        public DataTablePager() : this(new DataTable()) { }

        public DataTablePager(DataTable p_Table)
        {
            DataTable = p_Table;
        }

        public event EventHandler<PagerEventArgs> AfterPage;

        public DataTable DataTable { get; private set; }
        public DataColumnCollection Columns { get { return DataTable.Columns; } }
        public DataRowCollection Rows { get { return DataTable.Rows; } }

        public void AcceptChanges()
        {
            DataTable.AcceptChanges();
        }
    }

    public class DataSetPager
    {
        public readonly List<DataTablePager> Tables = new List<DataTablePager>();
    }

    /// <summary>A view over a table pager. It is a DataView too, so a grid's data source can be read
    /// either way: Table gives the pager here, and the DataView's table through a DataView.</summary>
    public class DataViewPager : DataView
    {
        public DataViewPager(DataTablePager p_Table) : base(p_Table.DataTable)
        {
            Table = p_Table;
        }

        public new DataTablePager Table { get; private set; }
    }
}
