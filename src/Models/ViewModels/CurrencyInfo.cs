/*
 * Currency view model whose typed equality and hash code depend only on currencyId, ignoring
 * currencyCode.
 */
using System;
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ViewModels
{
    public class CurrencyInfo : IEquatable<CurrencyInfo>
    {
        public decimal currencyId { get; set; }
        public string? currencyCode { get; set; }
        /// <summary>
        /// A null other gives false, because comparing a decimal with a null decimal? is false.
        /// </summary>
        public bool Equals(CurrencyInfo? other) => currencyId == other?.currencyId;
        public override int GetHashCode() => currencyId.GetHashCode();
    }
}
