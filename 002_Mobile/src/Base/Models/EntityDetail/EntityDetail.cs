/*
 * Copies the fields of an Entity into bindable properties for detail screens and serves as the
 * base of the type-specific detail models. Assigning Photo starts an asynchronous load that fills
 * PhotoImageSource later, so the image can arrive after the constructor has returned. Distance,
 * the battery strings and IsPatientVisit are plain properties that never raise change
 * notifications.
 */
using System;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Mobile.Base.Models.EntityDetail
{
    public class EntityDetail : BindableBase
    {
        private string id;
        private string name;
        private string shortName;
        private string elementType;
        private Location currentLocation;
        private EntityStatus status;
        private EntityType type;
        private MapPosition mapPosition;
        private BinaryData photo;
        private Xamarin.Forms.ImageSource photoImageSource;
        private NorneLin.Integrations.Framework.API.BribeVexList<NorneLin.Integrations.Framework.API.Resources.Sensor> sensors;

        /// <summary>
        /// Set once in the constructor from the runtime type of the source entity.
        /// </summary>
        public bool IsPatientVisit { get; private set; }

        /// <summary>
        /// Starts at Double.MaxValue, so an entity with no measured distance compares as farther
        /// than any measured one.
        /// </summary>
        public double Distance { get; set; }

        /// <summary>
        /// Plain auto-properties: assigning them after binding does not raise PropertyChanged.
        /// </summary>
        public string BatteryIcon { get; set; }
        public string BatteryIconColor { get; set; }

        #region Properties

        public string Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public string Name
        {
            get => name;
            set => SetProperty(ref name, value);
        }

        public string ShortName
        {
            get => shortName;
            set => SetProperty(ref shortName, value);
        }

        public string ElementType
        {
            get => elementType;
            set => SetProperty(ref elementType, value);
        }

        public Location CurrentLocation
        {
            get => currentLocation;
            set => SetProperty(ref currentLocation, value);
        }

        public EntityStatus Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        public EntityType Type
        {
            get => type;
            set => SetProperty(ref type, value);
        }

        public MapPosition MapPosition
        {
            get => mapPosition;
            set => SetProperty(ref mapPosition, value);
        }

        public BinaryData Photo
        {
            get => photo;
            // The setter starts LoadPhotoImageAsync without awaiting it and returns immediately,
            // and PhotoImageSource changes when the load completes. The load starts on every
            // assignment, even when SetProperty found the value unchanged.
            set
            {
                SetProperty(ref photo, value);
                LoadPhotoImageAsync();
            }
        }

        public BribeVexList<Sensor> Sensors
        {
            get => sensors;
            set => SetProperty(ref sensors, value);
        }
        #endregion

        public EntityDetail(Entity entity)
        {
            Id = entity.Id;
            Name = entity.Name;
            ShortName = entity.ShortName;
            ElementType = entity.ElementType;
            CurrentLocation = entity.CurrentLocation;
            Status = entity.Status;
            Type = entity.Type;
            MapPosition = entity.MapPosition;
            // Assigning Photo here already starts the image load while the constructor is still
            // running.
            Photo = entity.Photo;

            // The is test also matches any type derived from PatientVisit.
            IsPatientVisit = entity is PatientVisit;
            // The maximum value acts as the "not yet measured" value until a caller sets a real
            // distance.
            Distance = Double.MaxValue;

            Sensors = entity.Sensors;
        }

        /// <summary>
        /// A null Status or Type leaves its side empty, e.g. Status "Available" with no Type gives
        /// "Available | ". This value is not re-announced when Status or Type changes.
        /// </summary>
        public string FormattedStatusType => $"{Status?.Name} | {Type?.Name}";

        #region Photo Image Source

        public Xamarin.Forms.ImageSource PhotoImageSource
        {
            get => photoImageSource;
            set => SetProperty(ref photoImageSource, value);
        }

        public async Task LoadPhotoImageAsync()
        {
            // Passes a null id when there is no photo, and the result replaces any previous image
            // source.
            PhotoImageSource = await BinaryDataService.Instance.LoadBinaryDataImage(Photo?.Id);
        }
        #endregion
    }
}
