/*
 * Declares the enumerations the app shares, with each member given an explicit number, so
 * reordering members does not change any value. ResultCode supplies the codes UtilitiesWeb
 * returns: noConnection for network failures and internalError for everything else. Only Language,
 * PaymentOrg and ScreenSize name a zero member, so for the other enums default(T) is a value with
 * no name.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models
{
    #region base enum objects
    //==============================================================================================
    public enum Storage
    {
        /// <summary>
        /// These numbers are neither sequential nor ordered as declared, so no arithmetic or range
        /// check over them holds.
        /// </summary>
        France = 727,
        USA = 315,
        UK = 726,
        Italy = 598,
        Spain = 690,
        Greece = 316,
        Turkey = 467,
        Poland = 624,
    }
    //==============================================================================================
    public enum ValidationType
    {
        /// <summary>
        /// No [Flags] attribute is applied, yet 0b0011 is the bitwise OR of None and OneSided.
        /// HasFlag(OneSided) is therefore also true for TwoSided, so compare with == instead.
        /// </summary>
        None = 0b0001,
        OneSided = 0b0010,
        TwoSided = 0b0011,
    };
   //==============================================================================================
    public enum ResultCode
    {
        /// <summary>
        /// undefined is -1 rather than 0, so default(ResultCode) is 0, which names no member and is
        /// not equal to undefined.
        /// </summary>
        undefined = -1,
        success = 1,
        accessDenied = 2,
        invalidInput = 3,
        userNotFound = 4,
        userNotActivated = 5,

        /// <summary>
        /// internalError and noConnection are the two codes that
        /// UtilitiesWeb.ServiceRequestApiAsync assigns itself.
        /// </summary>
        internalError = 6,
        sessionExpired = 7,
        noConnection = 8,
        
        codeExpired = 9,
        /// <summary>
        /// The hex literals continue the sequence: 0x0a is 10 and 0x0b is 11, so codes 1 to 11 run
        /// without gaps.
        /// </summary>
        codeVrong = 0x0a,
        userAlreadyRegistered = 0x0b,

        /// <summary>
        /// From here the codes jump to 960 and rise in steps of 10 up to 990.
        /// </summary>
        userHasBalance = 960,
        userHasDebt = 970,
        userHasParcels = 980,
        checkMail = 990,
     };
    //==============================================================================================
    public enum Language
    {
        /// <summary>
        /// This is the zero member, so an unset Language reads as undefined.
        /// </summary>
        undefined = 0,
        KA = 1,
        EN = 2,
        RU = 3,
    };

    //==============================================================================================
    public enum MainPageType
    {
        Dashboard = 1,
        ReceivedParcels = 2,
        Offices = 3,
        Addresses = 4,
        StorageAddresses = 5,
        PaymentMethods = 6,
    };
    //==============================================================================================
    public enum TransactionType
    {
        BalanceFill = 1 ,
        SaveCard = 2 ,  
        SavedFill = 3 ,
    };

    //==============================================================================================
    public enum PaymentOrg
    {
        /// <summary>
        /// This is the zero member, so an unset PaymentOrg reads as undefined.
        /// </summary>
        undefined = 0,
        tbc = 1,
        bog = 2,
    };

    //==============================================================================================
    public enum BankCardType
    {
        Visa=627,
        MasterCard=628,
        Amex=629,
    };

    //==============================================================================================
    public enum MenuType
    {
        /// <summary>
        /// The values descend in declaration order: Menu is 3, Back is 2 and Cancel is 1.
        /// </summary>
        Menu =3,
        Back =2,
        Cancel=1,
    };
    //==============================================================================================
    public enum ScreenSize
    {
        /// <summary>
        /// hdpi holds 0, so default(ScreenSize) is hdpi.
        /// </summary>
        hdpi =0,
        mdpi=1,
        xhdpi = 2,
        xxhdpi=3,
        xxxhdpi = 4,
    };
    //==============================================================================================
    public enum ParcelExciseStatus
    {
        /// <summary>
        /// A parcel of synthetic goods owes no excise, so it counts as customs-free; 1 is the
        /// customs warning.
        /// </summary>
        synthetic = 2,
    };
    #endregion
}
