#pragma warning disable 1591

namespace Transfers.MobileDroid
{
	/// <summary>
	/// Auto-generated Android resource stub.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		private Resource() {
		}
		
        public partial class Attribute
        {
            static Attribute()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute()
            {
            }
        }
        
        public class Boolean
        {
            
            // aapt resource value: 0x7f040000
            public const int abc_action_bar_embed_tabs = 2130968576;
            
            // aapt resource value: 0x7f040001
            public const int abc_config_actionMenuItemAllCaps = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int mtrl_btn_textappearance_all_caps = 2130968578;
            
            static Boolean()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Boolean()
            {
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
			public const int rsz_connection = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int rsz_no_connection = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int rsz_wifi = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int rsz_wifi2 = 2131230723;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f090000
			public const int btnback2 = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int btnFlashlight = 2131296257;
			
			// aapt resource value: 0x7f090002
			public const int btnLogin = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int imgInternet = 2131296259;
			
			// aapt resource value: 0x7f090004
			public const int imgOverlay = 2131296260;
			
			// aapt resource value: 0x7f090005
			public const int imgWifi = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int itemName = 2131296262;
			
			// aapt resource value: 0x7f090007
			public const int lblTitle = 2131296263;
			
			// aapt resource value: 0x7f090008
			public const int listVehicles = 2131296264;
			
			// aapt resource value: 0x7f090009
			public const int manualButton = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int shootButton = 2131296266;
			
			// aapt resource value: 0x7f09000b
			public const int shootProgress = 2131296267;
			
			// aapt resource value: 0x7f09000c
			public const int surfaceView = 2131296268;
			
			// aapt resource value: 0x7f09000d
			public const int txtPassword = 2131296269;
			
			// aapt resource value: 0x7f09000e
			public const int txtUsername = 2131296270;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0c0000
			public const int activityCamera = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int activity_login = 2131492865;
			
			// aapt resource value: 0x7f0c0002
			public const int activity_vehicle_audit = 2131492866;
			
			// aapt resource value: 0x7f0c0003
			public const int list_item = 2131492867;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f0e0000
			public const int file_paths = 2131886080;
			
			// aapt resource value: 0x7f0e0001
			public const int image_share_filepaths = 2131886081;
			
			// aapt resource value: 0x7f0e0002
			public const int standalone_badge = 2131886082;
			
			// aapt resource value: 0x7f0e0003
			public const int standalone_badge_gravity_bottom_end = 2131886083;
			
			// aapt resource value: 0x7f0e0004
			public const int standalone_badge_gravity_bottom_start = 2131886084;
			
			// aapt resource value: 0x7f0e0005
			public const int standalone_badge_gravity_top_start = 2131886085;
			
			// aapt resource value: 0x7f0e0006
			public const int standalone_badge_offset = 2131886086;
			
			// aapt resource value: 0x7f0e0007
			public const int xamarin_essentials_fileprovider_file_paths = 2131886087;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
