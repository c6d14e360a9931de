using System;
using System.Threading;

namespace NorneLin.Integrations.Framework.Utils
{
    /// <summary>
    /// Runs a delegate until it ends without a RetryableException, waiting between attempts from
    /// the initial delay, multiplied by the factor each time, up to the maximum delay.
    /// </summary>
    public class RetryWithExponentialBackoff<T>
    {
        private readonly int initialDelayMs;
        private readonly int maxDelayMs;
        private readonly int factor;

        /// <summary>
        /// Number of retries made so far; 0 during the first attempt.
        /// </summary>
        public int Retries { get; private set; }

        public RetryWithExponentialBackoff(int initialDelayMs, int maxDelayMs, int factor)
        {
            this.initialDelayMs = initialDelayMs;
            this.maxDelayMs = maxDelayMs;
            this.factor = factor;
        }

        public T Run(Func<T> func)
        {
            long delay = initialDelayMs;
            for (Retries = 0; ; Retries++)
            {
                try
                {
                    return func();
                }
                catch (RetryableException)
                {
                    Thread.Sleep((int)Math.Min(delay, Math.Max(maxDelayMs, 0)));
                    delay = Math.Min(delay * factor, int.MaxValue);
                }
            }
        }

        public void Run(Action action)
        {
            Run(() => { action(); return default(T); });
        }
    }

    [Serializable]
    public class RetryableException : Exception
    {
        public RetryableException(string message) : base(message)
        {
        }
    }
}
