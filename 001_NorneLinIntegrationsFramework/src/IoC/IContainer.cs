namespace NorneLin.Integrations.Framework.IoC
{
    /// <summary>
    /// Simple dependency registry interface.
    /// </summary>
    public interface IContainer
    {
        /// <summary>
        /// Registers the given object under the given type.
        /// </summary>
        /// <typeparam name="T">The type to register it under</typeparam>
        /// <param name="type">the object to register</param>
        /// <param name="overwrite">if <c>true</c> then overwrite any existing object. if <c>false</c> register as default</param>
        void Register<T>(T type, bool overwrite=true) where T : class;

        /// <summary>
        /// Resolves the object to the type provided.
        /// </summary>
        /// <typeparam name="T">the type to resolve it for</typeparam>
        /// <returns>The instance that was registered</returns>
        T Resolve<T>() where T : class;
        
        /// <summary>
        /// Unregisters the specified type and the object it is registered under from our IoC container.
        /// </summary>
        /// <typeparam name="T">the type to unregister</typeparam>
        /// <param name="type">the instance to unregister</param>
        void UnRegister<T>(T type) where T : class;

        /// <summary>
        /// Registers an object to receive change notifications for a type.
        /// </summary>
        /// <typeparam name="T">the type to register for notifications</typeparam>
        /// <param name="listener">the object to be notified</param>
        void RegisterListener<T>(IContainerListener listener) where T:IContainerListener;
        
        /// <summary>
        /// Unregisters an object from notifications of type changes.
        /// </summary>
        /// <typeparam name="T">The type to unregister</typeparam>
        /// <param name="listener">The listener to unregister</param>
        void UnRegisterListener<T>(IContainerListener listener);
    }

    /// <summary>
    /// Interface to be notified of changes to types in the container the listener was registered for.
    /// </summary>
    public interface IContainerListener
    {
        /// <summary>
        /// A fire-and-forget message notifying the listener that one of the types it is interested in has been registered.
        /// </summary>
        /// <param name="impl">the object registered</param>
        void Registered(object impl);

        /// <summary>
        /// A fire-and-forget message notifying the listener that one of the types it is interested in has been unregistered.
        /// </summary>
        /// <param name="impl">The object unregistered</param>
        void UnRegistered(object impl);
    }

    /// <summary>
    /// simple key container
    /// </summary>
    /// <typeparam name="T">the type that the container is for</typeparam>
    public interface IKeyContainer<T>
    {
        /// <summary>
        /// Registers an implementation under a key.
        /// </summary>
        /// <param name="key">The key</param>
        /// <param name="implementation">The object reference</param>
        void Register(string key, T implementation);

        /// <summary>
        /// Returns an implementation for a given key.
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>An implementation of T</returns>
        T Resolve(string key);
        
        /// <summary>
        /// Unregisters an implementation from the key passed
        /// </summary>
        /// <param name="key">The key</param>
        void UnRegister(string key);
    }
}
