/*
 * Internal record grouping a customer's balance, debt and points figures with a list of storage
 * tariff plans.
 */
using System.Collections.Generic;

namespace Selridex.MobileApp.Models.ServiceModels
{
    record CustomerBalanceInfo(
    string identifier,
    string initials,
    int balance,
    int debt,
    List<StorageTariffPlan> storageTariffPlans,
    int points,
    int pointsAmount);
}
