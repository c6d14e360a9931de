/*
 * Base class for API records that checks its public properties by reflection and sends them as
 * form-encoded bodies through the connection's HTTP client. Instance operations build their URL
 * from the runtime type and Id. The static ById variants take the type as T and an id string
 * instead. Most operations wrap the HTTP task in a TaskCompletionSource that is completed with a
 * BribeVexResponse built from the finished task, while Move and UpdateTelemetryById return
 * connection.Post directly. LoadAll and LoadList page through a collection by repeatedly advancing
 * the same convention, and GetCount runs through that same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API
{
    /// <summary>
    /// Derived types must expose a static Path property, which ResourceFactory reads. Each
    /// operation also requires its interface (IUpdatable, IActivatable or IMovable), and the
    /// instance methods throw InvalidOperationException when the object lacks it.
    /// </summary>
    [Serializable]
    public abstract class Resource : ResourceBasic
    {
        /// <summary>
        /// Being protected, only derived types can construct instances.
        /// </summary>
        protected Resource() { }

        /// <summary>
        /// The state of the resource
        /// </summary>
        [FieldName("resource-state")]
        public Resources.ResourceState State { get; set; }

        #region Protected Properties

        /// <summary>
        /// The setter is protected, so only derived types can assign the element type.
        /// </summary>
        [FieldName("element-type", true), DoNotSerialize]
        public string ElementType { get; protected set; }

        #endregion

        #region Validation

        /// <summary>
        /// Checks every readable public instance property, including inherited ones, and stops at
        /// the first InvalidDataFieldException. The required check runs before the character check,
        /// so an empty required string is reported as missing rather than as holding a bad
        /// character.
        /// </summary>
        internal virtual void ValidateFields(IApiConnection connection)
        {
            // Properties without a public getter, and static properties, are skipped. Each value
            // is read through its getter, so a getter that throws surfaces as a reflection
            // exception here.
            foreach (var property in GetType().GetRuntimeProperties()
                .Where(x => x.GetMethod != null && x.GetMethod.IsPublic && !x.GetMethod.IsStatic))
            {
                CheckIsRequired(property);
                CheckInvalidCharacters(connection, property, property.GetValue(this, null));
            }
        }

        /// <summary>
        /// Only properties whose C# name appears in fields are checked. Names are compared exactly,
        /// not against FieldName values. Unknown names are ignored, and an empty array checks
        /// nothing.
        /// </summary>
        internal virtual void ValidateFields(IApiConnection connection, params string[] fields)
        {
            foreach (var property in GetType().GetRuntimeProperties().Where(x => x.GetMethod != null && x.GetMethod.IsPublic && !x.GetMethod.IsStatic))
            {
                if (fields.Contains(property.Name))
                {
                    CheckIsRequired(property);
                    CheckInvalidCharacters(connection, property, property.GetValue(this, null));
                }
            }
        }

        /// <summary>
        /// Null and empty Ids fail, but a whitespace-only Id passes.
        /// </summary>
        internal void ValidateId()
        {
            if (String.IsNullOrEmpty(this.Id))
            {
                throw new InvalidDataFieldException("'Id' cannot be blank for this operation.");
            }
        }

        /// <summary>
        /// Checks name/value pairs against resourceType without an instance. Pairs whose name is
        /// not a property are skipped. A null value fails the type check. The value's type must
        /// equal the property type exactly, so an int for a long property, or a subclass for a
        /// base-class property, is rejected.
        /// </summary>
        internal static void ValidateFields(IApiConnection connection, Type resourceType, List<Tuple<string, object>> fields)
        {
            if (fields == null)
                throw new ArgumentNullException("fields");

            foreach (var item in fields)
            {
                // Looks up a public property by its exact C# name, including inherited ones.
                var property = resourceType.GetRuntimeProperty(item.Item1);
                if (property == null)
                    continue;

                //Identify invalid characters
                CheckInvalidCharacters(connection, property, item.Item2);

                //Ensure property type matches
                if (property.PropertyType != item.Item2?.GetType())
                {
                    // This also fires for a string property whose checked value passed the
                    // character test, because that test only reads ToString().
                    throw new InvalidDataFieldException(String.Format("Value for parameter '{0}' does not match the property type", property.Name));
                }
            }
        }

        /// <summary>
        /// Only string properties without AllowInvalidCharactersAttribute are checked, and a null
        /// value always passes. The handler is told whether the property carries
        /// MultilineAttribute, and any hit throws with the property's name.
        /// </summary>
        private static void CheckInvalidCharacters(IApiConnection connection, PropertyInfo property, object val)
        {
            if (property.PropertyType == typeof(string) && !property.GetCustomAttributes(typeof(AllowInvalidCharactersAttribute), true).Any())
            {
                var isMultiline = property.GetCustomAttribute(typeof(MultilineAttribute), true) != null;
                if (val != null && connection.CharacterHandler.ContainsInvalidCharacter(val.ToString(), isMultiline))
                {
                    throw new InvalidDataFieldException(String.Format("Invalid character in field '{0}'.", property.Name));
                }
            }
        }

        /// <summary>
        /// The check applies only when exactly one RequiredFieldAttribute is found. A missing value
        /// means null, an empty string, or a linked Resource with a blank Id. Whitespace strings
        /// and value types such as an int of 0 pass, since they are non-null.
        /// </summary>
        private void CheckIsRequired(PropertyInfo property)
        {
            if (property.GetCustomAttributes(typeof(RequiredFieldAttribute), true).Count() == 1)
            {
                var val = property.GetValue(this, null);
                if (val == null)
                {
                    throw new InvalidDataFieldException(String.Format("'{0}' is a required field.", property.Name));
                }
                else if (property.PropertyType == typeof(string))
                {
                    if (val.ToString() == String.Empty)
                    {
                        throw new InvalidDataFieldException(String.Format("'{0}' is a required field.", property.Name));
                    }
                }
                else
                {
                    // A reference to a resource that has no Id yet counts as missing, because only
                    // the Id of a linked resource is sent.
                    if (val is Resource && String.IsNullOrEmpty(((Resource)val).Id))
                    {
                        throw new InvalidDataFieldException(String.Format("'{0}' is a required field.", property.Name));
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Turns "Property" or "Property.sub" keys into wire pairs named by the property's
        /// FieldNameAttribute. Properties lacking exactly one such attribute are silently skipped.
        /// Example: a property tagged "name" with key "Name.x" and value "a b" yields
        /// "name.x=a%20b". Only the first two dot segments are used.
        /// </summary>
        internal static string CreateUpdateByKeyString(System.Type resource, Dictionary<string, object> fieldsToUpdate)
        {
            var sb = new StringBuilder();
            foreach (string key in fieldsToUpdate.Keys)
            {
                var split = key.Split('.');

                // GetDeclaredProperty sees only the type's own members, and GetRuntimeProperty
                // adds inherited public ones. Unlike the static ValidateFields, an unknown name
                // throws here instead of being skipped.
                var prop = resource.GetTypeInfo().GetDeclaredProperty(split[0]) ?? resource.GetRuntimeProperty(split[0]);
                if (prop == null)
                {
                    throw new InvalidOperationException(string.Format("{0} is not a field on type {1}", split[0], resource.Name));
                }

                // The attributes are looked up with inherit set to true, so a FieldName declared
                // on an overridden base property also counts.
                var fieldNameAttribute = prop.GetCustomAttributes(typeof(FieldNameAttribute), true);
                if (fieldNameAttribute.Count() == 1)
                {
                    var attr = (FieldNameAttribute)fieldNameAttribute.First();

                    if (fieldsToUpdate[key] is Resource)
                    {
                        Resource res = fieldsToUpdate[key] as Resource;
                        // A linked Resource is sent by its Id, written unescaped.
                        sb.AppendFormat("{0}={1}&", attr.Name, res.Id);
                    }
                    else if (fieldsToUpdate[key] is List<ResourceAttribute>)
                    {
                        // Each attribute becomes its own "attributes.provider.name=value" pair,
                        // which ignores both the property's FieldName and any key suffix.
                        List<ResourceAttribute> attributes = fieldsToUpdate[key] as List<ResourceAttribute>;
                        foreach (ResourceAttribute a in attributes)
                        {
                            // A null Value throws NullReferenceException.
                            sb.AppendFormat("attributes.{0}.{1}={2}&", System.Uri.EscapeDataString(a.Provider), System.Uri.EscapeDataString(a.Name), System.Uri.EscapeDataString(a.Value.ToString()));
                        }
                        continue;
                    }
                    else
                    {
                        // A null value throws NullReferenceException at ToString().
                        sb.AppendFormat("{0}{1}={2}&", attr.Name, (split.Length > 1 ? "." + split[1] : ""), System.Uri.EscapeDataString(fieldsToUpdate[key].ToString()));
                    }
                }
            }
            // Every pair ends in '&', so only one trailing separator is trimmed off. An empty
            // dictionary gives an empty string.
            return sb.ToString().TrimEnd('&');
        }

        /// <summary>
        /// Posts a new record after a full validation. The body comes from the object's
        /// VariableString with its leading '&amp;' removed. The returned task completes once the
        /// HTTP task finishes, whether it succeeded or faulted, because the continuation hands the
        /// task itself to the BribeVexResponse constructor.
        /// </summary>
        public Task<BribeVexResponse> Add(IApiConnection connection)
        {
            if (!(this is IUpdatable))
            {
                throw new InvalidOperationException("The Add method is not supported on this object type.");
            }

            this.ValidateFields(connection);

            var tcs = new TaskCompletionSource<BribeVexResponse>();

            // Path is read from the runtime type, so each concrete subclass supplies its own
            // collection path.
            var path = ResourceFactory.Instance.GetStaticPropertyValue<string>(GetType(), "Path");
            // For example, a RestUrl of "base/", a Path of "assets" and an extension of "json"
            // give "base/assets.json".
            var url = $"{connection.RestUrl(GetType())}{path}.{connection.Serializer.Extension}";
            connection.HttpClient.Post(
                url,
                ((IUpdatable)this).VariableString().TrimStart('&'), 0, "application/x-www-form-urlencoded").ContinueWith(
                t =>
                {
                    tcs.SetResult(new BribeVexResponse(t, connection.Serializer, this));
                });

            return tcs.Task;
        }

        /// <summary>
        /// Posts the whole object to its by-Id URL. The Id is used as is and is not passed through
        /// ValidateId first.
        /// </summary>
        public Task<BribeVexResponse> Update(IApiConnection connection)
        {
            if (!(this is IUpdatable))
            {
                throw new InvalidOperationException("The Update method is not supported on this object type.");
            }

            ValidateFields(connection);

            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}.{connection.Serializer.Extension}";
            connection.HttpClient.Post(
                url,
                ((IUpdatable)this).VariableString().TrimStart('&'), 0, "application/x-www-form-urlencoded").ContinueWith(
                t =>
                {
                    tcs.SetResult(new BribeVexResponse(t, connection.Serializer, this));
                });

            return tcs.Task;
        }

        /// <summary>
        /// A partial update where both validation and the body are limited to the named properties.
        /// The names are C# property names, the same ones ValidateFields(connection, fields)
        /// matches.
        /// </summary>
        public Task<BribeVexResponse> Update(IApiConnection connection, params string[] fields)
        {
            if (!(this is IUpdatable))
            {
                throw new InvalidOperationException("The Update method is not supported on this object type.");
            }

            ValidateFields(connection, fields);

            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}.{connection.Serializer.Extension}";
            connection.HttpClient.Post(
                url,
                ((IUpdatable)this).VariableString(fields).TrimStart('&'), 0, "application/x-www-form-urlencoded").ContinueWith(t =>
                {
                    tcs.SetResult(new BribeVexResponse(t, connection.Serializer, this));
                });

            return tcs.Task;
        }

        /// <summary>
        /// Requires a non-blank Id and posts an empty body to ".../delete.ext". No instance is
        /// given to the response.
        /// </summary>
        public Task<BribeVexResponse> Delete(IApiConnection connection)
        {
            ValidateId();
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}/delete.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
                {
                    tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
                });

            return tcs.Task;
        }

        /// <summary>
        /// Needs no instance and does not check whether id is blank.
        /// </summary>
        public static Task<BribeVexResponse> DeleteById<T>(IApiConnection connection, string id) where T : Resource
        {
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdUrl<T>(id)}/delete.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
            });

            return tcs.Task;
        }

        /// <summary>
        /// The tuples are folded into a dictionary, so a repeated name keeps its last value.
        /// Nothing is validated. The body comes from CreateUpdateByKeyString, which leaves no
        /// leading '&amp;', so no TrimStart is needed.
        /// </summary>
        public static Task<BribeVexResponse> UpdateById<T>(IApiConnection connection, string Id, List<Tuple<string, object>> fieldsToUpdate) where T : Resource, IUpdatable
        {
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var fields  = new Dictionary<string, object>();
            foreach (var field in fieldsToUpdate)
            {
                fields[field.Item1] = field.Item2;
            }


            connection.HttpClient.Post(connection.CreateByIdUrl<T>(Id) + "." + connection.Serializer.Extension,
                CreateUpdateByKeyString(typeof(T), fields), 0, "application/x-www-form-urlencoded").ContinueWith(t =>
                {
                    tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
                });

            return tcs.Task;
        }

        /// <summary>
        /// The body is built from this instance's named properties, but the URL uses T and the Id
        /// argument. The values of this object are therefore written to the record with that Id.
        /// The cast throws InvalidCastException when this is not IUpdatable.
        /// </summary>
        public Task<BribeVexResponse> UpdateById<T>(IApiConnection connection, string Id, List<string> fieldsToUpdate) where T : Resource, IUpdatable
        {
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            connection.HttpClient.Post(connection.CreateByIdUrl<T>(Id) + "." + connection.Serializer.Extension,
                ((IUpdatable)this).VariableString(fieldsToUpdate.ToArray()).TrimStart('&'), 0, "application/x-www-form-urlencoded").ContinueWith(t =>
                    {
                        tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
                    });

            return tcs.Task;
        }

        /// <summary>
        /// Requires IActivatable and a non-blank Id, then posts an empty body to
        /// ".../activate.ext".
        /// </summary>
        public Task<BribeVexResponse> Activate(IApiConnection connection)
        {
            if (!(this is IActivatable))
            {
                throw new InvalidOperationException("The Activate method is not supported on this object type.");
            }
            ValidateId();
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}/activate.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
            });

            return tcs.Task;
        }

        /// <summary>
        /// The static form takes only an id, which is not checked for blank.
        /// </summary>
        public static Task<BribeVexResponse> ActivateById<T>(IApiConnection connection, string id) where T : Resource, IActivatable
        {
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdUrl<T>(id)}/activate.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
            });

            return tcs.Task;
        }

        /// <summary>
        /// Mirrors Activate but posts to ".../inactivate.ext".
        /// </summary>
        public Task<BribeVexResponse> Inactivate(IApiConnection connection)
        {
            if (!(this is IActivatable))
            {
                throw new InvalidOperationException("The Inactivate method is not supported on this object type.");
            }
            ValidateId();
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}/inactivate.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
            });

            return tcs.Task;
        }

        /// <summary>
        /// The static form of Inactivate, with the same unchecked id as ActivateById.
        /// </summary>
        public static Task<BribeVexResponse> InactivateById<T>(IApiConnection connection, string id) where T : Resource, IActivatable
        {
            var tcs = new TaskCompletionSource<BribeVexResponse>();

            var url = $"{connection.CreateByIdUrl<T>(id)}/inactivate.{connection.Serializer.Extension}";
            connection.HttpClient.Post(url, string.Empty, 0, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                tcs.SetResult(new BribeVexResponse(t, connection.Serializer));
            });

            return tcs.Task;
        }

        #region LoadAll

        /// <summary>
        /// Loads every page of the collection. When convention is null, a new
        /// ApiCollectionConvention&lt;T&gt;.Default is used. The paging below modifies the
        /// convention, so a convention passed in has its FirstResult and Limit changed.
        /// </summary>
        public static Task<BribeVexDataListResponse<T>> LoadAll<T>(
            IApiConnection connection, ApiCollectionConvention<T> convention = null) where T : Resource
        {
            var type = typeof(T);
            var path = ResourceFactory.Instance.GetStaticPropertyValue<string>(type, "Path");

            if (convention == null)
            {
                convention = ApiCollectionConvention<T>.Default;
            }

            // The query string comes from the convention, so the paging values changed in LoadList
            // shape the next URL that this method builds.
            var url = $"{connection.RestUrl(type)}{path}.{connection.Serializer.Extension}?{convention.GetApiString()}";
            return LoadList(connection, url, convention);
        }

        /// <summary>
        /// Fetches one page, decides whether more are needed, and if so calls LoadAll again with
        /// the advanced convention. The first page's response object is returned holding the Data
        /// of every page.
        /// </summary>
        protected static Task<BribeVexDataListResponse<T>> LoadList<T>(IApiConnection connection, string url, ApiCollectionConvention<T> convention) where T : Resource
        {
            var tcs = new TaskCompletionSource<BribeVexDataListResponse<T>>();

            connection.HttpClient.Get(url).ContinueWith(t =>
            {
                var response = new BribeVexDataListResponse<T>(t, connection.Serializer);
                // The server-reported limit wins, and the convention's own ResponseLimit is used
                // only when the server reports 0.
                var responseLimit = response.ResponseLimit != 0 ? response.ResponseLimit : convention.ResponseLimit;
                // For example, with FirstResult 0, a limit of 100 and TotalCount 250, pages start
                // at 0, 100 and 200. The page at 200 gives a lastResult of 300, which is at least
                // 250, so loading stops after three requests.
                var lastResult = response.FirstResult + responseLimit;

                // Stops model loading if the response fails, we've passed the total objects, or if we've passed the user defined limit.
                if (!response.Success || lastResult >= response.TotalCount || (convention.Limit > -1 && lastResult >= convention.Limit))
                {
                    tcs.SetResult(response);
                    return;
                }

                // FirstResult is stored as a string, so it is converted back with To<int>() below.
                convention.FirstResult = (response.FirstResult + responseLimit).ToString();

                //Updates the limit if the next query goes higher than the overall query limit.
                if (convention.Limit > -1 && convention.Limit - convention.FirstResult.To<int>() < convention.PageSize)
                {
                    // For example, with Limit 250 and PageSize 100, Limit stays 250 after the
                    // first page (250-100=150). After the second page FirstResult is 200 and
                    // 250-200=50 is below 100, so Limit becomes 50.
                    convention.Limit = convention.Limit - convention.FirstResult.To<int>();
                }

                // Reports the current page's item count and the total before the next request is
                // sent.
                connection.ApiPageRetrieved(new ApiPagingEventArgs(response.Data.Count, response.TotalCount, typeof(T)));
                // Each further page nests one more continuation, and each level's results are
                // merged back into the page above it.
                LoadAll(connection, convention).ContinueWith((cont) =>
                {
                    // On success, append results.
                    if (cont.Result.Success)
                    {
                        // The later pages are appended to the first page's list, so callers see a
                        // single combined Data list.
                        response.Data.AddRange(cont.Result.Data);
                    }
                    // Otherwise capture the error information.
                    else
                    {
                        // Pages already loaded stay in Data, and only the error details of the
                        // failed page are copied over.
                        response.Exception = cont.Result.Exception;
                        response.HttpCode = cont.Result.HttpCode;
                    }

                    tcs.SetResult(response);
                });
            });

            return tcs.Task;
        }

        #endregion

        #region UpdateTelemetry

        /// <summary>
        /// Posts a single telemetry reading. The date and unit are optional, and an empty or null
        /// unit is left out.
        /// </summary>
        public static Task<BribeVexResponse> UpdateTelemetryById<T>(IApiConnection connection, string id, string telemetryTypeId,
            decimal value, string telemetryUnitId = null, ApiDateTime dateTime = null) where T : Resource, ITelemetry
        {
            if (dateTime != null)
            {
                // The connection's version is assigned before dateTime.ToString() is called in the
                // body below.
                dateTime.BribeVexVersion = connection.GetBribeVexVersion();
            }

            // value.ToString() uses the current culture, unlike Move, which formats its numbers as
            // invariant. For example, a type id "t1" and a value of 2.5 give
            // "telemetry-type=t1&value=2.5", with date-read and telemetry-unit added only when
            // present.
            var qs = $"telemetry-type={System.Uri.EscapeDataString(telemetryTypeId)}&value={System.Uri.EscapeDataString(value.ToString())}{(dateTime != null ? $"&date-read={System.Uri.EscapeDataString(dateTime.ToString())}" : string.Empty)}{(!String.IsNullOrEmpty(telemetryUnitId) ? $"&telemetry-unit={System.Uri.EscapeDataString(telemetryUnitId)}" : string.Empty)}";
            var url = $"{connection.CreateByIdUrl<T>(id)}/update-telemetry.{connection.Serializer.Extension}";

            // The task from connection.Post is returned directly, with no TaskCompletionSource
            // wrapping it.
            return connection.Post(url, qs);
        }

        #endregion

        #region Move

        /// <summary>
        /// Every argument is optional, and an empty body is posted when none is given. Map
        /// coordinates are sent only when mapId is set. mapId is sent without escaping, and x and y
        /// use the invariant number format. A null y is sent as an empty value.
        /// </summary>
        public Task<BribeVexResponse> Move(IApiConnection connection, string newLocationId, ApiDateTime dateMoved = null, string mapId = null, float x = 0, float? y = 0)
        {
            if (!(this is IMovable))
            {
                throw new InvalidOperationException("The Move method is not supported on this object type.");
            }

            // Each present option adds one fragment, and the fragments are joined with '&'.
            var qsParams = new List<string>();

            // A null or empty location is simply left out of the body.
            if (!String.IsNullOrEmpty(newLocationId))
            {
                qsParams.Add($"new-location={System.Uri.EscapeDataString(newLocationId)}");
            }


            if (dateMoved != null)
            {
                // The version is assigned before ToString() formats the date.
                dateMoved.BribeVexVersion = connection.GetBribeVexVersion();
                qsParams.Add($"date-moved={System.Uri.EscapeDataString(dateMoved.ToString())}");
            }

            if (mapId != null)
                qsParams.Add(FormattableString.Invariant($"map={mapId}&x-position={x}&y-position={y}"));

            var qs = qsParams.Count == 0 ? string.Empty : string.Join("&", qsParams);
            var url = $"{connection.CreateByIdTypeUrl(GetType(), this.Id)}/move.{connection.Serializer.Extension}";

            return connection.Post(url, qs);
        }

        /// <summary>
        /// Builds the same body as Move, but gets the URL from T and id. The IMovable requirement
        /// is enforced by the type constraint instead of a runtime check.
        /// </summary>
        public static Task<BribeVexResponse> MoveById<T>(IApiConnection connection, string id, string newLocationId, ApiDateTime dateMoved = null, string mapId = null, float x = 0, float? y = 0) where T : Resource, IMovable
        {
            var qsParams = new List<string>();

            if (!String.IsNullOrEmpty(newLocationId))
            {
                qsParams.Add($"new-location={System.Uri.EscapeDataString(newLocationId)}");
            }

            if (dateMoved != null)
            {
                dateMoved.BribeVexVersion = connection.GetBribeVexVersion();
                qsParams.Add($"date-moved={System.Uri.EscapeDataString(dateMoved.ToString())}");
            }

            if (mapId != null)
                qsParams.Add(FormattableString.Invariant($"map={mapId}&x-position={x}&y-position={y}"));

            var qs = qsParams.Count == 0 ? string.Empty : string.Join("&", qsParams);
            var url = $"{connection.CreateByIdUrl<T>(id)}/move.{connection.Serializer.Extension}";

            return connection.Post(url, qs);

        }

        #endregion

        #region Count

        /// <summary>
        /// Asks for a single Id-only, unsorted row and reads TotalCount from the reply. This
        /// changes the caller's convention (a new default when none is passed), so reusing it for
        /// a real load afterwards returns only one row.
        /// </summary>
        public static Task<int> GetCount<T>(IApiConnection connection, ApiCollectionConvention<T> convention = null) where T : Resource
        {
            if (convention == null)
            {
                convention = ApiCollectionConvention<T>.Default;
            }
            
            // Make this a simple request.
            convention.Limit = 1;
            convention.SetSelectFields("Id");
            convention.FirstResult = string.Empty;
            convention.ClearSorts();
            convention.ClearExpandFields();
            var tcs = new TaskCompletionSource<int>();
            // With Limit 1, LoadList stops after the first page once that page's FirstResult plus
            // its response limit reaches 1.
            LoadAll(connection, convention).ContinueWith(t =>
            {
                // TotalCount is returned even from a failed response, with no check on Success.
                tcs.SetResult(t.Result.TotalCount);
            });
            return tcs.Task;
        }

        #endregion
    }
}
