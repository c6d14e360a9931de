/*
 * Backs the detail page for one tracked entity. On navigation it reads the entity id, type and
 * template properties from the parameters, then fetches the entity, its map image, the map's
 * location and the staff positions one after another. Results are exposed as bindable properties:
 * the type flags and Title come from the detail class the entity was wrapped in, and three raw
 * JSON strings are kept alongside for the view. Each lookup falls back to an empty JSON object or
 * a placeholder equipment detail when its input is blank or its request fails. When the entity has
 * a map position and no virtual-tag sensor, MapDataUpdated is raised once loading has finished.
 */
using Mobile.Base.Models;
using NorneLin.Integrations.Framework.API;
using NorneLin.Integrations.Framework.API.Resources;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Xamarin.Forms;
using Mobile.Base.Models.EntityDetail;

namespace Mobile.Base.ViewModels
{
	public class EntityDetailPageViewModel : BaseViewModel, IInitializeAsync
	{
		private readonly INavigationService _navigationService;

		public delegate void MapDataUpdatedEvent(object sender, EventArgs args);

		/// <summary>
		/// Raised at most once per InitializeAsync, after loading has completed and ShowLoading is
		/// cleared, and only when ShowMap came out true, so subscribers can read the JSON
		/// properties at that point.
		/// </summary>
		public event MapDataUpdatedEvent MapDataUpdated;

		// ==========
		// = Fields =
		// ==========

		private bool isEquipment;
		private bool isPatientVisit;
		private bool isStaff;
		private bool isSupply;
		private bool showMap;
		private string title;
		private string formattedStatusType;
		private string mapImageData;
		private ITemplateProperties templateProperties;
		private EntityDetail entityDetails;
		/// <summary>
		/// Raw response body of the entity request, or "{}" when nothing was loaded; set together
		/// with EntityDetails.
		/// </summary>
		private string entityDetailsJson;
		/// <summary>
		/// Raw JSON for the map's location and for the staff collection; each is "{}" when its
		/// lookup is skipped or fails.
		/// </summary>
		private string searchLocationJson;
		private string staffLocationJson;

		// ===============================
		// = Navigation Command Properties
		// ===============================

		public DelegateCommand BackCommand => new DelegateCommand(async () =>
		{
			// A new command instance is built on every read of BackCommand; navigation goes
			// through AllowOneAction rather than calling CloseAsync directly, so the base class's
			// action guard applies.
			await AllowOneAction(CloseAsync);
		});

		// ====================
		// = Mvvm Constructor =
		// ====================

		public EntityDetailPageViewModel(INavigationService navigationService, IAuthService authService, IMapService mapService)
		{
			_navigationService = navigationService;
			AuthService = authService;
			MapService = mapService;
		}

		// =======================
		// = Private Properties =
		// =======================

		private string EntityId { get; set; }
		private string EntityType { get; set; }
		private IMapService MapService { get; set; }

		// ====================
		// = Public Properties
		// ====================

		public string MapImageData
		{
			get => mapImageData;
			set => SetProperty(ref mapImageData, value);
		}

		public bool IsEquipment
		{
			get => isEquipment;
			set => SetProperty(ref isEquipment, value);
		}

		public bool IsPatientVisit
		{
			get => isPatientVisit;
			set => SetProperty(ref isPatientVisit, value);
		}

		public bool IsStaff
		{
			get => isStaff;
			set => SetProperty(ref isStaff, value);
		}

		public bool IsSupply
		{
			get => isSupply;
			set => SetProperty(ref isSupply, value);
		}

		public bool ShowMap
		{
			get => showMap;
			set => SetProperty(ref showMap, value);
		}

		public string Title
		{
			get => title;
			set => SetProperty(ref title, value);
		}

		public string FormattedStatusType
		{
			get => formattedStatusType;
			set => SetProperty(ref formattedStatusType, value);
		}

		public ITemplateProperties TemplateProperties
		{
			get => templateProperties;
			set => SetProperty(ref templateProperties, value);
		}

		public EntityDetail EntityDetails
		{
			get => entityDetails;
			set => SetProperty(ref entityDetails, value);
		}

		public string EntityDetailsJson
		{
			get => entityDetailsJson;
			set => SetProperty(ref entityDetailsJson, value);
		}

		public string SearchLocationJson
		{
			get => searchLocationJson;
			set => SetProperty(ref searchLocationJson, value);
		}

		public string StaffLocationJson
		{
			get => staffLocationJson;
			set => SetProperty(ref staffLocationJson, value);
		}

		// ===========================
		// = Navigation Methods
		// ===========================

		public async Task InitializeAsync(INavigationParameters parameters)
		{
			// Held true for the whole load so AllowOneAction-guarded commands such as Back wait
			// until every request has finished; cleared in the finally even if a step throws.
			blockActions = true;

			if (parameters.TryGetValue(NavigationParams.EntityId, out string entityId))
			{
				EntityId = entityId;
			}

			if (parameters.TryGetValue(NavigationParams.EntityType, out string entityType))
			{
				EntityType = entityType;
			}

			if (parameters.TryGetValue(NavigationParams.TemplateProperties, out ITemplateProperties templateProperties))
			{
				TemplateProperties = templateProperties;
			}

			// TemplateProperties must be non-null here, either supplied under the
			// templateProperties key or set earlier, because this line sits outside the try.
			TemplateProperties.ShowLoading = true;

			try
			{
				// The entity must load first, because the map image and search location requests
				// below take their ids from EntityDetails.MapPosition.
				await LoadEntityAsync(EntityType, EntityId);

				MapImageData = await MapService.LoadMapImage(EntityDetails?.MapPosition?.Map?.Image?.Id);

				SearchLocationJson = await LoadSearchLocationJson(EntityDetails?.MapPosition?.Map?.Location?.Id);

				// Staff positions are fetched for the staff collection as a whole, whichever
				// entity is shown.
				StaffLocationJson = await LoadStaffLocationJson();

				FormattedStatusType = FormatStatusType(EntityDetails?.Status.Name, EntityDetails?.Type.Name);

				IsEquipment = EntityDetails is EquipmentDetail;
				IsPatientVisit = EntityDetails is PatientVisitDetail;
				IsStaff = EntityDetails is StaffDetail;
				IsSupply = EntityDetails is SupplyDetail;

				// The map is shown only when the entity has a map position and none of its sensors
				// reports the provider "virtual-tag". For example, a tag with a map position and
				// one virtual-tag sensor still gets ShowMap false.
				ShowMap = EntityDetails.MapPosition != null
					&& !EntityDetails.Sensors.Any(x => x.Provider == "virtual-tag");

				// Patient visits are titled by ShortName; every other type, including the
				// placeholder, uses Name.
				if (EntityDetails is PatientVisitDetail)
				{
					Title = EntityDetails.ShortName;
				}
				else
				{
					Title = EntityDetails.Name;
				}
			}
			finally
			{
				TemplateProperties.ShowLoading = false;

				blockActions = false;
			}

			// Reached only when the try completed, since an exception leaves the method after the
			// finally runs; the event therefore fires after ShowLoading is false.
			if (ShowMap)
			{
				OnMapDataUpdated();
			}
		}

		/// <summary>
		/// Keys callers must use in the navigation parameters. EntityId and EntityType are read as
		/// strings and TemplateProperties as ITemplateProperties; a missing key leaves the existing
		/// property value unchanged.
		/// </summary>
		public static class NavigationParams
		{
			public const string EntityId = "entityId";
			public const string EntityType = "entityType";
			public const string TemplateProperties = "templateProperties";
		}

		private void OnMapDataUpdated()
		{
			MapDataUpdated?.Invoke(this, EventArgs.Empty);
		}

		private async Task CloseAsync()
		{
			await _navigationService.GoBackAsync();
		}

		/// <summary>
		/// string.Format writes a null argument as empty text, so a missing status name gives " |
		/// Pump" rather than throwing. With both present, "Available" and "Pump" give "Available |
		/// Pump".
		/// </summary>
		public string FormatStatusType(string name, string type)
		{
			return string.Format("{0} | {1}", name, type);
		}

		// ==========================
		// = Service Helper Methods =
		// ==========================

		private async Task LoadEntityAsync(string entityType, string entityId)
		{
			// A blank type or id skips the request entirely and installs a placeholder detail
			// wrapping an empty Equipment, so InitializeAsync still has an object to read.
			if (string.IsNullOrWhiteSpace(entityType) || string.IsNullOrWhiteSpace(entityId))
			{
				EntityDetails = new EntityDetail(new Equipment());
				EntityDetailsJson = "{}";
				return;
			}

			var entityConvention = ApiCollectionConvention<Entity>.Default;
			// Base field list requested for every entity type; the branches below append the
			// fields specific to each detail class.
			entityConvention.SelectString = "id,elementType,shortName,elementType,currentLocation.name,type.name,status.name,photo.id,photo.uri,notes,mapPosition.X,mapPosition.Y,mapPosition.map.id,mapPosition.map.scale,mapPosition.map.scaleX,mapPosition.map.scaleY,mapPosition.map.image.id,mapPosition.map.location.id,mapPosition.map.image.height,mapPosition.map.image.width, sensors.battery-state,sensors.provider";
			entityConvention.UseEncodedIds = false;

			// Type matching is exact and case-sensitive. An unrecognised type keeps only the base
			// fields, and the load still goes ahead.
			if (string.Equals("equipment", entityType))
			{
				entityConvention.SelectString += ",name,manufacturer,model,serialNumber,fixedAssetNumber,owner,serviceStatus.name";
			}
			else if (string.Equals("patient-visit", entityType))
			{
				entityConvention.SelectString += ",patient.masterPatientIndex";
			}
			else if (string.Equals("staff", entityType))
			{
				entityConvention.SelectString += ",name,primaryLocation.name,pagerNumber,email,phoneEmail,cellphoneEmail,primaryCommunicationMethod.name,externalReferences";
			}
			else if (string.Equals("supply", entityType))
			{
				entityConvention.SelectString += ",name";
			}

			var response = await ResourceBasic.Load<Entity>(AuthService.ApiConnection, entityId, entityConvention);

			// The detail wrapper is chosen from the runtime type of the returned data, not from
			// entityType. If the data is none of the four types, EntityDetails keeps its previous
			// value while EntityDetailsJson is still replaced.
			if (response.Success)
			{
				if (response.Data is Equipment equipment)
				{
					EntityDetails = new EquipmentDetail(equipment);
				}
				else if (response.Data is PatientVisit patientVisit)
				{
					EntityDetails = new PatientVisitDetail(patientVisit);
				}
				else if (response.Data is Staff staff)
				{
					EntityDetails = new StaffDetail(staff);
				}
				else if (response.Data is Supply supply)
				{
					EntityDetails = new SupplyDetail(supply);
				}

				EntityDetailsJson = response.Content;
			}
			else
			{
				// Failure is reported through a DisplayAlert message on MessagingCenter. The same
				// placeholder as in the blank-input case is then installed, so the page can still
				// render.
				MessagingCenter.Send<EntityDetailPageViewModel, (string, string, string)>(this, "DisplayAlert", ("Error", "Failed to retrieve item details.", "OK"));
				EntityDetails = new EntityDetail(new Equipment());
				EntityDetailsJson = "{}";
			}
		}

		public async Task<string> LoadSearchLocationJson(string locationId)
		{
			// A blank id, as when the entity has no map location, returns "{}" without a request.
			// A failed request does the same, so callers always receive a JSON object string.
			if (!string.IsNullOrWhiteSpace(locationId))
			{
				var convention = ApiCollectionConvention<Location>.Default;
				convention.SelectString = "locationLevel.name,mapLocation.id,mapLocation.image.uri,mapLocation.image.width,mapLocation.image.height";
				convention.UseEncodedIds = false;

				var response = await ResourceBasic.Load<Location>(AuthService.ApiConnection, locationId, convention);

				if (response.Success)
				{
					return response.Content;
				}
				else
				{
					return "{}";
				}
			}
			else
			{
				return "{}";
			}
		}

		public async Task<string> LoadStaffLocationJson()
		{
			var convention = ApiCollectionConvention<Staff>.Default;
			convention.SelectString = "name,mapPosition.x,mapPosition.y,mapPosition.map.id,mapPosition.map.name,mapPosition.map.scale,mapPosition.map.scaleX,mapPosition.map.scaleY,mapPosition.map.image.height,mapPosition.map.location.id,mapPosition.map.location.name,mapPosition.map.location.locationLevel.name,mapPosition.map.location.mapLocation.image.id";
			convention.UseEncodedIds = false;

			// Loads through Staff.LoadByRequest with no id, selecting each staff member's map and
			// location fields; any failure yields "{}".
			var response = await Staff.LoadByRequest(AuthService.ApiConnection, convention);

			if (response.Success)
			{
				return response.Content;
			}
			else
			{
				return "{}";
			}
		}
	}
}
