/*
 * Adds an extension method that compares two strings ordinally, ignoring case.
 */
namespace ACCTV.Network.Custom
{
    public static class StringExtensions
    {
        /// <summary>
        /// Case-insensitive comparison
        /// </summary>
        public static bool EqualsI(this string? value, string? other)
        {
            // Two nulls are equal; null against any string is not.
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
