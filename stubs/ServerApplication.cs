// Stand-in for the application server's Welririx.Core.ServerApplication: components created by
// moniker or by interface, local strings and the system settings. Not the real server.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Welririx.Core.Business;

namespace Welririx.Core.ServerApplication
{
    public class ServerApplication
    {
        private static List<Type> s_Types;

        /// <summary>The local strings, as applets name them through the server.</summary>
        public class Strings : global::Welririx.Core.ServerApplication.Strings { }

        public static SysConfig SysConfig { get; } = new SysConfig();

        public static T NewComponent<T>() where T : class
        {
            Type tType = AllTypes().FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
            return tType == null ? null : NewComponent(tType.FullName, User.Default) as T;
        }

        /// <summary>A new component of the class the moniker names, or null for an unknown one.</summary>
        public static object NewComponent(string p_sMoniker, User p_User)
        {
            Type tType = FindType(p_sMoniker);
            if (tType == null)
                return null;
            object objComponent = Activator.CreateInstance(tType);
            BusinessComponent objBusiness = objComponent as BusinessComponent;
            if (objBusiness != null)
                objBusiness.User = p_User ?? User.Default;
            return objComponent;
        }

        public static bool TryGetMoniker(string p_sName, bool p_bThrowOnError, ref Moniker p_Moniker, ref Result p_Result)
        {
            if (FindType(p_sName) != null)
            {
                p_Moniker = new Moniker(p_sName);
                return true;
            }
            if (p_bThrowOnError)
                throw new ArgumentException("Unknown moniker " + p_sName);
            return false;
        }

        public static Type FindType(string p_sFullName)
        {
            return string.IsNullOrEmpty(p_sFullName) ? null : AllTypes().FirstOrDefault(t => t.FullName == p_sFullName);
        }

        /// <summary>The classes of the application's assemblies (Welririx*.dll beside the program),
        /// read once.</summary>
        private static IEnumerable<Type> AllTypes()
        {
            if (s_Types == null)
            {
                s_Types = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx*.dll")
                    .Select(f => Assembly.Load(AssemblyName.GetAssemblyName(f)))
                    .SelectMany(a => a.GetTypes()).ToList();
            }
            return s_Types;
        }
    }

    /// <summary>Local strings: the resources embedded beside the class that asks for them.</summary>
    public class Strings
    {
        public static Result LoadLocalString(ref string p_sText, object p_Owner, string p_sId)
        {
            string sText = new ResourceManager(p_Owner.GetType()).GetString(p_sId);
            if (sText == null)
                return new Result(p_Owner, 0, ResultSeverity.Error, "Local string " + p_sId + " not found.");
            p_sText = sText;
            return Result.Success;
        }
    }

    /// <summary>Settings from the program's configuration file, each with a default.</summary>
    public class SysConfig
    {
        public int MaximumUnPagedLookups { get; set; } = int.Parse(Setting("MaximumUnPagedLookups", "500"));
        public string DatabaseFile { get; set; } = Setting("Database", "correspondence.db");
        /// <summary>The application's space, where correspondence not saved in the file system goes.</summary>
        public string ApplicationSpacePath { get; set; } = Setting("ApplicationSpace", "appspace");
        public string ViewsPath { get; set; } = Setting("Views", AppDomain.CurrentDomain.BaseDirectory);

        private static string Setting(string p_sKey, string p_sDefault)
        {
            return ConfigurationManager.AppSettings[p_sKey] ?? p_sDefault;
        }
    }
}
