using NorneLin.Integrations.Framework.API;
using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an BribeVex SupplyStatus resource, which allows you to associate a status with a Supply.
    /// </summary>
    [Serializable]
    [ElementType("supply-status")]
    public class SupplyStatus : EntityStatus, IUpdatable
    {
        /// <summary>
        /// The default constructor
        /// </summary>
        public SupplyStatus() : base()
        {
            //no-op     
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name</param>
        public SupplyStatus(string name) : base(name)
        {
            //no-op
        }

        #region VariableString
        /// <summary>
        /// Explicit forwarding, so IUpdatable callers get EntityStatus's query string. No
        /// supply-specific fields are added.
        /// </summary>
        string IUpdatable.VariableString()
            => VariableString();

        /// <summary>
        /// Partial form. Only the listed property names are written.
        /// </summary>
        string IUpdatable.VariableString(params string[] fields)
            => VariableString(fields);
        #endregion

        internal static new string Path
        {
            // Hides the base Path, so supply statuses are managed at this segment.
            get { return "supply-statuses"; }
        }

    }
}
