/*
 * Hands out the current UTC time through an instance method.
 */
namespace BELDANOR.Core.Helpers;

public class UtcTimeProvider
{
    public DateTime GetUtcNow() => DateTime.UtcNow;
}
