/*
 * Wraps an identifier string exposed read-only through Value.
 */
namespace Common.Telemetry;

public class AnonymousId
{
    public AnonymousId(string id)
    {
        Value = id;
    }

    public string Value { get; }
}
