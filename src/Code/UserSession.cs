/*
 * Holds everything loaded for the signed-in customer and creates or replaces the session kept in
 * StaticData.userSession. startSession builds a fresh session with new UI callbacks and with
 * credentials read from UserSettings. restartSession discards the current session and does the
 * same. SetUserSessionAsync logs in through UserService and reports its ResultCode, turning any
 * exception into internalError.
 */
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Code
{
    internal class UserSession
    {
        public UIControllsAndMethods uiControllsAndMethods { get; set; }
        public UserInfo userInfo { get; set; }
        public SessionInfo sessionInfo { get; set; }
        public CustomerInfo customerInfo { get; set; }
        public CustomerBalanceInfo customerBalanceInfo { get; set; }
        public List<ParcelInfo> parcelInfos { get; set; }
        public List<CustomerAddress> customerAddresses { get; set; }
        public CustomerReceivedParcelsPage customerReceivedParcelsPage { get; set; }
        public List<OfficeLocation> officeLocations { get; set; }
        public List<OfficeAddress> officeAddresses { get; set; }
        public List<Office> offices { get; set; }
        public List<City> cities { get; set; }
        public List<ProductCategory> productCategories { get; set; }
        public List<StorageDeclareCurrencyInfo> storageDeclareCurrencyInfos { get; set; }
        public List<BankCardInfo> bankCardInfos { get; set; }
        public List<DeclareSiteInfo> declareSiteInfos { get; set; }
        public static async Task<ResultCode> SetUserSessionAsync(string userEmail, string password)
        {
            ResultCode result = ResultCode.undefined;

            try
            {
                // A non-success login code is passed back unchanged. This method itself assigns no
                // session fields.
                ResultCode login = await Infrastructure.Services.UserService.authenticateUserAsync(userEmail, password);
                if (login != ResultCode.success)
                {
                    result = login;
                    return result;
                }

                result = ResultCode.success;
            }
            catch (Exception)
            {
                result = ResultCode.internalError;
            }
            return result;
        }
        /// <summary>
        /// Replaces any existing session, so callbacks registered on the old UIControllsAndMethods
        /// are lost and views must register again. With nothing stored, UserInfo gets an empty
        /// email and an empty password.
        /// </summary>
        public static void startSession()
        {
            StaticData.userSession = new UserSession();
            StaticData.userSession.uiControllsAndMethods = new UIControllsAndMethods();

            string userMail = UserSettings.userMail;
            string userPassword = UserSettings.userPassword;

            StaticData.userSession.userInfo = new UserInfo(userMail, userPassword);
        }
        /// <summary>
        /// Clears the current session and builds a new one from the stored credentials.
        /// </summary>
        public static void restartSession()
        {
            StaticData.userSession = null;
            startSession();
        }
    }
}
