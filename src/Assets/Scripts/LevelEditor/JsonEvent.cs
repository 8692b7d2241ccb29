/*
 * Serializable mirror of BfEvent. The BfEvent constructor exports an edited event and quantizes
 * moveTarget into an SDTransform, but it leaves subEvent unset for JsonLevelEntity to attach.
 * ToBfEvent rebuilds a runtime BfEvent and creates a temporary GameObject for any move target.
 */
using UnityEngine;

namespace Assets.Scripts.LevelEditor
{
    public class JsonEvent
    {
        public BfEventType eventType;
        public JsonSubEvent subEvent;
        public SDTransform moveTarget;
        public double delaySeconds;
        public string waitSignal;
        public double speedFactor;

        public JsonEvent() { }
        /// <summary>
        /// export from Unity
        /// </summary>
        /// <param name="_event"></param>
        public JsonEvent(BfEvent _event)
        {
            this.eventType = _event.eventType;
            // A missing move target stays null, so ToBfEvent creates no Transform for it.
            if (_event.moveTarget != null)
            {
                this.moveTarget = new SDTransform(_event.moveTarget.transform);
            }
            this.delaySeconds = _event.delaySeconds;
            this.waitSignal = _event.waitSignal;
            this.speedFactor = _event.speedFactor;
        }

        public BfEvent ToBfEvent()
        {
            var bfEvent = new BfEvent();

            if (moveTarget != null)
            {
                // The rebuilt target sits under the temp container. Position and rotation return
                // at thousandth-unit precision because SdVector3 stores scaled ints.
                Transform t = GameObjectHelper.CreateTempEmptyGameObject().transform;

                t.position = moveTarget.position.ToVector3();
                t.eulerAngles = moveTarget.rotation.ToVector3();
                bfEvent.moveTarget = t.transform;
            }

            bfEvent.eventType = eventType;
            bfEvent.delaySeconds = delaySeconds;
            bfEvent.waitSignal = waitSignal;
            bfEvent.speedFactor = speedFactor;

            // Only SubEvent events get a rebuilt LevelSubEvent, so for any other type the JSON
            // subEvent is ignored.
            if (eventType == BfEventType.SubEvent)
            {
                bfEvent.subEvent = new Assets.Scripts.LevelEditor.LevelSubEvent();
                bfEvent.subEvent.FillData(subEvent);
            }

            return bfEvent;
        }
    }

}
