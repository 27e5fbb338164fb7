/*
 * Fills a list view with vehicles, one row per item showing its Identyfier text, and lets the user
 * remove a vehicle by tapping its row and confirming in a dialog. Rows reuse convertView when
 * Android supplies one. A removal edits the shared list in place and then hands it to
 * ReloadListView on the hosting VehicleAuditActivity. The cast to that activity means the adapter
 * only works when its context is a VehicleAuditActivity.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using System.Linq;
using Transfers.MobileDroid.Activities.Transfer;
using static Transfers.MobileDroid.TransferModels;
using Object = Java.Lang.Object;

namespace Transfers.MobileDroid.Helpers
{
    class IdentifierAdapter : BaseAdapter
    {
        Context mContext;
        List<Vehicle> mItems;
        /// <summary>
        /// The dialog shown most recently; both buttons dismiss whatever dialog this field holds
        /// when they are pressed.
        /// </summary>
        AlertDialog _dialog;

        public IdentifierAdapter(Context context, List<Vehicle> items)
        {
            mItems = items;
            mContext = context;
        }

        /// <summary>
        /// Item and id are both the vehicle's Order.
        /// </summary>
        public override Object GetItem(int position)
        {
            // The Order value serves as both the item and the id.
            return mItems[position].Order;
        }

        public override long GetItemId(int position)
        {
            return mItems[position].Order;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                // Inflated without a parent, so layout parameters from the parent are not applied
                // to the row.
                view = LayoutInflater.From(mContext).Inflate(Resource.Layout.list_item, null, false);
            }

            var itemName = view.FindViewById<TextView>(Resource.Id.itemName);
            itemName.Text = mItems[position].Identyfier;


            // The lambda captures position, so the dialog always refers to the row's position at
            // bind time; setting it replaces any listener left from a previous bind of a reused
            // view.
            LocalOnclickListener onclick = new LocalOnclickListener
            {
                HandleOnClick = () =>
                {
                    AlertDialog.Builder builder = new AlertDialog.Builder(mContext);
                    builder.SetTitle("Confirm");
                    builder.SetMessage(mItems[position].Identyfier);
                    builder.SetPositiveButton("Remove", (senderAlert, args) =>
                    {
                        _dialog.Dismiss();
                        // Removes the first vehicle whose Order equals that of the row's vehicle;
                        // with duplicate Orders this may be an earlier item rather than the one
                        // tapped.
                        mItems.Remove(mItems.Where(x => x.Order == mItems[position].Order).FirstOrDefault());
                        ((VehicleAuditActivity)mContext).ReloadListView(mItems);
                    });
                    builder.SetNeutralButton("Cancel", (senderAlert, args) =>
                    {
                        _dialog.Dismiss();
                    });
                    _dialog = builder.Show();
                }
            };

            view.SetOnClickListener(onclick);

            return view;
        }

        public override int Count
        {
            get
            {
                return mItems.Count;
            }
        }

        /// <summary>
        /// Adapts Android's Java click interface to a C# delegate; HandleOnClick must be set before
        /// a click arrives.
        /// </summary>
        public class LocalOnclickListener : Object, Android.Views.View.IOnClickListener
        {
            public void OnClick(Android.Views.View v)
            {
                HandleOnClick();
            }

            public System.Action HandleOnClick { get; set; }
        }
    }

    class IdentifierAdapterViewHolder : Java.Lang.Object
    {

    }
}
