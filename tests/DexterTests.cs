/*
 * Checks that IPermissionRequestErrorListenerImplementor starts with no handlers, survives an
 * error raised while it has none, and then passes its handler the sender given to its constructor
 * and the error in P0.
 */
using Com.Karumi.Dexter.Listener;
using Xunit;

namespace Transfers.Tests
{
    public class DexterTests
    {
        [Fact]
        public void ErrorIsHandedToTheHandlerWithTheSender()
        {
            var sender = new object();
            var listener = new IPermissionRequestErrorListenerImplementor(sender);
            Assert.True(IPermissionRequestErrorListenerImplementor.__IsEmpty(listener));
            // Called with no handler attached; the test fails if this throws.
            listener.OnError(DexterError.NoPermissionsRequested);

            object seenSender = null;
            DexterError seenError = null;
            listener.Handler += (s, e) => (seenSender, seenError) = (s, e.P0);
            ((IPermissionRequestErrorListener)listener).OnError(DexterError.RequestOngoing);

            Assert.False(IPermissionRequestErrorListenerImplementor.__IsEmpty(listener));
            Assert.Same(sender, seenSender);
            Assert.Same(DexterError.RequestOngoing, seenError);
        }
    }
}
