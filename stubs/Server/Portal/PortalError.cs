// Part of the stand-in portal (stubs/Server): a refused request, answered with an HTTP error
// status so that the app's RestCommonService throws and the page shows its own alert.
namespace StandInPortal.Portal;

/// <summary>
/// Thrown by a handler to refuse a request: 400 for a malformed one, 401 for unknown
/// credentials, 403 for another customer's data, 404 for an unknown item.
/// </summary>
public class PortalError : Exception
{
    public PortalError(int status, string message) : base(message)
    {
        Status = status;
    }

    public int Status { get; }
}
