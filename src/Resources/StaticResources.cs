/*
 * Holds shared lookup data in public static fields that any code can read or replace. The static
 * constructor fills three tables keyed by tracking status codes or result codes: status entries
 * carrying resource keys, message resource keys per result code, and an icon string per status.
 * The storage addresses and appResources are not set here, so they stay null until some caller
 * assigns them.
 */
using System.Collections.Generic;
using Selridex.MobileApp.Models.ViewModels;

namespace Selridex.MobileApp.Resources
{
    // Just static resources
    internal static class StaticResources
    {
        /// <summary>
        /// Eight storage addresses, one field per country; the static constructor leaves each of
        /// them null, so readers must expect null until a caller sets it.
        /// </summary>
        public static StorageAddress usaStorageAddress;

        public static StorageAddress greeceStorageAddress;

        public static StorageAddress turkeyStorageAddress;

        public static StorageAddress italyStorageAddress;

        public static StorageAddress polandStorageAddress;

        public static StorageAddress spainStorageAddress;

        public static StorageAddress ukStorageAddress;

        public static StorageAddress franceStorageAddress;

        /// <summary>
        /// Also left null by the static constructor.
        /// </summary>
        public static Models.ServiceModels.AppResources appResources;

        /// <summary>
        /// Each entry pairs a numeric status code with a resource key that repeats the code as a
        /// suffix, plus a third integer.
        /// </summary>
        public static List<Models.StatusName> statusesResourceNames;

        /// <summary>
        /// Maps each result code to a message resource key, not to the message text itself.
        /// </summary>
        public static Dictionary<Models.ResultCode, string> resultCodeMessageMap;

        /// <summary>
        /// Icon strings per status code, keyed by the same codes as statusesResourceNames except
        /// 75.
        /// </summary>
        public static Dictionary<int, string> trackingIconMap;

        /// <summary>
        /// Runs once, before the first access to any static member, so every reader sees the three
        /// tables already built.
        /// </summary>
        static StaticResources()
        {
            // Twenty entries, matching the initial capacity. The third argument falls from 14 to 1
            // across the first fourteen entries. It is then 100 for most of the remaining codes
            // and 10 for code 111, the same value as code 993.
            statusesResourceNames = new List<Models.StatusName>(20)
            {
                new Models.StatusName(50, "_Predeclare_50", 14)
                ,new Models.StatusName(65, "_UsaReceive_65", 13)
                ,new Models.StatusName(991, "_GreeceReceive_991", 12)
                ,new Models.StatusName(992, "_TurkeyReceive_992", 11)
                ,new Models.StatusName(993, "_ItalyReceive_993", 10)
                ,new Models.StatusName(994, "_PolandReceive_994", 9)
                ,new Models.StatusName(995, "_SpainReceive_995", 8)
                ,new Models.StatusName(996, "_UKReceive_996", 7)
                ,new Models.StatusName(997, "_FranceReceive_997", 6)
                ,new Models.StatusName(60, "_StorageLeave_60", 5)
                ,new Models.StatusName(83, "_GeorgiaReceived_83", 4)
                ,new Models.StatusName(75, "_HeldByCustoms_75", 3)
                ,new Models.StatusName(999, "_OfficeReceive_999", 2)
                ,new Models.StatusName(51, "_CourierReceive_51", 1)
                ,new Models.StatusName(21, "_Issued_21", 100)
                ,new Models.StatusName(3, "_Delivered_3", 100)
                ,new Models.StatusName(111, "_Archived_111", 10)
                ,new Models.StatusName(115, "_Disposed_115", 100)
                ,new Models.StatusName(101, "_Lost_101", 100)
                ,new Models.StatusName(118, "_ToState_118", 100)
            };

            // Both undefined and internalError yield _InternalError, so they share one message
            // key. A result code absent from this map throws KeyNotFoundException through the
            // indexer, while TryGetValue returns false.
            resultCodeMessageMap = new Dictionary<Models.ResultCode, string>()
            {
                { Models.ResultCode.success, "_CodeSuccess" }
                , { Models.ResultCode.accessDenied, "_AccessDenied" }
                , { Models.ResultCode.internalError, "_InternalError" }
                , { Models.ResultCode.invalidInput, "_InvalidInput" }
                , { Models.ResultCode.sessionExpired, "_SessionExpired" }
                , { Models.ResultCode.userNotActivated, "_UserNotActivated" }
                , { Models.ResultCode.userNotFound, "_UserNotFound" }
                , { Models.ResultCode.undefined, "_InternalError" }
                , { Models.ResultCode.noConnection, "_NoConnection" }
                , { Models.ResultCode.codeExpired, "_CodeExpired" }
                , { Models.ResultCode.codeVrong, "_CodeVrong" }
                , { Models.ResultCode.userAlreadyRegistered, "_UserAlreadyRegistered" }
                , { Models.ResultCode.checkMail, "_CheckMail" }
                , { Models.ResultCode.userHasDebt, "_UserHasDebt" }
                , { Models.ResultCode.userHasParcels, "_UserHasParcels" }
                , { Models.ResultCode.userHasBalance, "_UserHasBalance" }
            };

            // Codes 65 and 991 to 997 share one icon string. Code 75 has no entry, so an indexer
            // lookup for it throws and TryGetValue returns false.
            trackingIconMap = new Dictionary<int, string>()
            {
                { 50, "\ue925" }
                , { 65, "\ue979" }
                , { 991, "\ue979" }
                , { 992, "\ue979" }
                , { 993, "\ue979" }
                , { 994, "\ue979" }
                , { 995, "\ue979" }
                , { 996, "\ue979" }
                , { 997, "\ue979" }
                , { 60, "\ue928" }
                , { 83, "\ue927" }
                , { 999, "\ue910" }
                , { 51, "\ue96f" }
                , { 21, "\ue977" }
                , { 3, "\ue95e" }
                , { 111, "\ue980" }
                , { 115, "\ue91f" }
                , { 101, "\ue92c" }
                , { 118, "\ue94f" }
            };
        }
    }
}
