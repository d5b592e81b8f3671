/*
 * Positional record holding a username and password as plain strings.
 */
namespace Selridex.MobileApp.Models
{
    internal record UserInfo(
        string username,
        string password
    );
}
