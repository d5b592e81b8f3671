/*
 * Shows one saved bank card as a panel with its last digits, expiry and card type, and marks the
 * card when it is not valid. Setting isSelected stores the state and changes the frame's look to
 * match. Tapping the delete image asks for confirmation and then deletes the card by its id
 * through the billing service, with the reload callback passed to the confirmation helper. In
 * balance-fill mode the delete image is hidden and the panel ignores touches.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsPayment;
#pragma warning disable 8618

public partial class PaymentMethodPartial : ContentView
{
    bool _isBalanceFill;
    bool _isSelected;

    public Func<Task> _reloadFunc { get; set; }
    public BankCardInfo _bankCardInfo { get; set; }
    
    public bool isSelected
    {
        set => setSelection(value);
        get => _isSelected;
    }
    public PaymentMethodPartial()
    {
        InitializeComponent();
    }

    /// <summary>
    /// loadData runs only after the fields are set because it reads _bankCardInfo. The
    /// parameterless constructor leaves the labels empty.
    /// </summary>
    public PaymentMethodPartial(BankCardInfo bankCardInfo, bool isBalanceFill, Func<Task> reloadFunc):
        this()
    {
        _bankCardInfo = bankCardInfo;
        _reloadFunc = reloadFunc;
        _isBalanceFill = isBalanceFill;

        loadData();
    }

    void loadData()
    {
        lblPan.Text = _bankCardInfo.lastDigits;
        lblExpired.Text = _bankCardInfo.cardExpiry;

        // Only one card image is shown. An invalid card also shows the expired label.
        if(!_bankCardInfo.isValid)
        {
            lblCardExpired.IsVisible = true;
            imgCardInValid.IsVisible = true;
        }
        else
            imgCard.IsVisible = true;

        lblProvider.Text = _bankCardInfo.bankCardType.ToString();
        // The tap action is attached in every mode. In balance-fill mode the delete image is
        // hidden right after.
        UtilitiesLocal.AddTapRecognizerAction(imgDelete.GestureRecognizers, deleteCardClicked);

        if(_isBalanceFill)
        {
            imgDelete.IsVisible = false;
            pnlMethod.InputTransparent = true;
        }
    }

    void setSelection(bool isSelected)
    {
        _isSelected = isSelected;

        if (_isSelected)
            UtilitiesLocal.SelectFrame(pnlMethod);
        else
            UtilitiesLocal.DeselectFrame(pnlMethod);
    }

    public void inValidateMethod()
    {
        UtilitiesLocal.InvalidateFrame(pnlMethod);
    }

    void deleteCardClicked()
    {
        UtilitiesLocal.displayConfirmTask("_ConfirmDeleteCard", _reloadFunc, deleteCardTask);
    }

    Task<ResultCode> deleteCardTask()
    {
        return BillingService.deleteBankCard(_bankCardInfo.bankCardId);
    }
}
