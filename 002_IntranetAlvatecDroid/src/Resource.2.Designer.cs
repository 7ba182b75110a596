#pragma warning disable 1591

namespace IntranetAlvatec.Droid {
	
	
	/// <summary>
	///  Application-defined resource identifiers
	/// </summary>
	public partial class Resource {
		
		public partial class Attribute {
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Boolean {
			
			public const int abc_action_bar_embed_tabs = 2131034112;
			
			public const int abc_config_actionMenuItemAllCaps = 2131034113;
			
			public const int config_materialPreferenceIconSpaceReserved = 2131034114;
			
			public const int enable_system_alarm_service_default = 2131034115;
			
			public const int enable_system_foreground_service_default = 2131034116;
			
			public const int enable_system_job_service_default = 2131034117;
			
			public const int mtrl_btn_textappearance_all_caps = 2131034118;
			
			public const int workmanager_test_configuration = 2131034119;
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
	}
}
#pragma warning restore 1591
