/*
 * Turns a Java-side error callback into a .NET event: the constructor builds the paired Java
 * object and keeps a sender, and each OnError call invokes the attached Handler with that sender
 * and the error wrapped in event args.
 */
#pragma warning disable 1591

namespace Com.Karumi.Dexter.Listener {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.karumi.dexter.listener']/interface[@name='PermissionRequestErrorListener']"
	[global::Android.Runtime.Register ("mono/com/karumi/dexter/listener/PermissionRequestErrorListenerImplementor")]
	internal sealed class IPermissionRequestErrorListenerImplementor : global::Java.Lang.Object, global::Com.Karumi.Dexter.Listener.IPermissionRequestErrorListener {
		object sender;
		public global::System.EventHandler<PermissionRequestErrorEventArgs> Handler;
		public IPermissionRequestErrorListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/karumi/dexter/listener/PermissionRequestErrorListenerImplementor", "()V"),
				global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			// The base constructor begins creating the Java instance with a no-argument signature,
			// and this call completes it using the handle that was just created.
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.karumi.dexter.listener']/interface[@name='PermissionRequestErrorListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.karumi.dexter.listener.DexterError']]"
		public void OnError (global::Com.Karumi.Dexter.Listener.DexterError p0)
		{
			// Copying the delegate first means a handler removed on another thread between the
			// check and the call cannot cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (sender, new PermissionRequestErrorEventArgs (p0));
		}
		internal static bool __IsEmpty (IPermissionRequestErrorListenerImplementor value)
		{
			// True when no handler is attached.
			return value.Handler == null;
		}
	}
}
