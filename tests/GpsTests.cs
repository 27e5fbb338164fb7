/*
 * Tests GpsHelper.GetCurrentLocation against the Essentials stub, which records each request in
 * Device.LastLocationRequest and answers with Device.Fix. Tests set the fix or a failure on the
 * device, then check the request that was built, or that the failure is written to Console.Error
 * while the helper returns null.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using Transfers.MobileDroid.Helpers;
using Xamarin.Essentials;
using Xunit;

namespace Transfers.Tests
{
    public class GpsTests : HostTest
    {
        [Fact]
        public async Task ReturnsTheDevicesFix()
        {
            Device.Fix = new Location(52.2297, 21.0122);

            var location = await new GpsHelper().GetCurrentLocation(new CancellationTokenSource(), 4);

            // The helper hands back the stub's own Location instance.
            Assert.Same(Device.Fix, location);
            // The timeout is 10 seconds, whatever accuracy setting is passed.
            Assert.Equal(TimeSpan.FromSeconds(10), Device.LastLocationRequest.Timeout);
        }

        /// <summary>
        /// Settings 0 to 5 pick the accuracy with the same number; 6 is out of range and falls back
        /// to Default.
        /// </summary>
        [Theory]
        [InlineData(0, GeolocationAccuracy.Default)]
        [InlineData(1, GeolocationAccuracy.Lowest)]
        [InlineData(2, GeolocationAccuracy.Low)]
        [InlineData(3, GeolocationAccuracy.Medium)]
        [InlineData(4, GeolocationAccuracy.High)]
        [InlineData(5, GeolocationAccuracy.Best)]
        [InlineData(6, GeolocationAccuracy.Default)]
        public async Task SettingChoosesTheAccuracy(int gpsAccuracy, GeolocationAccuracy accuracy)
        {
            Device.Fix = new Location(0, 0);

            await new GpsHelper().GetCurrentLocation(new CancellationTokenSource(), gpsAccuracy);

            Assert.Equal(accuracy, Device.LastLocationRequest.DesiredAccuracy);
        }

        [Theory]
        [InlineData("off", "FeatureNotEnabledException")]
        [InlineData("refused", "PermissionException")]
        [InlineData("unsupported", "FeatureNotSupportedException")]
        [InlineData("cancelled", "TaskCanceledException")]
        public async Task FailureIsLoggedAndGivesNoLocation(string failure, string logged)
        {
            var cts = new CancellationTokenSource();
            // Without a fix the stub throws FeatureNotEnabledException.
            Device.Fix = failure == "off" ? null : new Location(0, 0);
            if (failure == "refused")
                Device.Refused.Add(Android.Manifest.Permission.AccessFineLocation);
            Device.LocationSupported = failure != "unsupported";
            if (failure == "cancelled")
                cts.Cancel();
            var errors = new StringWriter();
            var standardError = Console.Error;
            // The log goes to Console.Error; the finally block puts the real stream back even when
            // the assertion fails.
            Console.SetError(errors);
            try
            {
                Assert.Null(await new GpsHelper().GetCurrentLocation(cts, 3));
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.Contains("elmah.io error", errors.ToString());
            // The log names the exception type that was caught.
            Assert.Contains(logged, errors.ToString());
        }
    }
}
