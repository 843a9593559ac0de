/*
 * Groups the replay events recorded at one time and stores them as the time, an event count and
 * the events in order. It can also play them back, in order, on an IReplayable object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class ReplayFrame {

  public float            time;
  public List<ReplayEvent> events;

  public ReplayFrame() {
    events = new List<ReplayEvent>();
  }

  public void add_event(sbyte event_type,object event_value = null){
    events.Add(new ReplayEvent(event_type,event_value));
  }

  public void add_event(ReplayEvent ev){
    events.Add(ev);
  }
  public void write_binary(BinaryWriter writer){
    writer.Write(time);
    writer.Write(events.Count);
    foreach(var evnt in events) {
      evnt.write_binary(writer);
    }
  }

  public void read_binary(BinaryReader reader){
    time         = reader.ReadSingle();
    int len      = reader.ReadInt32();
    // Rejects a negative count before reading, so the loop reads exactly len events.
    if(len < 0) throw new InvalidDataException("Invalid replay events count: " + len);
    events       = new List<ReplayEvent>();
    while(len > 0) {
      len--;
      var ev = new ReplayEvent();
      ev.read_binary(reader);
      events.Add(ev);
    }
  }

  public void apply_frame(IReplayable field_object) {
    for(int i=0; i<events.Count; ++i) {
      // can_play is checked before each event, so once the object stops being playable, the rest
      // of the frame is skipped.
      if(!field_object.can_play()) break;
      field_object.play_event(events[i]);
    }
  }

} // ReplayFrame
