/*
 * Lets the user choose which parcels from one flight and courier service go to home delivery, and
 * submits that choice. The page is built from a parcel and a reload callback. init loads, on the
 * main thread, every session parcel with the same raceId and curierServiceId, creating one partial
 * per tracking code. Each partial calls activateService or deactivateService, which edit
 * deliveryParcels (the chosen parcels, keyed by tracking code) and then redraw every partial and
 * the button caption from it. Saving sends the chosen codes, and on success it reloads the caller
 * and closes the page.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;

namespace Selridex.MobileApp.Views.nsCourierService;

public partial class CourierServicePage : ContentPage
{
    #region Properties
    private ParcelInfo parcelinfo { get; set; }
    private Dictionary<string, ParcelInfo> deliveryParcels { get; set; } = new();
    private Dictionary<string, CourierServicePartial> serviceParcelPartials { get; set; } = new();
    private Func<Task> _reloadFunc { get; set; }
    private string saveButtonCaption { get; set; }
    private List<ParcelInfo> serviceParcels { get; set; }
    /// <summary>
    /// True when none of the parcel's delivery invoices has paid == 0, including when there are
    /// none. In that case the selection cannot change and saving only closes the page.
    /// </summary>
    private bool isPaid = false;
    #endregion

    #region Constructor
    public CourierServicePage()
    {
        InitializeComponent();
    }

    public CourierServicePage(ParcelInfo parcelInfo, Func<Task> reloadFunc)
        : this()
    {
        this.parcelinfo = parcelInfo;
        _reloadFunc = reloadFunc;

        init();
    }
    #endregion

    #region Fuctions

    #region Init

    private void init()
    {
        // Captured before any weight is appended, so setSaveButtonText can always rebuild the
        // caption from the plain text.
        saveButtonCaption = btnDelivery.ButtonTitle;

        // The label's own text is used as a format string and is filled with the flight number.
        lblStatement.Text = string.Format(lblStatement.Text, parcelinfo.race.flightNo);
        btnDelivery.ButtonFunc = saveDataAsync;

        // The returned task is not awaited, so init returns before the partials exist.
        loadDataTask();
    }

    #endregion

    #region Commons

    private Task loadDataTask()
    {
        return MainThread.InvokeOnMainThreadAsync(loadData);
    }

    private void loadData()
    {
        serviceParcels = StaticData.userSession.parcelInfos.Where(x => x.raceId == parcelinfo.raceId && x.curierServiceId == parcelinfo.curierServiceId).ToList();

        var data = serviceParcels.Where(x => x.homeDelivery == 1).ToList();
        if (data.Count > 0)
        {
            data.ForEach(p =>
            {
                // Parcels already marked for home delivery start out selected. Dictionary.Add
                // throws on a duplicate tracking code.
                deliveryParcels.Add(p.trackingCode, p);
            });
        }

        isPaid = !parcelinfo.deliveryInvoices.Any(x => x.paid == 0);

        foreach(var serviceParcel in serviceParcels)
        {
            CourierServicePartial courierServicePartial = new CourierServicePartial(serviceParcel);
            courierServicePartial.activateCourierService = activateService;
            courierServicePartial.deactivateCourierService = deactivateService;
            serviceParcelPartials.Add(serviceParcel.trackingCode, courierServicePartial);
            pnlTrackings.Children.Add(courierServicePartial);
        }

        enableDisableServices();
        setSaveButtonText();
    }

    private decimal getServiceWeight()
    {
        return deliveryParcels.Sum(p => p.Value.pessWeight).ConvertTo<decimal>();
    }

    private void setSaveButtonText()
    {
        decimal totalWeight = getServiceWeight();

        if (totalWeight > 0)
        {
            // The weight total is divided by 1000 and followed by lblSymbol's text. For example,
            // 2500 shows the caption followed by "(2.5" plus the symbol.
            btnDelivery.ButtonTitle = $"{saveButtonCaption} ({(totalWeight / 1000)}{lblSymbol.Text})";
        }
        else
            btnDelivery.ButtonTitle = saveButtonCaption;
    }

    private void activateService(string tackingCode)
    {
        // Single throws unless exactly one loaded parcel has this code.
        var data = serviceParcels.Single(x => x.trackingCode == tackingCode);

        // A parcel can be chosen only if it weighs under 10000 and is either synthetic by excise
        // status or customs cleared.
        bool isCostumsCleared = data.pessWeight < 10000 &&
                                (data.parcelCondition.exciseStatusId == (int)ParcelExciseStatus.synthetic ||
                                 data.parcelCustomsGroupInfo?.isCustomsCleared == true);

        // The total also has to stay under 10000. For example, with 6000 already selected, a 4500
        // parcel gives 10500 and is refused. Since that parcel passes both single-parcel checks,
        // no alert is shown and it stays unselected.
        decimal totalWeight = getServiceWeight() + data.pessWeight.Value;

        if (!isPaid && isCostumsCleared && totalWeight < 10000)
        {
            deliveryParcels.Add(tackingCode, data);
            enableDisableServices();
            setSaveButtonText();
        }
        else
        {
            if (!isPaid)
            { 
                if(data.pessWeight >= 10000)
                {
                    UtilitiesLocal.displayAlertTask(true, "_ParcelTooHeavy");
                    return;
                }
                if(data.parcelCondition.exciseStatusId != (int)ParcelExciseStatus.synthetic &&
                    data.parcelCustomsGroupInfo?.isCustomsCleared != true)
                {
                    UtilitiesLocal.displayAlertTask(true, "_ParcelNotFree");
                }
            }
        }
    }

    private void deactivateService(string tackingCode)
    {
        var data = serviceParcels.Single(x => x.trackingCode == tackingCode);

        // When paid, nothing is removed, so the redraw below restores the partial's checked state.
        if (isPaid == false && deliveryParcels.ContainsKey(tackingCode))
        {
            deliveryParcels.Remove(tackingCode);
        }

        enableDisableServices();
        setSaveButtonText();
    }

    /// <summary>
    /// Selected partials become active and checked. Unselected ones are reset, then shown active
    /// only if adding them would still pass the rules in activateService. This marks which parcels
    /// can still be chosen.
    /// </summary>
    private void enableDisableServices()
    {
        foreach(var servicePartial in serviceParcelPartials)
        {
            if(!deliveryParcels.ContainsKey(servicePartial.Key))
            {
                servicePartial.Value.setTrackingInactiveColor();
                servicePartial.Value.setServiceUncheckedStatus();

                var data = serviceParcels.Single(s => s.trackingCode == servicePartial.Key);
                bool isParcelFree = data.pessWeight < 10000 &&
                                        (data.parcelCondition.exciseStatusId == (int)ParcelExciseStatus.synthetic ||
                                         data.parcelCustomsGroupInfo?.isCustomsCleared == true);

                decimal totalWeight = getServiceWeight() + data.pessWeight.Value;

                if(isParcelFree && totalWeight < 10000)
                {
                    servicePartial.Value.setTrackingActiveColor();
                }

            }
            else
            {
                servicePartial.Value.setTrackingActiveColor();
                servicePartial.Value.setServiceCheckedStatus();
            }
        }
    }

    #endregion

    #region Buttons Events

    private async Task saveDataAsync()
    {
        // After payment the selection is fixed, so saving only closes the page.
        if (isPaid == true)
        {
            await UtilitiesLocal.popPageTask();
            return;
        }

        btnDelivery.StartLoading();

        try
        {
            // May be empty if nothing is selected.
            List<string> trackings = deliveryParcels.Select(s => s.Value.trackingCode).ToList();

            var result = await ParcelService.deliveryParcelAsync(parcelinfo.parcelId, trackings);
            if (result == ResultCode.success)
            {
                await UtilitiesLocal.displaySuccessAlertTask(closingTask);
            }
            else
            {
                await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(result);
            }
        }
        catch(Exception)
        {
            await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
        }

        // Reached after success, a failed result code or an exception, because the catch does not
        // rethrow.
        btnDelivery.EndLoading();
    }

    private Task closingTask()
    {
        // Both tasks are started before either is awaited, so reloading and popping run
        // concurrently.
        var reloadTask = _reloadFunc();

        var popTask = UtilitiesLocal.popPageTask();

        return Task.WhenAll(reloadTask, popTask);
    }

    #endregion

    #endregion
}
