using ACCTV.Helper;
using ACCTV.Network.Structs;
using System;

namespace ACCTV.Broadcasting;

public class BroadcastingEventViewModel : KSObservableObject
{
    public BroadcastingEvent Evt { get; }
    public KSRelayCommand PlayReplayCommand { get; }

    public BroadcastingEventViewModel(BroadcastingEvent evt, Action<BroadcastingEvent, float, float> onHighlightReplayDelegate)
    {
        Evt = evt;

        // Event types not listed below keep the 5 s before and 10 s after.
        PlayReplayCommand = new KSRelayCommand(_ =>
        {
            // Always show some seconds before actual event was recorded
            float preSeconds = 5;
            float seconds = 10;

            // Show more afterwards for specific events
            if (Network.BroadcastingCarEventType.Crash == Evt.Type)
            {
                preSeconds = 7;
                seconds = 25;
            }
            else if (Network.BroadcastingCarEventType.BestSessionLap == Evt.Type)
            {
                preSeconds = 10;
                seconds = 6;
            }
            else if (Network.BroadcastingCarEventType.LapCompleted == Evt.Type)
            {
                preSeconds = 20;    // because of the lack of best Lap events in online sessions, use the Lap Completed event.
                seconds = 20;
            }
            else if (Network.BroadcastingCarEventType.LiveFinish == Evt.Type)
            {
                preSeconds = 5;
                seconds = 10;
            }
            else if (Network.BroadcastingCarEventType.LiveStart == Evt.Type)
            {
                preSeconds = 5;
                seconds = 20;
            }

            // Start is the event time minus the lead-in, in ms. A crash at TimeMs 120000 starts at
            // 120000 - 7000 = 113000 and plays 25000. Nothing clamps the start, so an event at
            // 3000 with a 5 s lead-in gives -2000.
            float time = (Evt.TimeMs - (preSeconds * 1000));
            float timeLength = seconds * 1000;

            // Play guessed replay
            onHighlightReplayDelegate.Invoke(Evt, time, timeLength);

        }); ;
    }
}
