// Stands in for the company's mobile-app web service (which can't be had here): the in-memory
// state it works on. Member names are the JSON names of the app's payload records, case and all,
// so the seed file, the replies and the app's records line up without any renaming.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selridex.Server;

/// <summary>Everything the service knows. Lock it while reading it from another thread.</summary>
public sealed class State
{
    public Settings settings { get; set; } = new();
    public List<ServiceUser> serviceUsers { get; set; } = [];
    public List<Customer> customers { get; set; } = [];
    public List<Race> races { get; set; } = [];
    public List<Office> offices { get; set; } = [];
    public List<City> cities { get; set; } = [];
    public List<ProductCategory> productCategories { get; set; } = [];
    public List<OfficeLocation> officeLocations { get; set; } = [];
    public List<OfficeAddress> officeAddresses { get; set; } = [];
    /// <summary>Key: the app's Storage name (USA, Greece, Turkey, Italy, Poland, Spain, UK, France).</summary>
    public Dictionary<string, StorageAddress> storageAddresses { get; set; } = [];
    public List<Currency> currencies { get; set; } = [];
    public List<DeclareCurrency> declareCurrencies { get; set; } = [];
    public List<DeclareSite> declareSites { get; set; } = [];
    /// <summary>Storage name → language (ka, en, ru) → flight deadline text.</summary>
    public Dictionary<string, Dictionary<string, string>> raceDeadLines { get; set; } = [];
    /// <summary>Tariff plans a newly registered customer starts with.</summary>
    public List<StorageTariffPlan> defaultTariffPlans { get; set; } = [];

    // Made while running; never in the seed.
    [JsonIgnore] public Dictionary<string, Session> sessions { get; } = [];
    [JsonIgnore] public List<VerificationCode> codes { get; } = [];
    [JsonIgnore] public List<LoginLogEntry> loginLog { get; } = [];
    [JsonIgnore] public List<SentMail> sentMails { get; } = [];
}

public sealed class Settings
{
    /// <summary>Tetri one bonus point is worth.</summary>
    public int pointValue { get; set; } = 5;
    public int codeLifetimeMinutes { get; set; } = 10;
    public int insurancePercent { get; set; } = 5;
    /// <summary>Home delivery invoice: base fee plus a fee per started kilogram (tetri).</summary>
    public int courierFeeBase { get; set; } = 500;
    public int courierFeePerKg { get; set; } = 100;
    public int receivedPageSize { get; set; } = 5;
}

/// <summary>A fixed user the app signs with before login; accepted only for its own methods.</summary>
public sealed record ServiceUser(string username, string password, List<string> methods);

public sealed class Customer
{
    public int id { get; set; }
    public string identifier { get; set; } = "";
    public string email { get; set; } = "";
    /// <summary>HMAC-SHA256 (lowercase hex) of the plain password, keyed with the app's passwordHashSecret.</summary>
    public string passwordHash { get; set; } = "";
    public bool activated { get; set; } = true;
    public int rulesConfirmed { get; set; }
    public bool requestMarketingConfirmation { get; set; }
    public bool? marketingConsent { get; set; }
    public int isLegal { get; set; }
    public string personalNo { get; set; } = "";
    public string firstName { get; set; } = "";
    public string lastName { get; set; } = "";
    public string firstNameEn { get; set; } = "";
    public string lastNameEn { get; set; } = "";
    public string companyName { get; set; } = "";
    public string companyCode { get; set; } = "";
    public string mobile1 { get; set; } = "";
    public string phone1 { get; set; } = "";
    public TDate birthDate { get; set; }
    public int courierServiceId { get; set; } = 1;
    /// <summary>Tetri.</summary>
    public int balance { get; set; }
    public int debt { get; set; }
    public int points { get; set; }
    public List<StorageTariffPlan> storageTariffPlans { get; set; } = [];
    public List<CustomerAddress> addresses { get; set; } = [];
    /// <summary>Active parcels (getcustomerparcels).</summary>
    public List<Parcel> parcels { get; set; } = [];
    /// <summary>Received parcels (getcustomerreceivedparcels).</summary>
    public List<Parcel> receivedParcels { get; set; } = [];
    public List<BankCard> cards { get; set; } = [];
}

public sealed record StorageTariffPlan(int tariff_storezone_id, int tariff_id, int storezone, int transp_price, int? transp_cur_id);

/// <summary>All members are strings, as the app's CustomerAddress record reads them.</summary>
public sealed class CustomerAddress
{
    public string id { get; set; } = "";
    public string user_id { get; set; } = "";
    public string city_id { get; set; } = "";
    public string zip { get; set; } = "";
    public string address { get; set; } = "";
    public string title { get; set; } = "";
    public string is_main { get; set; } = "0";
}

public sealed class Parcel
{
    public int parcelId { get; set; }
    public string trackingCode { get; set; } = "";
    public string? postCode { get; set; }
    public int? pessWeight { get; set; }
    public int? GPostWeight { get; set; }
    public decimal? GPostParcelHeight { get; set; }
    public decimal? GPostParcelWidth { get; set; }
    public decimal? GPostParcelLength { get; set; }
    public int? GPostVolumeWeight { get; set; }
    public int? transportationPrice { get; set; }
    public int? onlyTransportationPrice { get; set; }
    public int? payed { get; set; }
    public int? insured { get; set; }
    public int? raceId { get; set; }
    /// <summary>The app's Storage number (USA 315, Greece 316, …); null before arrival at a storage.</summary>
    public int? StorageDid { get; set; }
    public int? homeDelivery { get; set; }
    public int curierServiceId { get; set; } = 1;
    public List<DeliveryInvoice> deliveryInvoices { get; set; } = [];
    public List<Product> products { get; set; } = [];
    public string? link { get; set; }
    public int? currency { get; set; }
    public ParcelCondition parcelCondition { get; set; } = new(3, null);
    public bool isRegistered { get; set; }
    public CustomsGroup? parcelCustomsGroupInfo { get; set; }
    public List<Route> Routes { get; set; } = [];

    /// <summary>The newest route: what the app reads as LastRoute.</summary>
    public Route LastRoute() => Routes.OrderBy(r => r.RouteDate.Value).Last();
}

public sealed class DeliveryInvoice
{
    public int deliveryPaymentId { get; set; }
    public string invoiceNo { get; set; } = "";
    public int price { get; set; }
    public TDate payDate { get; set; }
    public TDate createDate { get; set; }
    public int paid { get; set; }
}

public sealed class Product
{
    public decimal? categoryId { get; set; }
    public string? categoryCode { get; set; }
    public string? description { get; set; }
    public string? descriptionEn { get; set; }
    /// <summary>Declared value in hundredths of the parcel's currency.</summary>
    public int price { get; set; }
}

public sealed record ParcelCondition(int? conditionId, int? exciseStatusId);

public sealed record CustomsGroup(decimal GroupParcelId, bool isRequested, bool isCustomsCleared, bool isPaid,
    string? DeclarationInvoice, TDate DeclarationInvoiceDate, bool isUploadedIdentityFront, bool isUploadedIdentityBack,
    bool isUploadedIdentityLegal, bool isUploadedLegalAssurance, decimal? DeclarationPrice);

public sealed class Route
{
    public int RouteID { get; set; }
    public TDate RouteDate { get; set; }
    public TDate VisitDate { get; set; }
    public string? CountryCode { get; set; }
    public int? OfficeID { get; set; }
    public int RouteTypeID { get; set; }
}

public sealed record Race(int raceID, string flightNo, TDate flightDate, int? grossWeight, string? invoiceNo, int storageDid);

public sealed class BankCard
{
    public string bankCardId { get; set; } = "";
    public string cardMaskedPan { get; set; } = "";
    /// <summary>Visa 627, MasterCard 628, Amex 629.</summary>
    public int bankCardType { get; set; }
    public TDate validUntil { get; set; }
    public bool isMain { get; set; }
}

public sealed record Office(decimal OfficeID, int CityID, string OfficeIndex);
public sealed record City(int CityID, string CityNameGE, string CityNameEN, string CityNameRU, List<string> OfficeIndices);
public sealed record ProductCategory(decimal CategoryID, string CategoryCode, string CategoryName, string CategoryNameEN, string CategoryNameRU);
public sealed record OfficeLocation(int id, string zipcode, string latitude, string longitude);
public sealed record OfficeAddress(int id, string lang, string name, string address, string workhours);
public sealed record StorageAddress(string name, string address1, string address1_1, string address2, string city, string state, string zip, string country, string tel);
/// <summary>gelRate: lari for one unit, to price insurance on a declared value.</summary>
public sealed record Currency(int currencyId, string currencyCode, decimal gelRate);
public sealed record DeclareCurrency(int storageDid, int currencyId);
public sealed record DeclareSite(int id, string name, int rating);

public sealed record Session(string sessionKey, string identifier, DateTime created);
public sealed class VerificationCode
{
    public string email { get; set; } = "";
    public bool isPasswordRecovery { get; set; }
    public string code { get; set; } = "";
    public DateTime expires { get; set; }
}
public sealed record LoginLogEntry(DateTime time, string identifier, string? versionOS, string? request);
public sealed record SentMail(string to, string subject, string body);

/// <summary>
/// The app's TDate: written as {"Value": ISO date|null, "ticks": long|null, "str": text}. The seed may
/// give a plain ISO string instead.
/// </summary>
[JsonConverter(typeof(TDateConverter))]
public readonly record struct TDate(DateTime? Value)
{
    public static implicit operator TDate(DateTime d) => new(d);
}

public sealed class TDateConverter : JsonConverter<TDate>
{
    public override TDate Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType == JsonTokenType.Null) return default;
        if (reader.TokenType == JsonTokenType.String) return new(reader.GetDateTime());
        using var doc = JsonDocument.ParseValue(ref reader);
        return doc.RootElement.TryGetProperty("Value", out var v) && v.ValueKind == JsonValueKind.String ? new(v.GetDateTime()) : default;
    }

    public override void Write(Utf8JsonWriter writer, TDate value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        if (value.Value is DateTime d)
        {
            writer.WriteString("Value", d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));
            writer.WriteNumber("ticks", d.Ticks);
            writer.WriteString("str", d.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
        }
        else
        {
            writer.WriteNull("Value");
            writer.WriteNull("ticks");
            writer.WriteString("str", "");
        }
        writer.WriteEndObject();
    }
}
