// The team relay stand-in as a console program: RelayServer <port> <password>
using RelayServer;

if (args.Length != 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("Usage: RelayServer <port> <password>");
    return 1;
}

using var relay = new Relay(port, args[1]);
Console.WriteLine($"Team relay listening on TCP and UDP port {relay.Port}");
await Task.Delay(Timeout.Infinite);
return 0;
