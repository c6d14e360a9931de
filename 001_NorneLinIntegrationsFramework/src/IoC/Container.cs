using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace NorneLin.Integrations.Framework.IoC
{
    /// <summary>
    /// Single process-wide container reached through Instance; the private constructor prevents
    /// others. Instances and listeners are keyed by the type argument T, not by an instance's
    /// runtime type.
    /// </summary>
    public class Container : IContainer
    {
        private readonly ConcurrentDictionary<Type, List<object>> m_instances = new ConcurrentDictionary<Type, List<object>>();
        private readonly ConcurrentDictionary<Type, List<IContainerListener>> m_listeners = new ConcurrentDictionary<Type, List<IContainerListener>>();

        public static readonly Container Instance = new Container();

        private Container()
        {
        }

        /// <summary>
        /// Register an instance with the container, By default
        /// this overwrites any existing Type instances
        /// </summary>
        /// <typeparam name="T">The target interface that will be resolved by this instance</typeparam>
        /// <param name="type">Instance of the target class that implements the target Type</param>
        public void Register<T>(T type, bool overwrite = true) where T : class
        {
            Type resolveType = typeof(T);
            if (type == null)
            {
                throw new ArgumentNullException("type", "You can't register a null instance. Type: " + typeof(T).Name);
            }

            // With overwrite (the default) the list is replaced by a new one holding only this
            // instance. Otherwise the instance is appended under the existing list's lock.
            if (overwrite || !m_instances.ContainsKey(resolveType))
            {
                m_instances[resolveType] = new List<object> { type };
            }
            else
            {
                lock (m_instances[resolveType])
                {
                    m_instances[resolveType].Add(type);
                }
            }

            // Listeners run on the caller's thread after the instance is stored, so a listener
            // that resolves T already sees it.
            if (m_listeners.ContainsKey(resolveType))
            {
                foreach (var listener in m_listeners[resolveType])
                {
                    listener.Registered(type);
                }
            }
        }

        /// <summary>
        /// Resolve a instance registered with the container. If more than one instance is registered
        /// for that Type, its simply the first instance returned
        /// </summary>
        /// <typeparam name="T">The target interface you are trying to resolve</typeparam>
        /// <returns>An implementation of the target interface or null if none has been registered</returns>
        public T Resolve<T>() where T : class
        {
            if (m_instances.ContainsKey(typeof(T)))
            {
                // Yields null both when T was never registered and when every instance of T has
                // since been unregistered (empty list).
                return (T)m_instances[typeof(T)].FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Returns a list of registered instances, or null if none have been registered
        /// </summary>
        /// <typeparam name="T">The target interface you are trying to resolve</typeparam>
        /// <returns>A list containing the registered implementations of this target interface</returns>
        public List<T> ResolveAll<T>() where T : class
        {
            // Returns a copy taken under the lock, so callers may iterate it while others
            // register. Null when T was never registered; an empty list after all instances were
            // unregistered.
            if (m_instances.ContainsKey(typeof(T)))
            {
                lock (m_instances[typeof(T)])
                {
                    return m_instances[typeof(T)].Select(x => (T)x).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// Unregisters a particular instance from the container
        /// </summary>
        /// <typeparam name="T">The target interface for the instance you want to unregister</typeparam>
        /// <param name="type">Instance of the target class that needs to be unregistered</param>
        public void UnRegister<T>(T type) where T : class
        {
            var key = typeof(T);
            if (!m_instances.ContainsKey(key))
            {
                return;
            }
            // Remove uses the instance's Equals; an instance not in the list is a no-op, but
            // listeners are still notified.
            lock (m_instances[key])
            {
                m_instances[key].Remove(type);
            }

            if (m_listeners.ContainsKey(key))
            {
                foreach (var listener in m_listeners[key])
                {
                    listener.UnRegistered(type);
                }
            }
           
        }

        /// <summary>
        /// Register a listener for stuff going in and out of the
        /// container for a particular Type
        /// </summary>
        public void RegisterListener<T>(IContainerListener listener) where T : IContainerListener
        {
            // Keyed by the type given here. Register and UnRegister notify a listener only when
            // their T is this same type.
            Type key = typeof(T);
            if (m_listeners.ContainsKey(key))
            {
                lock (m_listeners[key])
                {
                    m_listeners[key].Add(listener);
                }
            }
            else
            {
                m_listeners[key] = new List<IContainerListener> { listener };
            }
        }

        /// <summary>
        /// Un Register a listener
        /// </summary>
        /// <typeparam name="T">The target implementation of the container listener</typeparam>
        /// <param name="listener">The instance that needs to be unregistered</param>
        public void UnRegisterListener<T>(IContainerListener listener)
        {
            // Does nothing when no listener was ever added for T.
            var key = typeof(T);

            if (m_listeners.ContainsKey(key))
            {
                lock (m_listeners[key])
                {
                    m_listeners[key].Remove(listener);
                }
            }
        }
    }
}
