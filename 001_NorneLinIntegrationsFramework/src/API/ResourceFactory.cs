/*
 * Builds reflection caches for every resource type in this assembly, once, when the singleton is
 * created, then uses them to create resources by element-type name or by path and to answer field
 * and version queries. The constructor runs LoadType on each defined type, which fills the
 * constructor, prototype, static-value, path, required-field and field-name maps. Later calls only
 * read these maps. LoadStaticProperties is a separate step, run on demand, that fetches named
 * static resources over an API connection and assigns them to static properties.
 */
namespace NorneLin.Integrations.Framework.API
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Threading.Tasks;

	public class ResourceFactory
	{
		public static readonly ResourceFactory Instance = new ResourceFactory();

		/// <summary>
		/// Values of non-public static getters per concrete type, read once at load;
		/// GetStaticPropertyValue reads from this map.
		/// </summary>
		private readonly ConcurrentDictionary<Type, Dictionary<string, Object>> m_typePropertyValues = new ConcurrentDictionary<Type, Dictionary<string, object>>();
		/// <summary>
		/// Keyed by ElementTypeAttribute name; each call to a GetInstance method invokes the stored
		/// parameterless constructor, so it returns a new object.
		/// </summary>
		private readonly ConcurrentDictionary<String, ConstructorInfo> m_constructors = new ConcurrentDictionary<String, ConstructorInfo>();
		private readonly ConcurrentDictionary<Type, List<string>> m_requiredFields = new ConcurrentDictionary<Type, List<string>>();
		private readonly ConcurrentDictionary<Type, Dictionary<String, PropertyInfo>> m_typeFields = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();
		private readonly ConcurrentDictionary<Type, Dictionary<String, PropertyInfo>> m_abstractTypeFields = new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();
		/// <summary>
		/// Maps a type's static Path value to its element-type name, so GetInstance can accept
		/// either one.
		/// </summary>
		private readonly ConcurrentDictionary<String, String> m_pathToType = new ConcurrentDictionary<string, string>();
		/// <summary>
		/// One prototype per concrete type, built at load, used only to answer GetApiVersion.
		/// </summary>
		private readonly ConcurrentDictionary<Type, ResourceBasic> m_basicInstances = new ConcurrentDictionary<Type, ResourceBasic>();
		private readonly ILogger m_logger = LogManager.GetLogger("ResourceFactory");
		private readonly Object m_resourceLoadLock = new Object();

		/// <summary>
		/// Stays false until a LoadStaticProperties call finishes for every type without throwing.
		/// </summary>
		public Boolean StaticPropertiesLoadedSuccessfully { get; private set; }

		private ResourceFactory()
		{
			StaticPropertiesLoadedSuccessfully = false;
			try
			{
				var types = typeof(ResourceFactory).GetTypeInfo().Assembly.DefinedTypes;
				// A failing type is logged inside LoadType and skipped, so the other types still
				// load.
				foreach (var t in types) LoadType(types, t);
			}
			catch (Exception exception)
			{
				m_logger.ErrorException("Ctor exception.", exception);
			}
		}

		private void LoadType(IEnumerable<TypeInfo> types, TypeInfo typeInfo)
		{
			try
			{
				Type type = typeInfo.AsType();
				if (!typeInfo.IsInterface && typeInfo.IsClass && typeInfo.IsSubclassOf(typeof(ResourceBasic)))
				{
					// Abstract types get only a merged field map; they are not constructed or
					// registered by name.
					if (typeInfo.IsAbstract)
					{
						LoadAbstractTypeFields(types, type);
						return;
					}

					Object[] attributes = typeInfo.GetCustomAttributes(typeof (ElementTypeAttribute), true);
					// Concrete subclasses without ElementTypeAttribute cannot be created by name
					// and get no cached fields.
					if (attributes == null || attributes.Any() == false) return;

					ConstructorInfo constructor = typeInfo.DeclaredConstructors.FirstOrDefault(x => x.GetParameters().Length == 0 && !x.IsStatic);
					var resourceAtt = (ElementTypeAttribute)attributes.First();
					m_constructors[resourceAtt.Name] = constructor;
					m_basicInstances[type] = (ResourceBasic) constructor.Invoke(null);
					m_typePropertyValues[type] = new Dictionary<string, object>();
					// Load static properties
					foreach (var property in type.GetRuntimeProperties().Where(x => x.GetMethod != null && !x.GetMethod.IsPublic && x.GetMethod.IsStatic).ToList())
					{
						Object value = property.GetValue(null, null);
						m_typePropertyValues[type].Add(property.Name, value);
						if (property.Name == "Path")
						{
							// For example, if a type named "x" has a static Path of "y",
							// GetInstance("y") builds the same type as GetInstance("x").
							m_pathToType[value.ToString()] = resourceAtt.Name;
						}
					}
					m_requiredFields[type] = new List<string>();
					LoadTypeFields(type);
				}
			}
			catch (Exception exception)
			{
				m_logger.ErrorException(String.Format("Ctor exception with Type: {0}.", typeInfo.Name), exception);
			}
		}

		private void LoadTypeFields(Type type)
		{
			m_typeFields[type] = new Dictionary<string, PropertyInfo>();
			foreach (var prop in type.GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic))
			{
				foreach (Object att in prop.GetCustomAttributes(true))
				{
					if (att is RequiredFieldAttribute)
					{
						// Records the C# property name, not the FieldNameAttribute name.
						m_requiredFields[type].Add(prop.Name);
					}
					else if (att is FieldNameAttribute)
					{
						var fieldNameAttribute = (FieldNameAttribute) att;
						// If two properties claim the same field name, the first one found is
						// kept.
						if (!m_typeFields[type].ContainsKey(fieldNameAttribute.Name))
							m_typeFields[type].Add(fieldNameAttribute.Name, prop);
					}
				}
			}
		}

		/// <summary>
		/// Merges the base type's field names with those of every subclass in the assembly, so a
		/// field name on any derived type resolves through the abstract type.
		/// </summary>
		private void LoadAbstractTypeFields(IEnumerable<TypeInfo> types, Type type)
		{
			m_abstractTypeFields[type] = new Dictionary<string, PropertyInfo>();
			foreach (var prop in type.GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic))
			{
				LoadAbstractTypeField(type, prop);
			}
			foreach (TypeInfo t in types)
			{
				if (t.IsSubclassOf(type))
				{
					foreach (var prop in t.AsType().GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic))
					{
						LoadAbstractTypeField(type, prop);
					}
				}
			}
		}

		private void LoadAbstractTypeField(Type type, PropertyInfo prop)
		{
			foreach (Object att in prop.GetCustomAttributes(true))
			{
				if (att is FieldNameAttribute)
				{
					var fieldNameAttribute = (FieldNameAttribute)att;
					if (!m_abstractTypeFields[type].ContainsKey(fieldNameAttribute.Name))
						m_abstractTypeFields[type].Add(fieldNameAttribute.Name, prop);
				}
			}
		}

		public ResourceBasic GetInstance(String type)
		{
			if (String.IsNullOrEmpty(type))
			{
				m_logger.Error("Unable to find type which is not defined");
				return null;
			}

			// The name is tried as an element-type name first and then as a path, so an
			// element-type name wins if a string is both.
			if (m_constructors.ContainsKey(type))
				return (ResourceBasic)m_constructors[type].Invoke(null);

			if (m_pathToType.ContainsKey(type) && m_constructors.ContainsKey(m_pathToType[type]))
				return (ResourceBasic)m_constructors[m_pathToType[type]].Invoke(null);

			m_logger.Error("Unable to find type '{0}'", type);
			return null;
		}

		public T GetInstanceById<T>(String type, String id) where T : ResourceBasic
		{
			if (!m_constructors.ContainsKey(type))
				return null;

			// The cast assumes the registered type derives from Resource.
			var resource = (Resource)m_constructors[type].Invoke(null);
			resource.Id = id;
			return (T)(object)resource;
		}

		public T GetInstanceByKey<T>(String type, String keyName, String keyValue) where T : ReferenceResource
		{
			if (!m_constructors.ContainsKey(type))
				return null;

			var refResource = (ReferenceResource)m_constructors[type].Invoke(null);
			// The key is put into Id as "keyName.keyValue", for example "name" and "Admin" give
			// "name.Admin".
			refResource.Id = String.Format("{0}.{1}", keyName, keyValue);
			return (T)refResource;
		}

		public T GetStaticPropertyValue<T>(Type type, String propertyName)
		{
			if (!m_typePropertyValues.ContainsKey(type) || !m_typePropertyValues[type].ContainsKey(propertyName))
			{
				// Values that were not cached are read through reflection from the type's declared
				// static property.
				return (T)type.GetTypeInfo().DeclaredProperties.FirstOrDefault(x => x.Name == propertyName).GetValue(null, null);
			}

			// Cached values go through the To extension on typeof(T) before the cast.
			return (T)typeof(T).To(m_typePropertyValues[type][propertyName]);
		}

		public List<string> RequiredFieldNames<T>() where T : ResourceBasic
		{
			if (m_requiredFields.ContainsKey(typeof(T)))
				return m_requiredFields[typeof(T)];
			return new List<string>();
		}

		public Dictionary<String, PropertyInfo> GetFieldProperties(Type type)
		{
			// Abstract types use the merged map of base and subclass fields; other types use their
			// own map.
			if (type.GetTypeInfo().IsAbstract && m_abstractTypeFields.ContainsKey(type))
				return m_abstractTypeFields[type];

			if (m_typeFields.ContainsKey(type))
				return m_typeFields[type];

			return new Dictionary<string, PropertyInfo>();
		}

		public List<String> AllBribeVexFields<T>() where T : ResourceBasic
		{
			if (m_typeFields.ContainsKey(typeof(T)))
				return m_typeFields[typeof(T)].Keys.ToList();
			return new List<string>();
		}

		public String GetApiVersion(Type type, Version bribeVexVersion)
		{
			if (m_basicInstances.ContainsKey(type))
			{
				return m_basicInstances[type].GetApiVersion(bribeVexVersion);
			}
			// Types with no prototype fall back to "2.0".
			return "2.0";
		}

		/// <summary>
		/// Loads the values of the static resource properties using the default connection.
		/// </summary>
		/// <param name="reloadIfAlreadyLoaded">Reload the values even if they were previously loaded successfully</param>
		/// <exception cref="ApiException">when a static resource fails to load</exception>
		public void LoadStaticProperties(Boolean reloadIfAlreadyLoaded = false)
		{
			LoadStaticProperties(null, reloadIfAlreadyLoaded);
		}

		/// <summary>
		/// A null connection means the default connection. The lock lets only one load run at a
		/// time. The success flag lets later calls return early unless a reload is asked for.
		/// </summary>
		public void LoadStaticProperties(IApiConnection apiConnection, Boolean reloadIfAlreadyLoaded = false)
		{
			lock(m_resourceLoadLock)
			{
				if (!reloadIfAlreadyLoaded && StaticPropertiesLoadedSuccessfully)
					return;

				try
				{
					var types = typeof(ResourceFactory).GetTypeInfo().Assembly.DefinedTypes;
					IApiConnection conn = apiConnection ?? ApiConnectionFactory.Instance.DefaultConnection;
					MethodInfo method = typeof(Resource).GetTypeInfo().GetDeclaredMethod("LoadAll");
					foreach (var t in types)
						LoadStaticPropertiesForType(conn, t, method);
				}
				catch (Exception ex)
				{
					StaticPropertiesLoadedSuccessfully = false;
					m_logger.ErrorException("LoadStaticProperties exception", ex);
					// The flag stays false and the exception is rethrown, so a later call without
					// reload tries again.
					throw;
				}
				StaticPropertiesLoadedSuccessfully = true;
			}
		}

		private void LoadStaticPropertiesForType(IApiConnection connection, TypeInfo typeInfo, MethodInfo loadAllMethod)
		{
			Type type = typeInfo.AsType();
			if (typeInfo.IsInterface || !typeInfo.IsClass || !typeInfo.IsSubclassOf(typeof(Resource)))
				return;

			IEnumerable<PropertyInfo> staticProperties = typeInfo.DeclaredProperties
				.Where(x => x.GetMethod != null && x.GetMethod.IsPublic && x.GetMethod.IsStatic)
				.Where(x => x.GetCustomAttribute<StaticResourceAttribute>() != null);

			if (staticProperties.Any() == false)
				return;

			var minimumVersion = typeInfo.GetCustomAttribute<MinimumBribeVexVersionAttribute>();
			if (minimumVersion?.Version != null)
			{
				// Skips the type when the connection reports a version older than its declared
				// minimum.
				if (minimumVersion.Version > connection.GetBribeVexVersion())
					return;
			}

			// Calls the generic Resource.LoadAll for this type with the connection and a null
			// second argument.
			Task response = loadAllMethod.MakeGenericMethod(type).Invoke(null, new object[] { connection, null }) as Task;
			// Reading Result waits for the task to finish.
			BribeVexResponse result = response.GetType().GetRuntimeProperty("Result").GetValue(response) as BribeVexResponse;
			if (!result.Success)
				throw new ApiException(String.Format("Unable to load static resources for {0}. Http Code: {1}", type.Name, result.HttpCode), result.Exception);

			IEnumerable data = result.GetType().GetRuntimeProperty("Data").GetValue(result) as IEnumerable;
			PropertyInfo nameProperty = type.GetRuntimeProperty("Name");

			foreach (PropertyInfo prop in staticProperties)
			{
				StaticResourceAttribute resource = prop.GetCustomAttribute<StaticResourceAttribute>();

				Object staticValue = null;
				foreach (Object value in data)
				{
					// Matches each item's Name property against the Name in the property's
					// StaticResourceAttribute; the first match is used.
					if (nameProperty.GetValue(value) as String == resource.Name)
					{
						staticValue = value;
						break;
					}
				}

				if (staticValue == null)
					throw new InvalidOperationException(String.Format("Unable to static find resource {0} of name {1}", type.Name, resource.Name));

				prop.SetValue(null, staticValue);
			}
		}
	}
}
