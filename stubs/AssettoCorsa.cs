// Stand-in for the reader of ACC's shared memory. The game writes its pages into named shared memory,
// which is not here: the game side of this stand-in is Write(...), with which an example or a test
// writes the pages the game would write; the Read...() methods give the current pages.
namespace AssettoCorsaSharedMemory;

public class AssettoCorsa
{
    private readonly object pagesLock = new();
    private Physics physics;
    private Graphics graphics;
    private StaticInfo staticInfo;

    /// <summary>
    /// Raised when the game's status goes to AC_OFF
    /// </summary>
    public event Action<AC_STATUS>? GameOff;

    public Physics ReadPhysics()
    {
        lock (pagesLock) return physics;
    }

    public Graphics ReadGraphics()
    {
        lock (pagesLock) return graphics;
    }

    public StaticInfo ReadStaticInfo()
    {
        lock (pagesLock) return staticInfo;
    }

    public void Write(Physics page)
    {
        lock (pagesLock) physics = page;
    }

    public void Write(StaticInfo page)
    {
        lock (pagesLock) staticInfo = page;
    }

    public void Write(Graphics page)
    {
        AC_STATUS previous;
        lock (pagesLock)
        {
            previous = graphics.Status;
            graphics = page;
        }
        if (page.Status == AC_STATUS.AC_OFF && previous != AC_STATUS.AC_OFF)
            GameOff?.Invoke(page.Status);
    }
}
