/*
 * A row panel where the user picks a product category and types a price, optionally filled from an
 * existing product and removable through a delete icon. The two-argument constructor chains
 * through the delete-callback constructor to the parameterless one, so the controls exist and the
 * category list is bound before loadData selects an entry. Tapping the icon hands this panel to
 * the owner's callback.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using System.Text.RegularExpressions;


namespace Selridex.MobileApp.Views.nsControls;

public partial class CustomProductsPanel : ContentView
{
    private Func<CustomProductsPanel, bool>? _deleteFunc;
    private readonly ProductInfo? _productInfo;
    /// <summary>
    /// Accepts digits with an optional dot and one or two decimals: "12.5" matches, "12." and "-3"
    /// do not.
    /// </summary>
    private Regex regexPrice = new Regex(@"^[0-9]+(\.[0-9]{1,2})?$");
    bool _isDisabled;

    public CustomProductsPanel()
	{
		InitializeComponent();
        init();
    }


    /// <summary>
    /// Needs the product's category id in the session's category list, since loadData looks it up.
    /// </summary>
    public CustomProductsPanel(ProductInfo? productInfo, Func<CustomProductsPanel, bool> deleteFunc) : this(deleteFunc)
    {
        _productInfo = productInfo;
        loadData();
    }
    public CustomProductsPanel(Func<CustomProductsPanel, bool> deleteFunc) : this()
    {
        _deleteFunc = deleteFunc;
        hookActions();
    }

    void init()
    {
        txtPrice.ValidationRegex = regexPrice;

        lkpGoods.ItemsSource = StaticData.userSession.productCategories;

        // With a language other than these three, no display binding is set.
        if (StaticData.language == Language.KA)
        {
            lkpGoods.ItemDisplayBinding = new Binding(nameof(ProductCategory.CategoryName));
        }

        if (StaticData.language == Language.EN)
        {
            lkpGoods.ItemDisplayBinding = new Binding(nameof(ProductCategory.CategoryNameEN));
        }

        if (StaticData.language == Language.RU)
        {
            lkpGoods.ItemDisplayBinding = new Binding(nameof(ProductCategory.CategoryNameRU));
        }
    }

    void loadData()
    {
        if (_productInfo != null)
        {
            // Single throws when no category, or more than one, has this id.
            ProductCategory category = StaticData.userSession.productCategories.Single(x => x.CategoryID == _productInfo.categoryId);

            // The stored price is in cents, so 1250 shows as 12.5, with the dot the price check
            // and the price getter read whatever the phone's culture.
            txtPrice.Text = (_productInfo.price.ConvertTo<double>() / 100).ToString(System.Globalization.CultureInfo.InvariantCulture);
            lkpGoods.SelectedItem = category;
        }
    }

    void hookActions()
    {
        imgDel.GestureRecognizers.AddTapRecognizerAction(imgDelClicked);
    }

    void imgDelClicked()
    {
        _deleteFunc?.Invoke(this);
    }


    public bool ShowDeleteButton
    {
        get => imgDel.IsVisible;
        set => imgDel.IsVisible = value;

    }
    public bool isDisabled
    {
        get => _isDisabled;
        set
        {
            _isDisabled = value;
            // Only true recolours the borders; setting false leaves the current colour.
            if (_isDisabled)
            {
                lkpGoods.SetBorderColorKey("_ErrorFrameBorderColor");
                txtPrice.SetBorderColorKey("_ErrorFrameBorderColor");
            }
        }
    }

    public bool isValid
    {
        get
        {
            bool valid = true;
            // &= rather than && makes both controls run their own check even when the price
            // already failed.
            valid &= txtPrice.isValid();
            valid &= lkpGoods.isValid();
            return valid;
        }
    }

    public ProductCategory? selectedCategory
    {
        get => lkpGoods.SelectedItem as ProductCategory;
    }
    public int price
    {
        // Text "12.5" becomes 12.5 × 100 = 1250 cents, matching the stored form loadData divides
        // back.
        get => (txtPrice.Text.Trim().ConvertTo<decimal>() * 100).ConvertTo<int>();
    }

}
