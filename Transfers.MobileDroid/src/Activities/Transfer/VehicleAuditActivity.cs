/*
 * Shows an audit's vehicles in a list. The list view is looked up once in OnCreate, and each call
 * to ReloadListView replaces the adapter with a new IdentifierAdapter over the given vehicles.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using Transfers.MobileDroid.Helpers;
using static Transfers.MobileDroid.TransferModels;

namespace Transfers.MobileDroid.Activities.Transfer
{
    /// <summary>
    /// Lists the vehicles of an audit; IdentifierAdapter calls back here when one is removed.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme.NoActionBar")]
    public class VehicleAuditActivity : AppCompatActivity
    {
        ListView listVehicles;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_vehicle_audit);
            listVehicles = FindViewById<ListView>(Resource.Id.listVehicles);
        }

        /// <summary>
        /// Needs OnCreate to have run first, since listVehicles is null until then.
        /// </summary>
        public void ReloadListView(List<Vehicle> vehicles)
        {
            listVehicles.Adapter = new IdentifierAdapter(this, vehicles);
        }
    }
}
