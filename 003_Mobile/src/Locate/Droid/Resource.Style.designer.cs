#pragma warning disable 1591

namespace Mobile.Locate.Droid {
	
	
	/// <summary>
	/// Wrapper silue pro bezpečný přístup k aplikačním zdrojům.
	/// </summary>
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
