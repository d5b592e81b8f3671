/*
 * Checks UtilitiesLocal's conversions and the HMAC extension directly, with no UI or server.
 */
using System.Globalization;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Tests;

public class UtilitiesLocalTests
{
    [Fact]
    public void AStorageArrivalTakesItsStoragesStatusOnceAndForAll()
    {
        // Route 65 at the Greece storage maps to 991, and 991 maps to itself, so applying it twice
        // is harmless; another storage or route id keeps its value.
        int greece = UtilitiesLocal.getCorrectRouteTypeId(65, Storage.Greece);
        Assert.Equal(991, greece);
        Assert.Equal(991, UtilitiesLocal.getCorrectRouteTypeId(greece, Storage.Greece));   // the tracking page applies it again
        Assert.Equal(65, UtilitiesLocal.getCorrectRouteTypeId(65, Storage.USA));
        Assert.Equal(60, UtilitiesLocal.getCorrectRouteTypeId(60, Storage.Greece));
    }

    [Fact]
    public void ValuesFromTheServiceConvertTheSameOnEveryPhone()
    {
        // An insured flag of 0 is not insured (a declaration opens read-only only when insured).
        Assert.False(UtilitiesLocal.IsNotEmpty((int?)0));
        Assert.True(UtilitiesLocal.IsNotEmpty((int?)1));

        var culture = CultureInfo.CurrentCulture;
        // Parsing must accept the dot even under a decimal-comma culture; finally restores the
        // culture so later tests do not inherit it.
        CultureInfo.CurrentCulture = new CultureInfo("ka-GE");   // a decimal comma
        try { Assert.Equal(41.71, UtilitiesLocal.ConvertTo<double>("41.71")); }
        finally { CultureInfo.CurrentCulture = culture; }
        // A null value converts to null for a nullable target instead of failing.
        Assert.Null(UtilitiesLocal.ConvertTo<decimal?>(null));

        // A fixed message and key must give exactly this hex digest.
        Assert.Equal("f7bc83f430538424b13298e6aa6fb143ef4d59a14946175997479dbc2d1a3cd8",
            "The quick brown fox jumps over the lazy dog".ToHmacSHA256("key"));
    }
}
