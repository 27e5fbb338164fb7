/*
 * Reads the device's current location once through Xamarin.Essentials, with a caller-chosen
 * accuracy and a 10-second timeout. Every failure turns into a null result after being logged
 * through the Log extension. That covers unsupported or disabled location, a missing permission
 * and cancellation, so callers only need to check for null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Elmah.Io.Xamarin;
using Xamarin.Essentials;

namespace Transfers.MobileDroid.Helpers
{
    public class GpsHelper
    {
        public async Task<Location> GetCurrentLocation(CancellationTokenSource cts, int gpsAccuracy)
        {
            try
            {

                GeolocationAccuracy geolocationAccuracy = GeolocationAccuracy.Default;

                // Levels 1 to 5 map from Lowest to Best; any other value, such as 0 or 6, falls
                // back to Default.
                switch (gpsAccuracy)
                {
                    case 1:
                        geolocationAccuracy = GeolocationAccuracy.Lowest;
                        break;
                    case 2:
                        geolocationAccuracy = GeolocationAccuracy.Low;
                        break;
                    case 3:
                        geolocationAccuracy = GeolocationAccuracy.Medium;
                        break;
                    case 4:
                        geolocationAccuracy = GeolocationAccuracy.High;
                        break;
                    case 5:
                        geolocationAccuracy = GeolocationAccuracy.Best;
                        break;
                    default:
                        geolocationAccuracy = GeolocationAccuracy.Default;
                        break;
                }


                GeolocationRequest request = new GeolocationRequest(geolocationAccuracy, TimeSpan.FromSeconds(10));
                // cts must not be null, since its token is read here; cancelling it ends the wait
                // early with an OperationCanceledException, which also yields null.
                var location = await Geolocation.GetLocationAsync(request, cts.Token);

                if (location != null)
                {
                    return location;
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                fnsEx.Log();
            }
            catch (FeatureNotEnabledException fneEx)
            {
                fneEx.Log();
            }
            catch (PermissionException pEx)
            {
                pEx.Log();
            }
            catch (OperationCanceledException ex)
            {
                ex.Log();
                return null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            // Also reached when the lookup succeeds but returns no location.
            return null;
        }
    }
}
