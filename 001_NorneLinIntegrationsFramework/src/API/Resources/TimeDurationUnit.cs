using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// Time duration unit.
    /// </summary>
    [ElementType("time-duration-unit")]
    [System.Serializable]
    public class TimeDurationUnit : Resource
    {
        /// <summary>
        /// Gets the name for the duration unit <see cref="TimeDurationUnit" />.
        /// </summary>
        [FieldName("name")]
        public string Name { get; protected set; }

        #region Constructor

        /// <summary>
        /// Protected so that instances come from loading, the factory or the static presets below.
        /// </summary>
        protected TimeDurationUnit() { }

        /// <summary>
        /// Relative API path for time duration units.
        /// </summary>
        internal static string Path
        {
            get
            {
                return "time-duration-units";
            }
        }

        #endregion

        #region Static Load Methods


        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "days".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadDays(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Passes the string "days" as the Id to load; the Days preset below uses a different
            // Id value, so the two are not interchangeable as lookup keys.
            return Load<TimeDurationUnit>(connection, "days", convention);
        }

        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "hours".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadHours(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Loads by the string Id "hours", not by the Id held by the Hours preset.
            return Load<TimeDurationUnit>(connection, "hours", convention);
        }

        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "minutes".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadMinutes(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Loads by the string Id "minutes".
            return Load<TimeDurationUnit>(connection, "minutes", convention);
        }

        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "months".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadMonths(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Loads by the string Id "months".
            return Load<TimeDurationUnit>(connection, "months", convention);
        }

        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "weeks".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadWeeks(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Loads by the string Id "weeks".
            return Load<TimeDurationUnit>(connection, "weeks", convention);
        }

        /// <summary>
        /// Load the <see cref="BribeVexDataResponse{T}"/> <see cref="TimeDurationUnit"/> of type "years".
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for making the call.</param>
        /// <param name="convention">The <see cref="ApiCollectionConvention{T}"/> used for making the call.</param>
        /// <returns>The <see cref="Task{TResult}"/> where TResult is <see cref="BribeVexDataResponse{T}"/> of <see cref="TimeDurationUnit"/>.</returns>
        public static Task<BribeVexDataResponse<TimeDurationUnit>> LoadYears(IApiConnection connection, ApiCollectionConvention<TimeDurationUnit> convention = null)
        {
            // Loads by the string Id "years".
            return Load<TimeDurationUnit>(connection, "years", convention);
        }


        #endregion

        #region StaticProperties

        /// <summary>
        /// Gets the time duration unit of "days".
        /// </summary>        
        /// <value>
        /// The days <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Days { get { return new TimeDurationUnit { Id = "Bxf", Name = "days" }; } }

        /// <summary>
        /// Gets the time duration unit of "hours".
        /// </summary>        
        /// <value>
        /// The hours <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Hours { get { return new TimeDurationUnit { Id = "Bxd", Name = "hours" }; } }

        /// <summary>
        /// Gets the time duration unit of "minute".
        /// </summary>        
        /// <value>
        /// The minutes <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Minutes { get { return new TimeDurationUnit { Id = "Bxc", Name = "minutes" }; } }

        /// <summary>
        /// Gets the time duration unit of "months".
        /// </summary>        
        /// <value>
        /// The months <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Months { get { return new TimeDurationUnit { Id = "Bxh", Name = "months" }; } }

        /// <summary>
        /// Gets the time duration unit of "weeks".
        /// </summary>        
        /// <value>
        /// The weeks <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Weeks { get { return new TimeDurationUnit { Id = "Bxg", Name = "weeks" }; } }

        /// <summary>
        /// Gets the time duration unit of "years".
        /// </summary>        
        /// <value>
        /// The years <see cref="TimeDurationUnit"/>.
        /// </value>
        public static TimeDurationUnit Years { get { return new TimeDurationUnit { Id = "Bxj", Name = "years" }; } }


        #endregion


        #region ToString
        /// <summary>
        /// Returns the <see cref="TimeDurationUnit"/> just as a string.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the <see cref="TimeDurationUnit"/>.</returns>
        public override string ToString()
        {
            // Null when Name was never set.
            return Name;
        }

        #endregion
    }
}
