namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Possible values to use with CheckIn method for existing active patient visit options.
    /// </summary>
    public enum CheckInOnActivePatientVisit
    {
        /// <summary>
        /// Respond with existing active visit exception.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        ERROR,

        /// <summary>
        /// Check-out existing patient visit and create a new one.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        CHECK_OUT_EXISTING,

        /// <summary>
        /// Update the existing patient visit.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        UPDATE_EXISTING
    }
}
