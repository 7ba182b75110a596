#pragma warning disable 1591

namespace IntranetAlvatec.Droid {
	
	
	/// <summary>
	///  Wrapper class for Xamarin.Android.Resource.designer.cs
	/// </summary>
	public partial class Resource {
		
		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
	}
}
