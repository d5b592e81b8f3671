/*
 * Fills one tracking row from a RouteInfo, taking its status text and icon glyph from StaticData
 * lookups keyed by RouteTypeID.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using System;
using System.Linq;

namespace Selridex.MobileApp.Views.nsTracking;

public partial class TrackingMapPartial : ContentView
{
	string imageCode { get; set; }
	public TrackingMapPartial(RouteInfo routeInfo, bool isFirstRoute)
	{
		InitializeComponent();

		// The first route's row hides grdLine.
		if (isFirstRoute)
		{
			grdLine.IsVisible = false;
		}

		imageCode = StaticData.trackingIconMap[routeInfo.RouteTypeID];

		// Single throws unless exactly one status entry matches the route type.
		var statusName = StaticData.statusesResourceNames.Single(x => x.statusRouteTypeId == routeInfo.RouteTypeID);
        // A dynamic resource keeps the label following the resource key's current value.
        lblstatus.SetDynamicResource(Label.TextProperty, statusName.statusResourceName);

        lblStatusDate.Text = routeInfo.RouteDate.DateValue.ToString();

		((FontImageSource)imgTracking.Source).Glyph = imageCode;


	}
}
