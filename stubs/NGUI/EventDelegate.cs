// Stand-in for NGUI's EventDelegate: a callback held in a list (onClick, onChange, onFinished...).
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot = false;

    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public bool Execute()
    {
        if (mCallback == null)
            return false;
        mCallback();
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback)
            return mCallback != null && mCallback.Equals(obj);
        EventDelegate del = obj as EventDelegate;
        return del != null && (ReferenceEquals(del, this) || (mCallback != null && mCallback.Equals(del.mCallback)));
    }

    public override int GetHashCode()
    {
        return mCallback != null ? mCallback.GetHashCode() : 0;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                // NGUI catches and logs an exception from each callback and goes on to the next;
                // here it propagates and stops the rest of the list.
                del.Execute();
                if (i >= list.Count) break;
                if (list[i] != del) continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate AddWithClear(List<EventDelegate> list, Callback callback)
    {
        return Set(list, callback);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        // A null list gives null silently here; NGUI also logs a warning.
        if (list == null)
            return null;
        foreach (EventDelegate del in list)
            if (del != null && del.Equals(callback)) return del;
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] != null && list[i].Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
