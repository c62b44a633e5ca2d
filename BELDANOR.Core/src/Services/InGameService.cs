/*
 * Watches the game status in each 10 Hz AccData update and raises NotInGame once per change from a
 * live status to AC_OFF. The status starts as AC_OFF, so a first update that is already off raises
 * nothing.
 */
using AssettoCorsaSharedMemory;
using BELDANOR.Core.Types;

namespace BELDANOR.Core.Services;

public sealed class InGameService
{
    /// <summary>
    /// Raised when the game stops being live (status AC_OFF)
    /// </summary>
    public event Action? NotInGame;

    private AC_STATUS _status = AC_STATUS.AC_OFF;

    public InGameService(AccService accService)
    {
        accService.AccData10Hz += OnAccData;
    }

    private void OnAccData(AccData data)
    {
        var wasInGame = _status != AC_STATUS.AC_OFF;
        _status = data.GameStatus;
        if (wasInGame && _status == AC_STATUS.AC_OFF)
            NotInGame?.Invoke();
    }
}
