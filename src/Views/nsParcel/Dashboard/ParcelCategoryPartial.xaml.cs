/*
 * Builds a view with a category heading and one parcel child view per list entry, handing each
 * child the same reload callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selridex.MobileApp.Models.ServiceModels;
using Microsoft.Maui.Controls;

namespace Selridex.MobileApp.Views.nsParcel.Dashboard
{
    public partial class ParcelCategoryPartial : ContentView
    {
        private Func<Task> _reloadFunc { get; set; }

        public ParcelCategoryPartial(string categoryResourceName, List<ParcelInfo> parcelInfos, Func<Task> reloadFunc)
        {
            InitializeComponent();
            // Set before init runs, because init passes this callback to every child view it
            // creates.
            _reloadFunc = reloadFunc;
            init(categoryResourceName, parcelInfos);
        }

        private void init(string categoryResourceName, List<ParcelInfo> parcelInfos)
        {
            // Binds to the resource by key, so the heading updates if that resource changes.
            lblCategory.SetDynamicResource(Label.TextProperty, categoryResourceName);

            // A null list leaves only the heading, with no parcel views.
            if (parcelInfos != null)
            {
                foreach (ParcelInfo parcelInfo in parcelInfos)
                {
                    ParcelInfoPartial parcelView = new ParcelInfoPartial(parcelInfo, _reloadFunc);
                    pnlParcels.Children.Add(parcelView);
                }
            }
        }
    }
}
