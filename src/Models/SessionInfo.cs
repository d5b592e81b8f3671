/*
 * Positional record holding a session's id, identifier, session key and rulesConfirmed integer.
 */
#nullable enable
namespace Selridex.MobileApp.Models
{
    internal record SessionInfo(
        int id,
        string identifier,
        string sessionKey,
        int rulesConfirmed
    );
}
