#pragma warning disable 1591

namespace IntranetAlvatec.Droid {
	
	
	/// <summary>
	///  Application-defined resource identifiers
	///  Wrapper class for Xamarin.Android.Resource.designer.cs
	/// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public partial class Resource {
        static Resource() {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
		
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
		
		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int background = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int eyeIcon = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int searchIcon = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int squares = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int squaresError = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int squaresError2 = 2131230725;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Style
		{
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public partial class Styleable {

			private Styleable() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f140000
			public const int file_paths = 2132017152;

			// aapt resource value: 0x7f140001
			public const int image_share_filepaths = 2132017153;

			// aapt resource value: 0x7f140002
			public const int xamarin_essentials_fileprovider_file_paths = 2132017154;
			
			static Xml() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
    }
}
#pragma warning restore 1591
