/*
 * Gives C# code the two error values of the Java DexterError enum as static properties. Each value
 * is made once, when the type is initialized, through the private constructor.
 */
#pragma warning disable 1591

namespace Com.Karumi.Dexter.Listener {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.karumi.dexter.listener']/class[@name='DexterError']"
	[global::Android.Runtime.Register ("com/karumi/dexter/listener/DexterError")]
	public sealed partial class DexterError : global::Java.Lang.Enum {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.karumi.dexter.listener']/class[@name='DexterError']/field[@name='REQUEST_ONGOING']"
		public static global::Com.Karumi.Dexter.Listener.DexterError RequestOngoing { get; } = new DexterError ();

		// Metadata.xml XPath field reference: path="/api/package[@name='com.karumi.dexter.listener']/class[@name='DexterError']/field[@name='NO_PERMISSIONS_REQUESTED']"
		public static global::Com.Karumi.Dexter.Listener.DexterError NoPermissionsRequested { get; } = new DexterError ();

		/// <summary>
		/// Creates a Java object through its no-argument constructor, and TransferLocalRef hands
		/// that object's JNI local reference to the base object to own.
		/// </summary>
		DexterError ()
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("com/karumi/dexter/listener/DexterError", "()V"),
				global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
		}
	}
}
