/*
 * Shows one office on a map page: its name, address and two work-hour lines come from the info
 * passed to the constructor, and a pin with a 1 km view marks its coordinates. Tapping the
 * direction image checks location permission, gets the device position and asks the Google
 * Directions web service for a driving route to the office. The route is drawn as two polylines,
 * and its length is shown. officeLocation, set when the pin is placed, carries the destination
 * from setup to the route request. Three helper methods switch between the direction button, the
 * loading image and the distance text.
 */
using Android.Content;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using System.Text.Json;
using Distance = Microsoft.Maui.Maps.Distance;
using Location = Microsoft.Maui.Devices.Sensors.Location;

namespace Selridex.MobileApp.Views.nsOffice;

public partial class OfficeMapPage : ContentPage
{
    OfficeGMapsInfo officeMapInfo;
    Location officeLocation;

    /// <summary>
    /// Snake-case lower naming lets properties such as OverviewPolyline match the service's
    /// overview_polyline JSON keys when the response is read.
    /// </summary>
    JsonSerializerOptions serializeOptions = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

    public OfficeMapPage(OfficeGMapsInfo officeMapInfo)
    {
        InitializeComponent();
        this.officeMapInfo = officeMapInfo;
        init();
    }

    void init()
    {
        UtilitiesLocal.AddTapRecognizerAsyncAction(imgDirection.GestureRecognizers, imgDirection_ClickAsync);

        this.txtScName.Text = officeMapInfo.officeAddress.name;
        this.txtScAddress.Text = officeMapInfo.officeAddress.address;
        // Expects at least two comma-separated parts, each split into label and hours at its first
        // colon: "Mon-Fri: 9:00-18:00, Sat: 10:00-14:00" gives "Mon-Fri:9:00-18:00", so the label
        // is "Mon-Fri:" and the hours are "9:00-18:00". A part with no colon gives an empty label
        // and the whole part as hours; fewer than two parts throws.
        string[] workhours = officeMapInfo.officeAddress.workhours.Replace(" ", "").Split(',');
        this.txtWeekdays.Text = workhours[0].Substring(0, workhours[0].IndexOf(':') + 1);
        this.txtSaturday.Text = workhours[1].Substring(0, workhours[1].IndexOf(':') + 1);
        this.txtWeekdayHours.Text = workhours[0].Substring(workhours[0].IndexOf(':') + 1);
        this.txtSaturdayHours.Text = workhours[1].Substring(workhours[1].IndexOf(':') + 1);
        // Not awaited, so the constructor returns before the map moves to the office's region;
        // the pin and officeLocation are set before that.
        setOfficePoint();
    }

    async Task setOfficePoint()
    {
        // Latitude and longitude are converted to double before the pin and the 1 km span are
        // built around them.
        Location pinLocation = new Location(UtilitiesLocal.ConvertTo<double>(officeMapInfo.officeLocation.latitude), UtilitiesLocal.ConvertTo<double>(officeMapInfo.officeLocation.longitude));
        Distance distance = Distance.FromKilometers(1);
        MapSpan mapSpan = MapSpan.FromCenterAndRadius(pinLocation, distance);

        Microsoft.Maui.Controls.Maps.Pin officePin = new Microsoft.Maui.Controls.Maps.Pin
        {
            Label = string.Empty,
            Type = PinType.Place,
            Location = pinLocation
        };

        mapView.Pins.Add(officePin);
        // Set at once, so a direction tap right after opening already routes to the office.
        this.officeLocation = pinLocation;

        // Attached before the first await, while the page is still being built, so the map's
        // Loaded cannot come before it.
        mapView.Loaded += (object? s, EventArgs e) =>
        {
            pnlLoading.IsVisible = false;
        };

        // The delay gives the map time to appear before MoveToRegion.
        await Task.Delay(500);
        mapView.MoveToRegion(mapSpan);
    }

    async Task imgDirection_ClickAsync()
    {
        this.showLoading();
        // Each outcome of the permission and route steps replaces the loading image with either
        // the distance or the direction button again, so the user can tap to retry.
        if(await this.checkLocationPermission())
        {
            if (await this.drawDirection())
            {
                this.showDistance();
            }
            else
            {
                this.showDirectionButton();
            }
        }
        else
        {
            this.showDirectionButton();
        }
    }

    /// <summary>
    /// Granted returns at once. After Denied the request is repeated: a second Denied opens the
    /// device's location settings and returns false, and any other answer returns true. Any other
    /// starting status returns true only when the request grants access.
    /// </summary>
    async Task<bool> checkLocationPermission()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
        if (status == PermissionStatus.Granted)
            return true;

        if (status == PermissionStatus.Denied)
        {
            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Denied)
            {
                Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                Platform.CurrentActivity.StartActivity(intent);
                return false;
            }
            return true;
        }
        else
        {
            status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            return false;
        }
    }

    async Task<bool> drawDirection()
    {
        try
        {
            // Any failure from here is caught and reported as false so the direction button comes
            // back. Such failures include no position, a failed request or a response without
            // routes or legs.
            Location currentLocation = await Geolocation.GetLocationAsync();
            GoogleDirection googleDirection = await getDirectionsAsync(currentLocation, this.officeLocation);
            if (googleDirection.Status == "OK")
            {
                Route route = googleDirection.Routes[0];
                // Clearing first removes the lines from an earlier tap; the office pin lives in
                // Pins and stays.
                mapView.MapElements.Clear();
                mapView.MapElements.Add(route.OverviewPolyline.DirectionLineOuter);
                mapView.MapElements.Add(route.OverviewPolyline.DirectionLineInner);
                focusDirection(googleDirection);
                string distance = route.Legs[0].Distance.Text;
                this.txtDistance.Text = distance;
                return true;
            }
            return false;
        }
        catch (Exception)
        {
            return false;
        }
    }

    void focusDirection(GoogleDirection googleDirection)
    {
        Models.Location location1 = googleDirection.Routes[0].Bounds.Northeast;
        Models.Location location2 = googleDirection.Routes[0].Bounds.Southwest;
        // Centers on the middle of the route's bounding box, and the radius is the leg length in
        // meters divided by 2.5: a 10,000 m route gives a 4,000 m radius around the midpoint.
        Location midPoint = new Location((location1.Lat + location2.Lat) / 2, (location1.Lng + location2.Lng) / 2);
        int distanceValue = googleDirection.Routes[0].Legs[0].Distance.Value;
        mapView.MoveToRegion(MapSpan.FromCenterAndRadius(midPoint, Distance.FromMeters(distanceValue / 2.5)));
    }

    async Task<GoogleDirection> getDirectionsAsync(Location startLocation, Location finalLocation)
    {
        string directionsUrl = getDirectionsUrl(startLocation, finalLocation);
        string responseStr = await UtilitiesWeb.ServiceRequestJsonAsync(directionsUrl, null, null);
        GoogleDirection direction = UtilitiesLocal.FromJson<GoogleDirection>(responseStr, serializeOptions);
        return direction;
    }

    string getDirectionsUrl(Location origin, Location destination)
    {
        // Invariant formatting keeps the decimal point, so a culture that writes 41,5 cannot break
        // the comma between latitude and longitude.
        string str_origin = FormattableString.Invariant($"origin={origin.Latitude},{origin.Longitude}");
        string str_dest = FormattableString.Invariant($"destination={destination.Latitude},{destination.Longitude}");
        string sensor = "sensor=false";
        string mode = "mode=driving";
        string key = "key=" + StaticData.googleApiKey;
        string parameters = $"{str_origin}" + "&" + $"{str_dest}" + "&" + sensor + "&" + mode + "&" + key;
        string output = "json";
        string url = "https://maps.googleapis.com/maps/api/directions/" + output + "?" + parameters;
        return url;
    }

    /// <summary>
    /// Each of the three show methods leaves exactly one of the button, the loading image and the
    /// distance text visible.
    /// </summary>
    void showDirectionButton()
    {
        this.imgDirection.IsVisible = true;
        this.imgLoading.IsVisible = false;
        this.txtDistance.IsVisible = false;
    }

    void showDistance()
    {
        this.imgDirection.IsVisible = false;
        this.imgLoading.IsVisible = false;
        this.txtDistance.IsVisible = true;
    }

    void showLoading()
    {
        this.imgDirection.IsVisible = false;
        this.imgLoading.IsVisible = true;
        this.txtDistance.IsVisible = false;
    }
}
