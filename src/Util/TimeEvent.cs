/*
 * Runs frame-driven timers. TimeEventManager holds TimeEvents, and on each Update it ticks every
 * one with Time.deltaTime and keeps only those that are neither finished nor cancelled. A
 * TimeEvent repeats a cycle of length duration totalCount times, calling onStart at the beginning
 * of each cycle, onFinished at its end and onHandled once after the last one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Util {
    public class TimeEventManager {
        public int queSize = 0;
        List<Util.TimeEvent> eventQue = new List<TimeEvent>();
        List<Util.TimeEvent> _backQue = new List<TimeEvent>();
        public void Update() {
            this._backQue.Clear();
            // Count is re-read on each pass, so events scheduled from a callback during this loop
            // are ticked in the same pass.
            for(int i = 0; i < this.eventQue.Count; i ++ ) {
                var e  = this.eventQue[i];
                e.Update();
                if( e.IsHandled == false && e.IsCancel == false )
                    this._backQue.Add(e);
            }
            this.eventQue.Clear();
            this.eventQue.AddRange(this._backQue);
            this.queSize = this.eventQue.Count;
        }
        public void Clear() {
            eventQue.Clear();
            _backQue.Clear();
        }
        public TimeEvent Schedule(float delay, int count, TimeEvent.OnExcecute onStart, TimeEvent.OnExcecute onFinished = null, Action onHandled = null) {
            TimeEvent te = new TimeEvent(delay, count, onStart, onFinished, onHandled);
            this.eventQue.Add(te);
            return te;
        }
        public TimeEvent ScheduleDelay(float delay, Action onHandled) {
            TimeEvent te = new TimeEvent(delay, 1, null, null, onHandled);
            this.eventQue.Add(te);
            return te;
        }
    }
    public class TimeEvent {
        public delegate void OnExcecute(int curTime, int totTime);
        float duration;
        int totalCount;
        OnExcecute onStart;
        OnExcecute onFinished;
        Action onHandled;
        public TimeEvent(float duration, int totalCount, OnExcecute onStart, OnExcecute onFinished,Action onHandled) {
            this.duration = duration;
            this.totalCount = totalCount;
            this.onStart = onStart;
            this.onFinished = onFinished;
            this.onHandled = onHandled;
            this.isCancel = false;
            this.elapseTime = 0;
            this.curSeq = 0;
        }
        float elapseTime = 0;
        int curSeq = 0;
        bool isCancel = false;
       // 是否已经取消
        public bool IsCancel {
            get { return this.isCancel; }
        }
        // 是否已经执行完
        public bool IsHandled {
            get {
                // A totalCount of zero or less never reports handled, so such an event repeats
                // until Cancel is called.
                return totalCount > 0 && !(curSeq < totalCount);
            }
        }
        public void Update() {
            // A zero deltaTime, as when Time.timeScale is 0, freezes the event.
            if (this.IsCancel == true || this.IsHandled == true || Time.deltaTime == 0)
                return;
            // Execute resets elapseTime to 0, so onStart fires again on the next Update. Example:
            // Schedule(1f, 3, ...) calls onStart(0,3), then about a second later onFinished(0,3),
            // then onStart(1,3) on the next frame, and onHandled right after onFinished(2,3).
            if (elapseTime == 0 && this.onStart != null)
                this.onStart(this.curSeq, this.totalCount);
            elapseTime += Time.deltaTime;
            if (this.elapseTime >= this.duration)  this.Execute();
            if (this.IsHandled == true && this.onHandled != null)
                this.onHandled();
        }
        public void Cancel() {
            // The manager drops a cancelled event on its next Update without calling onHandled.
            this.isCancel = true;
        }
        void Execute() {
            if (this.isCancel == true)
                return;
            if (this.onFinished != null)
                this.onFinished(this.curSeq, this.totalCount);
            this.curSeq++;
            // Time past the duration is dropped rather than carried into the next cycle.
            this.elapseTime = 0;
        }


    }

}
