using System;

namespace Assets.Scripts.LevelEditor
{
    /// <summary>
    /// A group of events run loopTime times (0 or less: until terminalSignal arrives).
    /// </summary>
    [Serializable]
    public class LevelSubEvent
    {
        public int loopTime = 1;
        public string terminalSignal;
        public BfEvent[] events;

        public LevelSubEvent() { }

        /// <summary>
        /// Rebuilds the runnable events from their stored form.
        /// </summary>
        public void FillData(JsonSubEvent subEvent)
        {
            loopTime = subEvent.loopTime;
            terminalSignal = subEvent.terminalSignal;
            int count = subEvent.events == null ? 0 : subEvent.events.Length;
            events = new BfEvent[count];
            for (int i = 0; i < count; ++i)
            {
                events[i] = subEvent.events[i].ToBfEvent();
            }
        }
    }
}
