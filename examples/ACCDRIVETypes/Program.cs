// Example: the lap API's route names and a shared lap as shown to the user.
// Usage: dotnet run --project examples/ACCDRIVETypes -- "<driver name>" <lap ms> <s1 ms> <s2 ms> <s3 ms>
using ACC_DRIVE.Types.Converter;
using ACC_DRIVE.Types.Endpoints;
using ACC_DRIVE.Types.Responses;

foreach (var endpoint in Enum.GetValues<LapEndPoints>())
    Console.WriteLine($"{endpoint} -> /{EnumConverter.ConvertToString(endpoint)}");

var name = args.Length > 0 ? args[0] : "Jane van Doe";
var times = args.Length > 4 ? args[1..5].Select(int.Parse).ToArray() : [93456, 30100, 31200, 32156];
var lap = new SharedLapResponse(name, times[0], times[1], times[2], times[3]);
Console.WriteLine($"{lap.ShortName}: {lap.LapTimeSpan:m\\:ss\\.fff} ({lap.Sector1Span:ss\\.fff} | {lap.Sector2Span:ss\\.fff} | {lap.Sector3Span:ss\\.fff})");
