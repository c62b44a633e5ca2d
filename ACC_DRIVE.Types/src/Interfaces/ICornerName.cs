/*
 * Describes a named corner with three float readings, a required Name and an optional CommonName.
 */
namespace ACC_DRIVE.Types.Interfaces
{
    public interface ICornerName
    {
        float SpeedTrap { get; set; }
        float Entry { get; set; }
        float Exit { get; set; }
        string Name { get; set; }
        string? CommonName { get; set; }
    }
}
