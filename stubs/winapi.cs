// Stand-in for the two kernel32 calls that SendMessage makes (CreateEvent, CloseHandle), done with
// a managed event, so the cable path runs where kernel32 does not exist.
using System;
using System.Collections.Generic;
using System.Threading;

public static class winapi
{
    static readonly Dictionary<nint, EventWaitHandle> events = new Dictionary<nint, EventWaitHandle>();

    public static nint CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName)
    {
        EventWaitHandle ev = new EventWaitHandle(bInitialState, bManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset);
        nint handle = ev.SafeWaitHandle.DangerousGetHandle();
        lock (events) events[handle] = ev;
        return handle;
    }

    public static bool CloseHandle(nint hObject)
    {
        EventWaitHandle ev;
        lock (events)
        {
            if (!events.TryGetValue(hObject, out ev)) return false;
            events.Remove(hObject);
        }
        ev.Close();
        return true;
    }
}
