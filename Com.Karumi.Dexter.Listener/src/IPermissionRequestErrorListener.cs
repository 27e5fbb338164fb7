#pragma warning disable 1591

namespace Com.Karumi.Dexter.Listener {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.karumi.dexter.listener']/interface[@name='PermissionRequestErrorListener']"
	[global::Android.Runtime.Register ("com/karumi/dexter/listener/PermissionRequestErrorListener")]
	public partial interface IPermissionRequestErrorListener {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.karumi.dexter.listener']/interface[@name='PermissionRequestErrorListener']/method[@name='onError' and count(parameter)=1 and parameter[1][@type='com.karumi.dexter.listener.DexterError']]"
		void OnError (global::Com.Karumi.Dexter.Listener.DexterError p0);
	}

	// Event args for PermissionRequestErrorListener.onError: the error as P0.
	public partial class PermissionRequestErrorEventArgs : global::System.EventArgs {
		public PermissionRequestErrorEventArgs (global::Com.Karumi.Dexter.Listener.DexterError p0)
		{
			this.p0 = p0;
		}

		global::Com.Karumi.Dexter.Listener.DexterError p0;
		public global::Com.Karumi.Dexter.Listener.DexterError P0 {
			get { return p0; }
		}
	}
}
