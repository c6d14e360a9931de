using System;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Represents an instance of ProbeState.
    /// </summary>
    [Serializable]
    [ElementType("probe-state")]
    [MinimumBribeVexVersion("4.7")]
    public class ProbeState : Resource
    {
        /// <summary>
        /// The unique identifier of this probe state.
        /// </summary>
        [FieldName("logical-key")]
        public string LogicalKey { get; protected set; }

        /// <summary>
        /// The name of this probe state.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Relative REST path for probe states, read through reflection.
        /// </summary>
        internal static string Path
        {
            get { return "probe-states"; }
        }

        /// <summary>
        /// Represents an unknown probe state.
        /// </summary>
        [StaticResource("Unknown")]
        public static ProbeState Unknown { get; internal set; }

        /// <summary>
        /// Represents an active probe state.
        /// </summary>
        [StaticResource("Probe Active")]
        public static ProbeState Active { get; internal set; }

        /// <summary>
        /// Represents a failing probe state.
        /// </summary>
        [StaticResource("Probe Failure")]
        public static ProbeState Failure { get; internal set; }
        /// <summary>
        /// Constructor for Deserializer
        /// </summary>
        public ProbeState()
        {
        }
    }
}
