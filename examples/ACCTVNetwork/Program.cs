// Example: car lengths by ACC car model id.
// Usage: dotnet run --project examples/ACCTVNetwork -- <car model id>...
using ACCTV.Network;

var ids = args.Length > 0 ? args.Select(int.Parse) : [0, 35, 61];
foreach (var id in ids)
{
    var length = CarDimensionService.GetDimension(id).Length;
    Console.WriteLine(length == 0 ? $"car {id}: unknown" : $"car {id}: {length} mm");
}
