// Stand-in for the application framework's basics in Welririx.Core (results, null defaults,
// conversions, monikers, the current user, MIME types). It is not the framework: it holds only
// the members the correspondence module calls.
using System;
using System.Globalization;
using Welririx.Core.Data;

namespace Welririx.Core
{
    /// <summary>Severities in rising order; a result below Error is a success.</summary>
    public enum ResultSeverity { Success, Information, NoDataFound, Warning, Error, Critical, Exception }

    public class Result
    {
        public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, "");

        public Result(object source, long code, ResultSeverity severity, string description)
            : this(source, code, severity, description, null) { }

        public Result(object source, long code, ResultSeverity severity, string description, Exception exception)
        {
            Source = source;
            Code = code;
            Severity = severity;
            Description = description ?? "";
            Exception = exception;
        }

        public Result(long code, ResultSeverity severity, string description) : this(null, code, severity, description, null) { }

        public Result(long code, ResultSeverity severity, Exception exception) : this(null, code, severity, exception.Message, exception) { }

        public object Source { get; private set; }
        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }
        public Exception Exception { get; private set; }

        public bool IsSuccess { get { return Severity < ResultSeverity.Error; } }
        public bool IsNoDataFound { get { return Severity == ResultSeverity.NoDataFound; } }

        /// <summary>The more severe of the two wins, with its code and description.</summary>
        public static Result operator +(Result p_First, Result p_Second)
        {
            return p_Second.Severity > p_First.Severity ? p_Second : p_First;
        }

        public static implicit operator bool(Result p_Result)
        {
            return p_Result.IsSuccess;
        }

        public override string ToString()
        {
            return Severity == ResultSeverity.Success ? "Success" : Severity + " " + Code + ": " + Description;
        }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
        public const int IntDefault = 0;
        public const bool BoolDefault = false;
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
        public static readonly object NullObject = null;
    }

    /// <summary>Lenient conversions: a value that does not convert gives the null default.</summary>
    public static class Converter
    {
        public static string CastToString(object p_Value)
        {
            return p_Value == null || p_Value is DBNull ? NullDefault.StringDefault : Convert.ToString(p_Value, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object p_Value)
        {
            int iValue;
            if (p_Value is string)
                return int.TryParse((string)p_Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue) ? iValue : NullDefault.IntDefault;
            try
            {
                return p_Value is IConvertible ? Convert.ToInt32(p_Value, CultureInfo.InvariantCulture) : NullDefault.IntDefault;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return NullDefault.IntDefault;
            }
        }

        public static double CastToDouble(object p_Value)
        {
            double dValue;
            return double.TryParse(CastToString(p_Value), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue) ? dValue : 0;
        }

        public static bool StringToBoolean(string p_Value)
        {
            string sValue = (p_Value ?? "").Trim().ToLowerInvariant();
            return sValue == "true" || sValue == "1" || sValue == "yes" || sValue == "y" || sValue == "on";
        }
    }

    /// <summary>A component or applet name: the full name of its class.</summary>
    public class Moniker
    {
        public Moniker(string p_sName)
        {
            MonikerName = p_sName;
        }

        public string MonikerName { get; private set; }
    }

    /// <summary>The signed-in user; every user works on the database of the settings.</summary>
    public class User
    {
        public static readonly User Default = new User();

        public DataProvider GetProvider()
        {
            return DataProvider.Default;
        }
    }

    public static class EMail
    {
        public enum MimeTypes { CSV, Pdf }

        /// <summary>The MIME type of an output type such as "Pdf", by the file extension it names.</summary>
        public static string GetMimeType(string p_sOutputType)
        {
            return string.IsNullOrWhiteSpace(p_sOutputType) ? NullDefault.StringDefault
                : System.Web.MimeMapping.GetMimeMapping("file." + p_sOutputType.Trim().ToLowerInvariant());
        }
    }
}
