namespace NorneLin.Integrations.Framework
{
    /// <summary>
    /// Callback inferface that receives the result of the method execution.
    /// </summary>
    public interface IExecutorCallback
    {
        /// <summary>
        /// Method is completed successfully.
        /// </summary>
        /// <param name="id">The action id.</param>
        void MethodComplete(string id);

        /// <summary>
        /// Method is cancelled.
        /// </summary>
        /// <param name="id">The action id.</param>
        void MethodAbandoned(string id);

        /// <summary>
        /// Method failed with an exception.
        /// </summary>
        /// <param name="id">The action id.</param>
        void MethodFailure(string id);
    }
}
