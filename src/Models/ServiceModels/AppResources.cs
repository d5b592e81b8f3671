/*
 * Immutable record carrying one optional nested string map keyed by Storage.
 */
using System.Collections.Generic;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record AppResources(
        Dictionary<Storage, Dictionary<string, string>>? raceDeadLines
        );
}
