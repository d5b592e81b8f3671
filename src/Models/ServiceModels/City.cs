/*
 * Immutable record pairing a city ID with three name variants and a list of office index strings.
 */
using System.Collections.Generic;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record City(
        int CityID, 
        string CityNameGE, 
        string CityNameEN, 
        string CityNameRU, 
        List<string> OfficeIndices);
}
