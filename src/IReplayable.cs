/*
 * Interface for recordable and replayable objects: start recording, enter replay mode, play or
 * record events, and set pose directly or by deltas.
 */
using UnityEngine;

public interface IReplayable
{
    ReplayObject start_record();
    void replay_mode(ReplayObject r_obj);
    void play_event(ReplayEvent ev);
    void records_event(ReplayEvent ev);

    Vector3 replay_position{get;set;}
    Vector3 replay_inital_position{set;}
    void replay_translate(Vector3 delta);

    Quaternion replay_rotation{get;set;}
    void replay_rotate(Quaternion delta);

    bool can_play();
};
