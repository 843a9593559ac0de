/*
 * Sends at most 25 session events to the server through the request queue. Each event carries its
 * index and the server time since the previous event, or since tracking began. Nothing is sent
 * until start_tracking runs, because the static constructor leaves tracking off.
 */
using System;
using System.Collections;

public class FirstSessionManager
{
    static FirstSessionManager()
    {
        _event_num = 1;
        _track_events = false;
    }


    // Methods
    public static void track_event(String name, String result = "")
    {
        if (!_track_events)
            return;
        // The time is measured from _track_time, which start_tracking and each sent event reset.
        Config.request_queue.add_queued_command("track_session_event", new Hashtable { 
                {
                    "event",
                    name
                }, 
                {
                    "result",
                    result
                }, 
                {
                    "index",
                    _event_num
                }, 
                {
                    "time",
                    (Config.scene.server_time - _track_time)
                }
            }, (SimpleDelegate)null, (CommandDelegate)null);
        _event_num++;
        _track_time = Config.scene.server_time;
        // The index starts at 1, so the 25th event pushes it to 26 and turns tracking off until
        // start_tracking is called again.
        if (_event_num > 25)
            _track_events = false;
    }

    public static void start_tracking()
    {
        _track_events = true;
        _track_time = Config.scene.server_time;
    }

    public static Hashtable process_local_track_session_event(Hashtable json, RequestData request)
    {
        return json;
    }

    // Fields
    private static bool _track_events;

    private static int _event_num;

    private static int _track_time;
}
