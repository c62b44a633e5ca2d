using AssettoCorsaSharedMemory;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services;

/// <summary>
/// Reads ACC's shared memory on its own 60 Hz timer and hands the pages on at 60, 10 and 1 Hz
/// </summary>
public sealed class AccService : IDisposable
{
    public event Action<AccData>? AccData60Hz;
    public event Action<AccData>? AccData10Hz;
    public event Action<AccData>? AccData1Hz;

    private readonly AssettoCorsa _acc;
    private readonly Timer _timer;
    private readonly object _readLock = new();
    private ulong _reads;

    public AccService(AssettoCorsa acc)
    {
        _acc = acc;
        // The due time is zero, so the first read happens at once. After that it reads every 1/60
        // s, about 16.7 ms.
        _timer = new Timer(Read, null, TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));
    }

    private void Read(object? state)
    {
        // a read still running when the timer ticks again makes the tick skip
        if (!Monitor.TryEnter(_readLock))
            return;
        try
        {
            var graphics = _acc.ReadGraphics();
            // Graphics is read first because its Status becomes the AccData status.
            var data = new AccData(graphics, _acc.ReadStaticInfo(), _acc.ReadPhysics(), default, graphics.Status);
            // The counter starts at 0, so the first read feeds all three events. After that, every
            // 6th read goes to 10 Hz and every 60th to 1 Hz.
            var read = _reads++;
            AccData60Hz?.Invoke(data);
            if (read % 6 == 0)
                AccData10Hz?.Invoke(data);
            if (read % 60 == 0)
                AccData1Hz?.Invoke(data);
        }
        finally
        {
            Monitor.Exit(_readLock);
        }
    }

    public void Dispose()
    {
        _timer.Dispose();
    }
}
