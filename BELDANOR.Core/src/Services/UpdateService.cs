/*
 * An abstract base that runs a subclass's Update on a thread-pool timer while the game is live.
 * When an AccService is given, its 10 Hz data drives the lifecycle: a switch to live status starts
 * the timer and a switch to off stops it. An auto-reset event lets only one Update run at a time.
 * TurnOff keeps hold of that event after stopping the timer, so no Update runs again until TurnOn
 * sets it. Dispose unsubscribes, turns off, waits for queued timer callbacks and only then
 * releases the event.
 */
using BELDANOR.Core.Types;
using AssettoCorsaSharedMemory;

namespace BELDANOR.Core.Services
{
    public abstract class UpdateService:IDisposable
    {
        protected readonly Timer UpdateTimer;
        protected readonly AutoResetEvent UpdateLock;
        protected readonly TimeSpan UpdateInterval;
        private readonly AccService _accService;
        private AccData _accData;
        protected bool IsRunning;
        private ulong _updateCounter;
        private bool _isDisposing;
        private bool _isDisposed;

        protected abstract void Update(ulong updateId);

        protected UpdateService(double intervalMs, AccService accService = null)
        {
            _accService = accService;
            UpdateInterval = TimeSpan.FromMilliseconds(intervalMs);
            UpdateTimer = new Timer(OnUpdateTimer);
            // Created signaled so that the first tick can enter at once.
            UpdateLock = new AutoResetEvent(true);

            if (_accService != null)
            {
                _accService.AccData10Hz += OnAccData10Hz;
            }
            Serilog.Log.Information($"{UpdateLock.GetHashCode()}");
        }

        ~UpdateService()
        {
            Dispose(false);
        }

        private void OnAccData10Hz(AccData accData)
        {
            _accData = accData;

            OnGameStatusUpdated();
        }

        private void OnUpdateTimer(object state)
        {
            // The id is taken before waiting, so a tick that times out still uses up a number; the
            // first id is 0.
            ulong updateId = Interlocked.Increment(ref _updateCounter) - 1;
            // Waits up to twenty intervals, for example one second with a 50 ms interval. On
            // timeout the tick is skipped, which is what happens while TurnOff is holding the
            // lock.
            if (!UpdateLock.WaitOne(UpdateInterval * 20))
            {
                return;
            }
            
            Update(updateId);

            UpdateLock.Set();
        }

        protected virtual void OnGameStatusUpdated()
        {
            if (_isDisposed || _isDisposing)
            {
                return;
            }

            // Null data and any other status leave the running state unchanged.
            switch (_accData?.GameStatus)
            {
                case AC_STATUS.AC_LIVE:
                    if (!IsRunning)
                    {
                        TurnOn();
                    }

                    break;
                case AC_STATUS.AC_OFF:
                    if (IsRunning)
                    {
                        TurnOff();
                    }

                    break;
            }
        }
        
        protected virtual void TurnOn()
        {
            IsRunning = true;
            // Releases the lock that TurnOff kept, so ticks can enter again.
            UpdateLock.Set();
            UpdateTimer.Change(TimeSpan.Zero, UpdateInterval);
            OnTurnOn();
            Serilog.Log.Information("TurnOn {Service}", GetType().Name);
        }

        protected virtual void TurnOff()
        {
            Serilog.Log.Information("TurnOff {Service}", GetType().Name);
            if (!IsRunning)
            {
                Serilog.Log.Warning("{Service} already off", GetType().Name);
                return;
            }

            IsRunning = false;
            // Stops new ticks first, then takes the lock and keeps it, which waits for an Update
            // already running to finish before OnTurnOff runs.
            UpdateTimer.Change(Timeout.Infinite, Timeout.Infinite);
            // ReSharper disable once MustUseReturnValue
            UpdateLock.WaitOne();

            Serilog.Log.Information("{Service} trying to turn off", GetType().Name);
            OnTurnOff();
            Serilog.Log.Information("{Service} turned off", GetType().Name);
        }

        protected virtual void OnTurnOn()
        {
        }

        protected virtual void OnTurnOff()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Set before the disposed check so that status events arriving during disposal are
            // ignored by OnGameStatusUpdated.
            _isDisposing = true;
            Serilog.Log.Information("{Name} Disposing", GetType().Name);
            if (_isDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                if (_accService != null)
                {
                    _accService.AccData10Hz -= OnAccData10Hz;
                }

                // If the service is already off, this only logs a warning.
                TurnOff();
                // the callbacks already queued end before the lock goes
                using (var callbacksDone = new ManualResetEvent(false))
                {
                    // The wait happens only when the timer accepts the handle, so that the lock is
                    // not disposed under a callback that is still running.
                    if (UpdateTimer.Dispose(callbacksDone))
                    {
                        callbacksDone.WaitOne();
                    }
                }
                UpdateLock.Dispose();
            }

            _isDisposed = true;
            Serilog.Log.Information("{Name} Disposed", GetType().Name);
        }
    }
}
