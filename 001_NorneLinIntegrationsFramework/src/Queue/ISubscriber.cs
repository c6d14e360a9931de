using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.Queue
{
    /// <summary>
    /// interface that can receive new processes
    /// </summary>
    /// <typeparam name="T">a process.</typeparam>
    public interface ISubscriber<T>
    {
        /// <summary>
        /// Notifies this subscriber of a new process
        /// </summary>
        /// <param name="item"></param>
        Task<bool> NewMessage(T item);
    }
}
