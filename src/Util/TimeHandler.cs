/*
 * Singleton that ticks TimeEventManagers each frame: a Default manager created on first use, and
 * per-type managers created on demand and keyed by the type's ToString. Per-type managers are
 * ticked only while Active has them on the active list. AbsPage calls Active and UnActive with its
 * own runtime type when it is shown and closed.
 */
using UnityEngine;
using jalriNor.Unity;
using System.Collections.Generic;
using System;
namespace Util {
    public class TimeHandler : SingletonScript<TimeHandler> {
        public TimeEventManager Default {
            get {
                if( this.defaultManager == null)
                    this.defaultManager = new TimeEventManager();
                return this.defaultManager;
            }
        }
        TimeEventManager defaultManager;
        Dictionary<string, TimeEventManager> timeEventManagers = new Dictionary<string, TimeEventManager>();
        List<TimeEventManager> activeEventManagers = new List<TimeEventManager>();
        public void Update() {
            for(int i = 0; i < this.activeEventManagers.Count; i ++ ) {
                var m = this.activeEventManagers[i];
                m.Update();
            }
            this.Default.Update();
        }
        public TimeEventManager Call(Type type) {
            TimeEventManager m;
            // Call never returns null; a missing key gets a new manager stored under that name.
            this.timeEventManagers.TryGetValue(type.ToString(), out m);
            if( m == null ) {
                m = new TimeEventManager();
                this.timeEventManagers.Add(type.ToString(), m);
            }
            return m;
        }
        public TimeEventManager Call<T>() {
            return this.Call(typeof(T));
        }
        /// <summary>
        /// Active and UnActive both clear the manager first. Events scheduled while it is inactive
        /// are therefore kept but never run, and they are discarded on the next activation.
        /// </summary>
        public void Active(Type type) {
            var m = this.Call(type);
            m.Clear();
            if (this.activeEventManagers.Contains(m) == false)
                this.activeEventManagers.Add(m);
        }
        public void UnActive(Type type) {
            var m = this.Call(type);
            m.Clear();
            this.activeEventManagers.Remove(m);
        }

    }
}
