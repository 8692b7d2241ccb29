/*
 * Serializable level event as edited in Unity, where eventType decides which other fields apply.
 * DefaultDelay builds a zero-second Delay event, and DefaultSignalBoss builds a WaitSignal event
 * waiting for "BossLevel".
 */
using UnityEngine;
using System;

namespace Assets.Scripts.LevelEditor
{
    [Serializable] 
    public class BfEvent
    {
        public BfEventType eventType;

        public LevelSubEvent subEvent;
        public Transform moveTarget;
        public double delaySeconds;
        public string waitSignal;
        /// <summary>
        /// Defaults to 1.0 here, while JsonEvent's field starts at 0 until it is copied.
        /// </summary>
        public double speedFactor = 1.0;

        public static BfEvent DefaultDelay()
        {
            var e = new BfEvent();
            e.eventType = BfEventType.Delay;
            e.delaySeconds = 0;
            return e;
        }

        public static BfEvent DefaultSignalBoss()
        {
            return new BfEvent() { eventType = BfEventType.WaitSignal, waitSignal = "BossLevel" };
        }
    }

}
