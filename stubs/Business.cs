// Stand-in for the framework's Welririx.Core.Business: the base of business components and the
// applet's component list. Not the framework itself.
using System.Collections.Generic;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    public abstract class BusinessComponent
    {
        public User User { get; set; } = User.Default;

        protected DataProvider Provider
        {
            get { return User.GetProvider(); }
        }
    }

    /// <summary>The components an applet holds, each under an id that its view binds to.</summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        /// <summary>A component added under an id already used replaces the one there.</summary>
        public void Add(object p_Component, string p_sId)
        {
            m_Components[p_sId] = p_Component;
        }

        public object GetByID(string p_sId)
        {
            object objComponent;
            return m_Components.TryGetValue(p_sId, out objComponent) ? objComponent : null;
        }
    }
}
