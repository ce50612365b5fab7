// Part of the stand-in portal (stubs/Server): the table of requestTypes and their handlers.
namespace StandInPortal.Portal;

/// <summary>
/// Maps each requestType the app sends to the handler that answers it. A handler returns the
/// object whose JSON is the answer (a model, a list, a string, a bool or a number).
/// </summary>
public class Dispatcher
{
    readonly Dictionary<string, Func<PortalRequest, object>> handlers = new(StringComparer.Ordinal);

    public void Add(string requestType, Func<PortalRequest, object> handler)
    {
        if (!handlers.TryAdd(requestType, handler))
            throw new InvalidOperationException("Two handlers for " + requestType);
    }

    public bool TryGet(string requestType, out Func<PortalRequest, object> handler) => handlers.TryGetValue(requestType ?? "", out handler);

    public IReadOnlyCollection<string> RequestTypes => handlers.Keys.OrderBy(k => k, StringComparer.Ordinal).ToList();
}
