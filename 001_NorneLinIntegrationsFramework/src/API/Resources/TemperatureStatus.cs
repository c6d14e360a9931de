using System.Threading.Tasks;

namespace NorneLin.Integrations.Framework.API.Resources
{
    /// <summary>
    /// A temperature status resource. The four fixed statuses below can be loaded from the API by
    /// Id or built locally without any call.
    /// </summary>
    [ElementType("temperature-status")]
    [System.Serializable]
    public class TemperatureStatus : Resource
    {
        /// <summary>
        /// Retrieve a <see cref="BribeVexDataResponse{T}"/> of the optimal <see cref="TemperatureStatus"/>.
        /// </summary>
        /// <param name="connection">The <see cref="IApiConnection"/> used for calls.</param>
        /// <param name="convention">Optional API convention.</param>
        /// <returns>A <see cref="BribeVexDataResponse{T}"/> of <see cref="Task{TResult}"/> using <see cref="TemperatureStatus"/> as the Result.</returns>
        public static Task<BribeVexDataResponse<TemperatureStatus>> LoadOptimal(IApiConnection connection, ApiCollectionConvention<TemperatureStatus> convention = null)
        {
            // Loads the status with Id "optimal"; the Id must match the Id used by the Optimal
            // property.
            return Load<TemperatureStatus>(connection, "optimal", convention);
        }

        /// <summary>
        /// Loads the status with Id "out-of-compliance" from the API.
        /// </summary>
        public static Task<BribeVexDataResponse<TemperatureStatus>> LoadOutOfCompliance(IApiConnection connection, ApiCollectionConvention<TemperatureStatus> convention = null)
        {
            return Load<TemperatureStatus>(connection, "out-of-compliance", convention);
        }

        /// <summary>
        /// Loads the status with Id "types-must-be-configured-in-admin" from the API.
        /// </summary>
        public static Task<BribeVexDataResponse<TemperatureStatus>> LoadTypesMustBeConfiguredInAdmin(IApiConnection connection, ApiCollectionConvention<TemperatureStatus> convention = null)
        {
            return Load<TemperatureStatus>(connection, "types-must-be-configured-in-admin", convention);
        }

        /// <summary>
        /// Loads the status with Id "within-tolerance-range" from the API.
        /// </summary>
        public static Task<BribeVexDataResponse<TemperatureStatus>> LoadWithinToleranceRange(IApiConnection connection, ApiCollectionConvention<TemperatureStatus> convention = null)
        {
            return Load<TemperatureStatus>(connection, "within-tolerance-range", convention);
        }

        #region Properties

        /// <summary>
        /// Gets the <see cref="TemperatureStatus" /> name.
        /// </summary>
        /// <value>
        /// The name of the <see cref="TemperatureStatus" />.
        /// </value>
        [FieldName("name")]
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the image URL for the status.
        /// </summary>
        /// <value>
        /// The image path.
        /// </value>
        [FieldName("path")]
        public string ImagePath { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Protected so that instances come from deserialization, the resource factory or the
        /// static presets.
        /// </summary>
        protected TemperatureStatus() { }

        /// <summary>
        /// Relative API path for temperature statuses.
        /// </summary>
        internal static string Path
        {
            get
            {
                return "temperature-statuses";
            }
        }

        #endregion


        #region StaticProperties


        /// <summary>
        /// Returns the Optimal Temperature status.
        /// </summary>
        /// <value>
        /// The optimal <see cref="TemperatureStatus"/>.
        /// </value>
        public static TemperatureStatus Optimal
        { get { return new TemperatureStatus { Id = "optimal", Name = "Optimal", ImagePath = "/images/StatusGreen24.gif" }; } }

        /// <summary>
        /// Returns the Out of Compliance Temperature status.
        /// </summary>
        /// <value>
        /// The out of compliance <see cref="TemperatureStatus"/>.
        /// </value>
        public static TemperatureStatus OutOfCompliance
        { get { return new TemperatureStatus { Id = "out-of-compliance", Name = "Out of Compliance", ImagePath = "/images/StatusRed24.gif" }; } }

        /// <summary>
        /// Returns the Types Must Be Configured In Admin Temperature status.
        /// </summary>
        /// <value>
        /// The types must be configured in admin <see cref="TemperatureStatus"/>.
        /// </value>
        public static TemperatureStatus TypesMustBeConfiguredInAdmin
        { get { return new TemperatureStatus { Id = "types-must-be-configured-in-admin", Name = "Types must be configured in admin", ImagePath = "/images/StatusDeepYellow24.gif" }; } }

        /// <summary>
        /// Returns the Within Tolerance Range Temperature status.
        /// </summary>
        /// <value>
        /// The within tolerance range <see cref="TemperatureStatus"/>.
        /// </value>
        public static TemperatureStatus WithinToleranceRange
        { get { return new TemperatureStatus { Id = "within-tolerance-range", Name = "Within Tolerance Range", ImagePath = "/images/StatusYellow24.gif" }; } }

        #endregion

        #region overrides

        /// <summary>
        /// Returns the <see cref="TemperatureStatus"/> just as a string.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the <see cref="TemperatureStatus"/>.</returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion

    }
}
