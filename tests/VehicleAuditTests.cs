/*
 * Loads three vehicles into VehicleAuditActivity through ReloadListView, taps the second row and
 * answers the confirmation dialog. The test then checks both the rows shown and the list it passed
 * in, since the activity removes vehicles from that same list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using StandIn;
using Transfers.MobileDroid.Activities.Transfer;
using Xunit;
using static Transfers.MobileDroid.TransferModels;

namespace Transfers.Tests
{
    public class VehicleAuditTests : HostTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test case, so removals never carry over.
        /// </summary>
        readonly List<Vehicle> vehicles = new List<Vehicle>
        {
            new Vehicle { Identyfier = "WA 12345", Order = 1 },
            new Vehicle { Identyfier = "KR 54321", Order = 2 },
            new Vehicle { Identyfier = "PO 11111", Order = 3 }
        };

        ListView ShowVehicles()
        {
            var audit = (VehicleAuditActivity)Device.Launch(typeof(VehicleAuditActivity));
            Device.Run(() => audit.ReloadListView(vehicles));
            return Device.Find<ListView>("listVehicles");
        }

        /// <summary>
        /// Reads the itemName text of each row view currently in the list.
        /// </summary>
        static IEnumerable<string> Rows(ListView list) =>
            Enumerable.Range(0, list.ChildCount).Select(i => list.GetChildAt(i).FindViewById<TextView>(Transfers.MobileDroid.Resource.Id.itemName).Text);

        [Theory]
        [InlineData("Remove", new[] { "WA 12345", "PO 11111" })]
        [InlineData("Cancel", new[] { "WA 12345", "KR 54321", "PO 11111" })]
        public void TappedVehicleIsRemovedOnlyWhenConfirmed(string button, string[] rowsLeft)
        {
            var list = ShowVehicles();
            Assert.Equal(new[] { "WA 12345", "KR 54321", "PO 11111" }, Rows(list));

            // Row 1 is KR 54321, the middle vehicle.
            Device.Run(() => list.GetChildAt(1).PerformClick());
            Assert.Contains("dialog: Confirm / KR 54321 [Remove | Cancel]", Shown.ToString());
            Device.Tap(button);

            Assert.Null(Device.Dialog);
            Assert.Equal(rowsLeft, Rows(Device.Find<ListView>("listVehicles")));
            // The removal shows up in the caller's own list, not only on screen.
            Assert.Equal(rowsLeft, vehicles.Select(v => v.Identyfier));
        }
    }
}
