/*
 * Lets the user choose how to pay (fill the balance through a chosen bank, save a card, or fill
 * from a saved card) and then opens PaymentPage with the amount in minor units. The constructor
 * runs init, which wires the bank-tile and pay-button handlers, shows the shortfall between debt
 * and balance, builds one tile per saved card and fills the transaction-type picker. The picker's
 * selection handler resets any earlier choice and shows the matching panel. The fields paymentOrg,
 * bankCardHashId and the tile list hold the shared state: taps set them, and validation and
 * payment read them.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Mopups.Services;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Views.nsPayment;

public partial class PaymentChoicePage : ContentPage
{
    public Func<Task> _reloadFunc { get; set; }
    private TransactionType _transactionType { get; set; }
    /// <summary>
    /// Accepts digits with an optional one or two decimal places, such as "12" or "12.5". It
    /// rejects "12.", ".5" and "1,5".
    /// </summary>
    private Regex regexAmount = new Regex(@"^[0-9]+(\.[0-9]{1,2})?$");
    private PaymentOrg paymentOrg = PaymentOrg.undefined;
    List<PaymentMethodPartial> paymentMethodPartials = new List<PaymentMethodPartial>();
    string bankCardHashId;

    public PaymentChoicePage(TransactionType transactionType, Func<Task> reloadFunc)
    {
        InitializeComponent();
        _reloadFunc = reloadFunc;
        _transactionType = transactionType;
        init();
    }

    private void init()
    {
        bindActions();
        // Amounts are in minor units. For example, debt 1500 and balance 500 give 1000, which is
        // shown as 10 ₾. A balance larger than the debt is shown as zero.
        int missAmount = StaticData.userSession.customerBalanceInfo.debt - StaticData.userSession.customerBalanceInfo.balance;
        if (missAmount < 0)
            missAmount = 0;
        lblMinimalAmount.Text = $"{missAmount.ConvertTo<decimal>() / 100} ₾";
        txtAmount.ValidationRegex = regexAmount;
        loadPaymentMethods();
        loadCombos();
        if (_transactionType == TransactionType.SaveCard)
            lkpTransactionType.IsVisible = false;
    }

    private void loadPaymentMethods()
    {
        List<BankCardInfo> bankCardInfos = StaticData.userSession.bankCardInfos;
        if (bankCardInfos != null && bankCardInfos.Count > 0)
        {
            foreach (BankCardInfo bankInfo in bankCardInfos)
            {
                // The tap passes the tile itself as the command parameter, so selectPaymentMethod
                // knows which card was tapped.
                PaymentMethodPartial pmPartial = new PaymentMethodPartial(bankInfo, true, null);
                pmPartial.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(selectPaymentMethod),
                    CommandParameter = pmPartial
                });
                pnlSavedPay.Children.Add(pmPartial);
                paymentMethodPartials.Add(pmPartial);
            }
        }
    }

    private void loadCombos()
    {
        List<TransactionTypeInfo> transactionTypes = new List<TransactionTypeInfo>()
        {
            new TransactionTypeInfo(TransactionType.BalanceFill,UtilitiesLocal.GetStringFromResources("_BalanceFill")),
            new TransactionTypeInfo(TransactionType.SaveCard,UtilitiesLocal.GetStringFromResources("_AddCard")),
            new TransactionTypeInfo(TransactionType.SavedFill,UtilitiesLocal.GetStringFromResources("_RefillWithCard"))
        };
        lkpTransactionType.ItemsSource = transactionTypes;
        lkpTransactionType.ItemDisplayBinding = new Binding("TransactionTypeName");
        // Picker position is the enum value minus one, so the list order must match the enum
        // values starting at 1.
        lkpTransactionType.SelectedIndex = _transactionType.ToInt() - 1;
    }

    private void lkpTransactionType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Clearing first stops a bank or card chosen under the previous type from carrying over.
        // SaveCard and SavedFill then force bog, while BalanceFill leaves the bank undefined until
        // a tile is tapped.
        clearData();
        TransactionType transactionType = (lkpTransactionType.SelectedItem as TransactionTypeInfo).TransactionType;
        if (transactionType == TransactionType.BalanceFill)
        {
            pnlFill.IsVisible = true;
            pnlSaveCard.IsVisible = false;
            pnlSavedPay.IsVisible = false;
        }
        if (transactionType == TransactionType.SaveCard)
        {
            pnlFill.IsVisible = false;
            pnlSaveCard.IsVisible = true;
            pnlSavedPay.IsVisible = false;
            paymentOrg = PaymentOrg.bog;
        }
        if (transactionType == TransactionType.SavedFill)
        {
            pnlFill.IsVisible = false;
            pnlSaveCard.IsVisible = false;
            pnlSavedPay.IsVisible = true;
            paymentOrg = PaymentOrg.bog;
        }
        _transactionType = transactionType;
    }

    private void selectPaymentMethod(object sender)
    {
        PaymentMethodPartial item = (sender as PaymentMethodPartial);
        if (item == null)
            return;
        // Taps on invalid cards are ignored. Otherwise the selection is exclusive: every tile is
        // cleared before this one is marked.
        if (!item._bankCardInfo.isValid)
            return;
        paymentMethodPartials.ForEach(x =>
        {
            x.isSelected = false;
        });
        item.isSelected = true;
        bankCardHashId = item._bankCardInfo.bankCardId;
    }

    private void bindActions()
    {
        pnlBog.GestureRecognizers.AddTapRecognizerAction(pnlBogClicked);
        pnltbc.GestureRecognizers.AddTapRecognizerAction(pnlTbcClicked);
        btnPay.ButtonFunc = btnPayClickedAsync;
    }

    private async Task btnPayClickedAsync()
    {
        if (validateData())
        {
            btnPay.StartLoading();
            // Converts the typed amount to minor units, so "12.5" becomes 1250.
            decimal amount = txtAmount.Text.Trim().ConvertTo<decimal>() * 100;
            await UtilitiesLocal.pushPageTask(new PaymentPage(new PaymentInfo(paymentOrg, amount.ConvertTo<int>(), _transactionType, bankCardHashId), _reloadFunc));
        }
        // Also runs when validation fails, so the button never stays in a loading state.
        btnPay.EndLoading();
    }

    private void pnlBogClicked()
    {
        pnlBog.SelectFrame();
        pnltbc.DeselectFrame();
        paymentOrg = PaymentOrg.bog;
    }

    private void pnlTbcClicked()
    {
        pnltbc.SelectFrame();
        pnlBog.DeselectFrame();
        paymentOrg = PaymentOrg.tbc;
    }

    private bool validateData()
    {
        bool isValid = true;
        // Every check runs without stopping early, so all invalid inputs are highlighted at once.
        // SaveCard needs only a valid amount.
        if (txtAmount.isNotValid())
            isValid = false;
        if (_transactionType == TransactionType.BalanceFill)
        {
            if (paymentOrg == PaymentOrg.undefined)
            {
                pnltbc.InvalidateFrame();
                pnlBog.InvalidateFrame();
                isValid = false;
            }
        }
        if (_transactionType == TransactionType.SavedFill)
        {
            // For SavedFill, a card must be selected; if none is, every tile is marked invalid.
            if (!paymentMethodPartials.Any(x => x.isSelected == true))
            {
                paymentMethodPartials.ForEach(f => { f.inValidateMethod(); });
                isValid = false;
            }
        }
        return isValid;
    }

    private void clearData()
    {
        paymentMethodPartials.ForEach(f => { f.isSelected = false; });
        paymentOrg = PaymentOrg.undefined;
        // Resetting the card id keeps a card chosen under an earlier transaction type out of
        // PaymentInfo.
        bankCardHashId = string.Empty;
        pnlBog.DeselectFrame();
        pnltbc.DeselectFrame();
    }
}
