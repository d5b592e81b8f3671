// Stands in for the company's mobile-app web service (which can't be had here): checks each
// request the way the app forms it and does the method's work on the in-memory State; every reply
// is computed from the state.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Selridex.Server;

/// <summary>The app's ResultCode numbers (src/Models/Constants.cs).</summary>
internal enum Code
{
    success = 1, accessDenied = 2, invalidInput = 3, userNotFound = 4, userNotActivated = 5, internalError = 6,
    sessionExpired = 7, codeExpired = 9, codeVrong = 10, userAlreadyRegistered = 11,
    userHasBalance = 960, userHasDebt = 970, userHasParcels = 980,
}

internal sealed class Refused(Code code, string message) : Exception(message)
{
    public Code Code { get; } = code;
}

internal sealed class Service
{
    public State State { get; }
    /// <summary>Print one line per request (the executable does; in-process use stays quiet).</summary>
    public bool Trace { get; set; }
    readonly string requestSecret;

    internal static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly int[] StorageRoutes = [65, 991, 992, 993, 994, 995, 996, 997];
    static readonly int[] DeclarableRoutes = [50, 60, 75, .. StorageRoutes];
    static readonly int[] InsurableRoutes = [50, .. StorageRoutes];

    enum Access { ServiceUser, Login, Session }
    sealed record Method(Access Access, string? IdField, Func<Customer, JsonObject, Payload?> Run);
    sealed class Payload : Dictionary<string, object?>;

    readonly Dictionary<string, Method> methods;

    public Service(State state, string requestSecret)
    {
        State = state;
        this.requestSecret = requestSecret;
        Method S(string idField, Func<Customer, JsonObject, Payload?> run) => new(Access.Session, idField, run);
        methods = new()
        {
            ["getuser"] = new(Access.Login, null, GetUser),
            ["sendcode"] = new(Access.ServiceUser, null, (_, b) => SendCode(b)),
            ["registercustomer"] = new(Access.ServiceUser, null, (_, b) => RegisterCustomer(b)),
            ["recovercustomer"] = new(Access.ServiceUser, null, (_, b) => RecoverCustomer(b)),
            ["getcatalogdatareg"] = new(Access.ServiceUser, null, (_, _) => CatalogData()),
            ["deletecustomer"] = S("identifier", DeleteCustomer),
            ["loguserlogin"] = S("customerIdentifier", LogUserLogin),
            ["saverulesconfirm"] = S("identifier", (c, _) => { c.rulesConfirmed = 1; return null; }),
            ["getcustomer"] = S("identifier", (c, _) => P(("customerInfo", CustomerInfo(c)), ("customerBalanceInfo", BalanceInfo(c)))),
            ["getcustomeraddresses"] = S("identifier", (c, _) => P(("customerAddresses", c.addresses))),
            ["changecustomeraddress"] = S("identifier", ChangeCustomerAddress),
            ["addaddress"] = S("identifier", AddAddress),
            ["saveconfirmation"] = S("identifier", SaveConfirmation),
            ["getcustomerparcels"] = S("identifier", (c, _) => P(("customerParcels", c.parcels.Select(p => Wire(c, p)).ToList()))),
            ["getcustomerreceivedparcels"] = S("identifier", ReceivedParcels),
            ["declareparcel"] = S("identifier", DeclareParcel),
            ["deleteparcel"] = S("identifier", DeleteParcel),
            ["insureparcel"] = S("identifier", InsureParcel),
            ["deliverparcels"] = S("identifier", DeliverParcels),
            ["payusingpoints"] = S("sessionId", PayUsingPoints),
            ["getpaymentmethods"] = S("sessionId", (c, _) => P(("bankCardInfos", c.cards.Select(k => Card(c, k)).ToList()))),
            ["deletecustomercard"] = S("sessionId", DeleteCard),
            ["getofficelocations"] = S("sessionId", (_, _) => P(("officeLocations", State.officeLocations), ("officeAddresses", State.officeAddresses))),
            ["getcatalogdata"] = S("sessionId", (_, _) => CatalogData()),
            ["getstoragedeclcurrencies"] = S("sessionId", (_, _) => P(("sdcurrencies", State.declareCurrencies
                .Select(d => new { d.storageDid, d.currencyId, currencyCode = CurrencyCode(d.currencyId) }).ToList()))),
            ["getdeclaresites"] = S("sessionId", (_, _) => P(("declareSiteInfos", State.declareSites))),
            ["getstorageaddresses"] = S("sessionId", (_, _) => P(("addresses", State.storageAddresses
                .ToDictionary(a => a.Key, a => JsonSerializer.Serialize(a.Value, Json))))),
            ["getresources"] = S("sessionId", (_, _) => P(("resources", new { State.raceDeadLines }))),
        };
    }

    // ------------------------------------------------------------------ request checking

    /// <summary>One request → the reply body: {"status":{"responseStatus":N,"error":…}, payload members…}.</summary>
    public string Handle(string? name, string? secret, string? authHeader, string? sessionKey, string? body)
    {
        Code code = Code.success;
        string? error = null;
        Payload? payload = null;
        lock (State)
        {
            try { payload = Dispatch(name, secret, authHeader, sessionKey, body); }
            catch (Refused r) { (code, error) = (r.Code, r.Message); }
            catch (Exception e) { (code, error) = (Code.internalError, e.Message); Console.Error.WriteLine(e); }
            var reply = new Payload { ["status"] = new { responseStatus = (int)code, error } };
            if (payload != null) foreach (var member in payload) reply[member.Key] = member.Value;
            if (Trace) Console.WriteLine($"[server] {name} → {(int)code} {code}{(error == null ? "" : ": " + error)}");
            return JsonSerializer.Serialize(reply, Json);
        }
    }

    Payload? Dispatch(string? name, string? secret, string? authHeader, string? sessionKey, string? body)
    {
        if (name == null || !methods.TryGetValue(name, out var method))
            throw Invalid($"unknown method '{name}'");

        string user, pass;
        try
        {
            var auth = JsonNode.Parse(authHeader ?? "") as JsonObject;
            user = Str(auth!, "username") ?? throw new FormatException();
            pass = Str(auth!, "password") ?? throw new FormatException();
        }
        catch (Exception) { throw new Refused(Code.accessDenied, "authHeader must be {\"username\":…,\"password\":…}"); }

        string expected = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(user + pass + name + requestSecret)));
        if (!string.Equals(secret, expected, StringComparison.OrdinalIgnoreCase))
            throw new Refused(Code.accessDenied, "request hash (secret) does not match");

        JsonObject request;
        try { request = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject ?? throw new FormatException(); }
        catch (Exception) { throw Invalid("the body is not a JSON object"); }

        if (method.Access == Access.ServiceUser || State.serviceUsers.Any(u => u.username == user))
        {
            var serviceUser = State.serviceUsers.FirstOrDefault(u => u.username == user && u.password == pass)
                ?? throw new Refused(Code.accessDenied, $"'{name}' needs its service user");
            if (!serviceUser.methods.Contains(name))
                throw new Refused(Code.accessDenied, $"service user '{user}' may not call '{name}'");
            return method.Run(null!, request);
        }

        var customer = FindCustomer(user) ?? throw new Refused(Code.userNotFound, $"no customer with e-mail '{user}'");
        if (!string.Equals(customer.passwordHash, pass, StringComparison.OrdinalIgnoreCase))
            throw new Refused(Code.accessDenied, "wrong password");

        if (method.Access == Access.Session)
        {
            if (string.IsNullOrEmpty(sessionKey) || !State.sessions.TryGetValue(sessionKey, out var session) || session.identifier != customer.identifier)
                throw new Refused(Code.sessionExpired, "no such session for this customer: log in again");
            if (Str(request, method.IdField!) != customer.identifier)
                throw new Refused(Code.accessDenied, $"'{method.IdField}' is not the signed-in customer's identifier");
        }
        return method.Run(customer, request);
    }

    // ------------------------------------------------------------------ account methods

    Payload GetUser(Customer c, JsonObject _)
    {
        if (!c.activated) throw new Refused(Code.userNotActivated, "the account is not activated");
        string key = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
        State.sessions[key] = new Session(key, c.identifier, DateTime.Now);
        return P(("user", new { c.id, c.identifier, sessionKey = key, c.rulesConfirmed }));
    }

    Payload? SendCode(JsonObject b)
    {
        string email = Email(Str(b, "userEmail"));
        bool recovery = Bool(b, "isPasswordRecovery") ?? false;
        bool known = FindCustomer(email) != null;
        if (!recovery && known) throw new Refused(Code.userAlreadyRegistered, $"'{email}' is already registered");
        if (recovery && !known) throw new Refused(Code.userNotFound, $"no customer with e-mail '{email}'");

        var code = new VerificationCode
        {
            email = email, isPasswordRecovery = recovery,
            code = RandomNumberGenerator.GetInt32(1_000_000, 10_000_000).ToString(CultureInfo.InvariantCulture),
            expires = DateTime.Now.AddMinutes(State.settings.codeLifetimeMinutes),
        };
        State.codes.RemoveAll(x => x.email == email && x.isPasswordRecovery == recovery);
        State.codes.Add(code);

        // The e-mail can't be sent from here: the message the user would get goes to stdout.
        var mail = new SentMail(email, "Selridex verification code",
            $"Your verification code for {(recovery ? "password recovery" : "registration")} is {code.code}. " +
            $"It is valid for {State.settings.codeLifetimeMinutes} minutes (until {code.expires:HH:mm}).");
        State.sentMails.Add(mail);
        Console.WriteLine($"[mail] To: {mail.to} | Subject: {mail.subject} | {mail.body}");
        return null;
    }

    /// <summary>Checks a code sent to e-mail for the purpose; the caller removes it once used.</summary>
    VerificationCode CheckCode(string email, bool recovery, string? code)
    {
        var sent = State.codes.FirstOrDefault(x => x.email == email && x.isPasswordRecovery == recovery);
        if (sent == null || sent.code != code?.Trim()) throw new Refused(Code.codeVrong, "wrong verification code");
        if (sent.expires < DateTime.Now) throw new Refused(Code.codeExpired, "the verification code has expired");
        return sent;
    }

    Payload? RegisterCustomer(JsonObject b)
    {
        string mail = Email(Str(b, "Mail"));
        string password = Need(Str(b, "Password"), "Password");
        int isLegal = (int?)Num(b, "isLegal") ?? -1;
        if (isLegal is not (0 or 1)) throw Invalid("isLegal must be 0 or 1");
        string T(string key) => Str(b, key)?.Trim() ?? "";
        if (isLegal == 1) { Need(T("CompanyName"), "CompanyName"); Need(T("CompanyCode"), "CompanyCode"); }
        else { Need(T("PersonalNo"), "PersonalNo"); Need(T("FirstNameEn"), "FirstNameEn"); Need(T("LastNameEn"), "LastNameEn"); }
        int cityId = (int?)Num(b, "CityId") ?? 0;
        if (State.cities.All(c => c.CityID != cityId)) throw Invalid($"unknown CityId {cityId}");
        string address = Need(T("Address"), "Address");
        string mobile = Need(T("Mobile"), "Mobile");
        DateTime? birth = null;
        if (T("BirthDate") is { Length: > 0 } bd)
            birth = DateTime.TryParseExact(bd, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : throw Invalid("BirthDate must be yyyy-MM-dd");

        var code = CheckCode(mail, false, Str(b, "Code"));
        if (FindCustomer(mail) != null) throw new Refused(Code.userAlreadyRegistered, $"'{mail}' is already registered");
        if (isLegal == 0 && State.customers.Any(c => c.isLegal == 0 && c.personalNo == T("PersonalNo")))
            throw new Refused(Code.userAlreadyRegistered, "this personal number is already registered");
        if (isLegal == 1 && State.customers.Any(c => c.isLegal == 1 && c.companyCode == T("CompanyCode")))
            throw new Refused(Code.userAlreadyRegistered, "this company number is already registered");

        var customer = new Customer
        {
            id = State.customers.Select(c => c.id).DefaultIfEmpty(1000).Max() + 1,
            identifier = NextIdentifier(), email = mail, passwordHash = password.ToLowerInvariant(),
            rulesConfirmed = 0, requestMarketingConfirmation = true, isLegal = isLegal,
            personalNo = isLegal == 0 ? T("PersonalNo") : "", companyName = T("CompanyName"), companyCode = T("CompanyCode"),
            firstName = T("FirstNameGe"), lastName = T("LastNameGe"), firstNameEn = T("FirstNameEn"), lastNameEn = T("LastNameEn"),
            mobile1 = mobile, phone1 = T("Phone"), birthDate = new TDate(birth),
            storageTariffPlans = [.. State.defaultTariffPlans],
        };
        customer.addresses.Add(new CustomerAddress
        {
            id = NextAddressId(), user_id = customer.id.ToString(CultureInfo.InvariantCulture), city_id = cityId.ToString(CultureInfo.InvariantCulture),
            zip = T("Zip"), address = address, title = T("AddressName") is { Length: > 0 } t ? t : "Main Address", is_main = "1",
        });
        State.customers.Add(customer);
        State.codes.Remove(code);
        if (Trace) Console.WriteLine($"[server] registered {(isLegal == 1 ? "company" : "person")} {customer.identifier} <{mail}>");
        return null;
    }

    Payload? RecoverCustomer(JsonObject b)
    {
        string mail = Email(Str(b, "Mail"));
        string password = Need(Str(b, "Password"), "Password");
        var code = CheckCode(mail, true, Str(b, "Code"));
        var customer = FindCustomer(mail) ?? throw new Refused(Code.userNotFound, $"no customer with e-mail '{mail}'");
        customer.passwordHash = password.ToLowerInvariant();
        State.codes.Remove(code);
        EndSessions(customer);
        return null;
    }

    Payload? DeleteCustomer(Customer c, JsonObject b)
    {
        if ((Str(b, "personalNo") ?? "") != c.personalNo) throw new Refused(Code.accessDenied, "personalNo is not the customer's");
        // Same order as the app's own checks (AppShell.deleteCustomer).
        if (c.debt != 0) throw new Refused(Code.userHasDebt, "the customer has a debt");
        if (c.parcels.Count > 0) throw new Refused(Code.userHasParcels, "the customer has active parcels");
        if (c.balance > 100) throw new Refused(Code.userHasBalance, "the customer has a balance");
        State.customers.Remove(c);
        EndSessions(c);
        State.codes.RemoveAll(x => x.email == c.email);
        if (Trace) Console.WriteLine($"[server] deleted customer {c.identifier} <{c.email}>");
        return null;
    }

    Payload? LogUserLogin(Customer c, JsonObject b)
    {
        var entry = new LoginLogEntry(DateTime.Now, c.identifier, Str(b, "versionOS"), Str(b, "request"));
        State.loginLog.Add(entry);
        if (Trace) Console.WriteLine($"[login-log] {entry.time:s} {entry.identifier} {entry.versionOS} {entry.request}");
        return null;
    }

    // ------------------------------------------------------------------ customer methods

    Payload? ChangeCustomerAddress(Customer c, JsonObject b)
    {
        decimal id = Num(b, "addressId") ?? throw Invalid("addressId missing");
        var address = c.addresses.FirstOrDefault(a => decimal.TryParse(a.id, CultureInfo.InvariantCulture, out var n) && n == id)
            ?? throw Invalid($"the customer has no address {id}");
        if (Bool(b, "delete") == true)
        {
            if (address.is_main == "1") throw Invalid("the main address can't be deleted");
            if (c.addresses.Count == 1) throw Invalid("the last address can't be deleted");
            c.addresses.Remove(address);
        }
        else if (Bool(b, "setMain") == true)
        {
            foreach (var a in c.addresses) a.is_main = "0";
            address.is_main = "1";
            if (Str(b, "zip") is { Length: > 0 } zip) address.zip = zip.Trim();
        }
        else throw Invalid("neither delete nor setMain is true");
        return null;
    }

    Payload? AddAddress(Customer c, JsonObject b)
    {
        var a = b["customerAddressParams"] as JsonObject ?? throw Invalid("customerAddressParams missing");
        if (Str(a, "identifier") != c.identifier) throw new Refused(Code.accessDenied, "customerAddressParams.identifier is not the customer's");
        int cityId = (int?)Num(a, "cityId") ?? 0;
        if (State.cities.All(x => x.CityID != cityId)) throw Invalid($"unknown cityId {cityId}");
        c.addresses.Add(new CustomerAddress
        {
            id = NextAddressId(), user_id = c.id.ToString(CultureInfo.InvariantCulture), city_id = cityId.ToString(CultureInfo.InvariantCulture),
            zip = Str(a, "zip")?.Trim() ?? "", address = Need(Str(a, "address")?.Trim(), "address"),
            title = Need(Str(a, "addressName")?.Trim(), "addressName"), is_main = c.addresses.Count == 0 ? "1" : "0",
        });
        return null;
    }

    Payload? SaveConfirmation(Customer c, JsonObject b)
    {
        c.marketingConsent = Bool(b, "agree") ?? throw Invalid("agree missing");
        c.requestMarketingConfirmation = false;
        return null;
    }

    // ------------------------------------------------------------------ parcel methods

    Payload ReceivedParcels(Customer c, JsonObject b)
    {
        int rows = Math.Clamp((int?)Num(b, "rowCount") ?? 0, 0, 100) is > 0 and var r ? r : State.settings.receivedPageSize;
        int page = (int?)Num(b, "pageNum") ?? 1;
        if (page < 1) throw Invalid("pageNum is 1-based");
        var all = c.receivedParcels.OrderByDescending(p => p.LastRoute().RouteDate.Value).ToList();
        return P(("customerReceivedParcels", new
        {
            parcels = all.Skip((page - 1) * rows).Take(rows).Select(p => Wire(c, p)).ToList(),
            pageNum = page,
            pageCount = Math.Max(1, (all.Count + rows - 1) / rows),
            parcelsTotalCount = all.Count,
        }));
    }

    Payload? DeclareParcel(Customer c, JsonObject b)
    {
        var d = b["declareParcelParams"] as JsonObject ?? throw Invalid("declareParcelParams missing");
        if (Str(d, "identifier") != c.identifier) throw new Refused(Code.accessDenied, "declareParcelParams.identifier is not the customer's");
        string code = Need(Str(d, "trackingCode")?.Trim().ToUpperInvariant(), "trackingCode");
        if (!Regex.IsMatch(code, "^[A-Z0-9_-]+$")) throw Invalid("trackingCode may hold only letters, digits, - and _");
        string link = Need(Str(d, "link")?.Trim(), "link");
        int currency = (int?)Num(d, "currencyID") ?? throw Invalid("currencyID missing");
        var products = (d["products"] as JsonArray ?? new JsonArray()).Select(ReadProduct).ToList();
        if (products.Count == 0) throw Invalid("no products");

        var (owner, parcel) = AllParcels().FirstOrDefault(x => x.parcel.trackingCode == code);
        if (parcel == null)
        {
            if (State.declareCurrencies.All(x => x.currencyId != currency)) throw Invalid($"currency {currency} can't be declared");
            var now = DateTime.Now;
            parcel = new Parcel
            {
                parcelId = AllParcels().Select(x => x.parcel.parcelId).DefaultIfEmpty(0).Max() + 1,
                trackingCode = code, pessWeight = 0, transportationPrice = 0, onlyTransportationPrice = 0, payed = 0, insured = 0,
                homeDelivery = 0, curierServiceId = c.courierServiceId,
                Routes = [new Route { RouteID = NextRouteId(), RouteDate = now, VisitDate = now, RouteTypeID = 50 }],
            };
            c.parcels.Add(parcel);
        }
        else
        {
            if (owner != c) throw new Refused(Code.accessDenied, $"parcel {code} belongs to another customer");
            if (!c.parcels.Contains(parcel)) throw Invalid($"parcel {code} has already been received");
            if (!DeclarableRoutes.Contains(parcel.LastRoute().RouteTypeID)) throw Invalid($"parcel {code} can no longer be declared");
            if (parcel.insured == 1) throw Invalid($"parcel {code} is insured; its declaration is fixed");
            if (!State.declareCurrencies.Any(x => x.currencyId == currency && (parcel.StorageDid == null || x.storageDid == parcel.StorageDid)))
                throw Invalid($"currency {currency} can't be declared for this storage");
        }
        parcel.link = link;
        parcel.products = products;
        parcel.currency = currency;
        return null;
    }

    Product ReadProduct(JsonNode? node)
    {
        var o = node as JsonObject ?? throw Invalid("a product must be an object");
        decimal? id = Num(o, "categoryId");
        var category = State.productCategories.FirstOrDefault(x => x.CategoryID == id) ?? throw Invalid($"unknown product category {id}");
        int price = (int)(Num(o, "price") ?? 0);
        if (price <= 0) throw Invalid("a product's price must be above 0");
        return new Product { categoryId = category.CategoryID, categoryCode = category.CategoryCode, description = category.CategoryName, descriptionEn = category.CategoryNameEN, price = price };
    }

    Payload? DeleteParcel(Customer c, JsonObject b)
    {
        var parcel = OwnParcel(c, Str(b, "trackingCode"));
        if (parcel.LastRoute().RouteTypeID != 50 || parcel.isRegistered) throw Invalid("only a predeclared, unregistered parcel can be deleted");
        c.parcels.Remove(parcel);
        return null;
    }

    Payload? InsureParcel(Customer c, JsonObject b)
    {
        var parcel = OwnParcel(c, Str(b, "trackingCode"));
        if (parcel.insured == 1) throw Invalid("the parcel is already insured");
        if (string.IsNullOrEmpty(parcel.link) || parcel.products.Count == 0) throw Invalid("declare the parcel first");
        if (!InsurableRoutes.Contains(parcel.LastRoute().RouteTypeID)) throw Invalid("the parcel has left the storage: too late to insure");
        decimal rate = State.currencies.FirstOrDefault(x => x.currencyId == parcel.currency)?.gelRate ?? throw Invalid("the parcel's currency has no rate");
        // Declared value (hundredths of the currency) × rate = tetri; the premium is a percentage of it.
        int premium = (int)Math.Round(parcel.products.Sum(p => p.price) * rate * State.settings.insurancePercent / 100m, MidpointRounding.AwayFromZero);
        parcel.onlyTransportationPrice ??= parcel.transportationPrice ?? 0;
        parcel.transportationPrice = (parcel.transportationPrice ?? 0) + premium;
        parcel.insured = 1;
        return null;
    }

    Payload? DeliverParcels(Customer c, JsonObject b)
    {
        decimal id = Num(b, "identifyParcelId") ?? throw Invalid("identifyParcelId missing");
        var tapped = c.parcels.FirstOrDefault(p => p.parcelId == id) ?? throw Invalid($"the customer has no active parcel {id}");
        if (tapped.LastRoute().RouteTypeID != 999 || tapped.raceId == null) throw Invalid("the parcel is not waiting at an office");
        // The same group the app's courier page lists: same flight and courier service, waiting at an office.
        var group = c.parcels.Where(p => p.raceId == tapped.raceId && p.curierServiceId == tapped.curierServiceId && p.LastRoute().RouteTypeID == 999).ToList();
        var codes = (b["trackingCodes"] as JsonArray ?? throw Invalid("trackingCodes missing")).Select(n => n?.GetValue<string>() ?? "").Distinct().ToList();
        var chosen = codes.Select(t => group.FirstOrDefault(p => p.trackingCode == t) ?? throw Invalid($"parcel {t} is not in this delivery group")).ToList();
        foreach (var p in chosen)
        {
            if ((p.pessWeight ?? 0) >= 10000) throw Invalid($"parcel {p.trackingCode} weighs 10 kg or more");
            if (!CustomsFree(p)) throw Invalid($"parcel {p.trackingCode} is not cleared by customs");
        }
        int grams = chosen.Sum(p => p.pessWeight ?? 0);
        if (grams >= 10000) throw Invalid("the chosen parcels weigh 10 kg or more together");

        int fee = chosen.Count == 0 ? 0 : State.settings.courierFeeBase + State.settings.courierFeePerKg * ((grams + 999) / 1000);
        var invoice = tapped.deliveryInvoices.FirstOrDefault(i => i.paid == 0);
        if (invoice == null)
        {
            int next = AllParcels().SelectMany(x => x.parcel.deliveryInvoices).Select(i => i.deliveryPaymentId).DefaultIfEmpty(0).Max() + 1;
            invoice = new DeliveryInvoice { deliveryPaymentId = next, invoiceNo = $"DLV-{next:D6}", createDate = DateTime.Now, paid = 0 };
            foreach (var p in group) p.deliveryInvoices.Add(invoice);
        }
        foreach (var i in group.SelectMany(p => p.deliveryInvoices).Where(i => i.deliveryPaymentId == invoice.deliveryPaymentId))
            i.price = fee;
        foreach (var p in group) p.homeDelivery = chosen.Contains(p) ? 1 : 0;
        return null;
    }

    static bool CustomsFree(Parcel p) => p.parcelCustomsGroupInfo?.isCustomsCleared == true || p.parcelCondition.exciseStatusId != 1;

    // ------------------------------------------------------------------ billing methods

    Payload PayUsingPoints(Customer c, JsonObject _)
    {
        int value = State.settings.pointValue;
        object Result(bool success, string description) => new { success, description };
        if (c.debt <= 0) return P(("paymentResult", Result(false, "there is no debt to pay")));
        int needed = (c.debt + value - 1) / value;
        if (c.points < needed)
            return P(("paymentResult", Result(false, $"the points are worth {Gel(c.points * value)} GEL, the debt is {Gel(c.debt)} GEL")));
        int debt = c.debt;
        c.points -= needed;
        c.debt = 0;
        return P(("paymentResult", Result(true, $"paid {Gel(debt)} GEL with {needed} points")));
    }

    Payload? DeleteCard(Customer c, JsonObject b)
    {
        var card = c.cards.FirstOrDefault(k => k.bankCardId == Str(b, "cardId")) ?? throw Invalid("the customer has no such card");
        c.cards.Remove(card);
        if (card.isMain && c.cards.Count > 0) c.cards[0].isMain = true;
        return null;
    }

    object Card(Customer c, BankCard k) => new
    {
        k.bankCardId, k.cardMaskedPan, k.bankCardType,
        cardExpiry = k.validUntil.Value?.ToString("MM/yy", CultureInfo.InvariantCulture) ?? "",
        k.validUntil, customerId = c.id, k.isMain,
        isValid = k.validUntil.Value > DateTime.Now,
        lastDigits = k.cardMaskedPan.Length >= 4 ? k.cardMaskedPan[^4..] : k.cardMaskedPan,
    };

    // ------------------------------------------------------------------ reply records

    Payload CatalogData() => P(("offices", State.offices), ("cities", State.cities), ("productCategories", State.productCategories));

    object CustomerInfo(Customer c)
    {
        var main = MainAddress(c);
        return new
        {
            c.personalNo, c.identifier, c.firstName, c.firstNameEn, c.lastName, c.lastNameEn, c.companyName, c.companyCode,
            c.email, c.mobile1, c.phone1, c.birthDate, c.courierServiceId,
            address = main?.address ?? "",
            cityId = int.TryParse(main?.city_id, out var city) ? city : 0,
            c.requestMarketingConfirmation,
        };
    }

    object BalanceInfo(Customer c) => new
    {
        c.identifier,
        initials = string.Concat(new[] { c.firstNameEn, c.lastNameEn }.Where(n => n.Length > 0).Select(n => char.ToUpperInvariant(n[0]))),
        c.balance, c.debt, c.storageTariffPlans, c.points,
        pointsAmount = c.points * State.settings.pointValue,
    };

    /// <summary>A parcel as the app's ParcelInfo record reads it.</summary>
    object Wire(Customer c, Parcel p)
    {
        var race = State.races.FirstOrDefault(r => r.raceID == p.raceId);
        var main = MainAddress(c);
        int value = p.products.Sum(x => x.price);
        return new
        {
            p.parcelId, p.trackingCode, postCode = p.postCode ?? main?.zip, c.identifier, p.pessWeight, p.GPostWeight,
            p.GPostParcelHeight, p.GPostParcelWidth, p.GPostParcelLength, p.GPostVolumeWeight,
            p.transportationPrice, p.onlyTransportationPrice, p.payed, p.insured, p.raceId, p.StorageDid,
            race = race == null ? null : new
            {
                race.raceID, race.flightNo,
                parcelCount = AllParcels().Count(x => x.parcel.raceId == race.raceID),
                race.flightDate, race.grossWeight, race.invoiceNo, race.storageDid,
            },
            address = main == null ? "" : $"{State.cities.FirstOrDefault(x => x.CityID.ToString(CultureInfo.InvariantCulture) == main.city_id)?.CityNameEN}, {main.address}",
            p.homeDelivery, p.curierServiceId, p.deliveryInvoices, p.products, p.link,
            price = p.products.Count > 0 ? value : (int?)null,
            priceText = p.products.Count > 0 ? $"{(value / 100m).ToString("0.00", CultureInfo.InvariantCulture)} {CurrencyCode(p.currency)}" : "",
            p.currency, p.parcelCondition, p.isRegistered, p.parcelCustomsGroupInfo,
            LastRoute = p.LastRoute(), p.Routes,
        };
    }

    // ------------------------------------------------------------------ helpers

    Customer? FindCustomer(string email) => State.customers.FirstOrDefault(c => string.Equals(c.email, email.Trim(), StringComparison.OrdinalIgnoreCase));
    static CustomerAddress? MainAddress(Customer c) => c.addresses.FirstOrDefault(a => a.is_main == "1");
    IEnumerable<(Customer owner, Parcel parcel)> AllParcels() => State.customers.SelectMany(c => c.parcels.Concat(c.receivedParcels).Select(p => (c, p)));
    string? CurrencyCode(int? id) => State.currencies.FirstOrDefault(x => x.currencyId == id)?.currencyCode;
    void EndSessions(Customer c) { foreach (var key in State.sessions.Where(s => s.Value.identifier == c.identifier).Select(s => s.Key).ToList()) State.sessions.Remove(key); }

    Parcel OwnParcel(Customer c, string? trackingCode)
    {
        string code = Need(trackingCode?.Trim().ToUpperInvariant(), "trackingCode");
        return c.parcels.FirstOrDefault(p => p.trackingCode == code)
            ?? (AllParcels().Any(x => x.parcel.trackingCode == code)
                ? throw new Refused(Code.accessDenied, $"parcel {code} is not among the customer's active parcels")
                : throw Invalid($"no parcel {code}"));
    }

    string NextIdentifier() => "SX" + (State.customers.Select(c => int.TryParse(c.identifier.AsSpan(2), out var n) ? n : 0).DefaultIfEmpty(100000).Max() + 1);
    string NextAddressId() => (State.customers.SelectMany(c => c.addresses).Select(a => int.TryParse(a.id, out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
    int NextRouteId() => AllParcels().SelectMany(x => x.parcel.Routes).Select(r => r.RouteID).DefaultIfEmpty(0).Max() + 1;

    static string Gel(int tetri) => (tetri / 100m).ToString("0.00", CultureInfo.InvariantCulture);
    static Payload P(params (string name, object? value)[] members) { var p = new Payload(); foreach (var (n, v) in members) p[n] = v; return p; }
    static Refused Invalid(string message) => new(Code.invalidInput, message);
    static string Need(string? value, string what) => string.IsNullOrWhiteSpace(value) ? throw Invalid($"{what} is required") : value;
    static string Email(string? value)
    {
        string email = Need(value, "e-mail").Trim().ToLowerInvariant();
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? email : throw Invalid($"'{email}' is not an e-mail address");
    }
    static string? Str(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue(out string? s) ? s : null;
    static decimal? Num(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue(out decimal d) ? d : null;
    static bool? Bool(JsonObject o, string key) => o[key] is JsonValue v && v.TryGetValue(out bool b) ? b : null;
}
