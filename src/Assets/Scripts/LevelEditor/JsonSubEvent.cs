/*
 * Serializable form of a LevelSubEvent: a loop count, a terminal signal and a flat list of events
 * converted through JsonEvent. Nesting is allowed only one level deep.
 */
using Assets.Scripts.LevelEditor;
using UnityEngine;
using jalriNor.Devs;

namespace Assets.Scripts.LevelEditor
{
    public class JsonSubEvent
    {
        public int loopTime = 1;
        public string terminalSignal;
        public JsonEvent[] events;
        public JsonSubEvent() { }
        public JsonSubEvent(LevelSubEvent subEvent)
        {
            loopTime = subEvent.loopTime;
            terminalSignal = subEvent.terminalSignal;
            // If the source has no events, this logs and returns with events null, after loopTime
            // and terminalSignal are already copied.
            if (subEvent.events == null)
            {
                Logger.D("subEvent.events nullll");
                return;
            }
            events = new JsonEvent[subEvent.events.Length];
            for (var i = 0; i < events.Length; ++i)
            {
                this.events[i] = new JsonEvent(subEvent.events[i]);
                // Throws on the first nested SubEvent, which aborts the whole export.
                if (this.events[i].eventType == BfEventType.SubEvent)
                {
                    throw new System.Exception("sub event can't contain sub event!");
                }
            }
        }
    }
}
