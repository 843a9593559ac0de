/*
 * Holds one recorded replay event, made of a type code and a payload kept in the field that
 * matches that type, and writes or reads it in a compact binary form. The constructor,
 * write_binary and read_binary each branch on the same type codes, so a new type has to be added
 * to all three with its fields in matching order. Three small structs carry the animation, float
 * text and skill payloads. Types with no branch, such as TYPE_DESTROY or TYPE_DEPLOY, write only
 * their type byte.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class ReplayEvent {

  public const sbyte TYPE_POSITION               = 1;
  public const sbyte TYPE_SCALE                  = 2;
  public const sbyte TYPE_ROTATION               = 3;
  public const sbyte TYPE_DESTROY                = 4;
  public const sbyte TYPE_ANIMATION              = 5;
  public const sbyte TYPE_CUSTOM                 = 6;

  public const sbyte TYPE_ATTACK_SOUND           = 7;
  public const sbyte TYPE_DEPLOY_SOUND           = 9;
  public const sbyte TYPE_SPAWN_BULLET           = 10;
  public const sbyte TYPE_FLOAT_TEXT             = 11;
  public const sbyte TYPE_HP_CHANGE              = 12;
  public const sbyte TYPE_TELEPORT               = 13;
  public const sbyte TYPE_DEPLOY                 = 14;
  public const sbyte TYPE_INIT                   = 15;
  public const sbyte TYPE_USE_SKILL              = 16;
  public const sbyte TYPE_INIT_SKILL             = 17;

  public sbyte type;
  public Vector3 value_v;
  public Quaternion value_q;
  public ReplayAnimationEvent value_anim;
  public FloatTextEvent value_ftext;
  public ReplayUseSkillEvent value_use_skill;
  public string value_s;
  public float value_f;

  /// <summary>
  /// Unboxes value with a cast chosen by type. A value of the wrong kind throws
  /// InvalidCastException, and null for a Vector3, Quaternion, struct or float payload throws
  /// NullReferenceException. Types without a case ignore value.
  /// </summary>
  public ReplayEvent(sbyte type, object value = null) {
    this.type = type;
    switch (type) {
      case TYPE_POSITION:
      case TYPE_SCALE:
      case TYPE_SPAWN_BULLET:
      case TYPE_TELEPORT:
        value_v = (Vector3)value;
      break;
      case TYPE_ROTATION:
        value_q = (Quaternion)value;
      break;
      case TYPE_ANIMATION:
        value_anim = (ReplayAnimationEvent)value;
      break;
      case TYPE_FLOAT_TEXT:
        value_ftext = (FloatTextEvent)value;
      break;
      case TYPE_USE_SKILL:
        value_use_skill = (ReplayUseSkillEvent)value;
      break;
      // Reuses value_use_skill, but write_binary stores only its skill_id.
      case TYPE_INIT_SKILL:
        value_use_skill = (ReplayUseSkillEvent)value;
      break;
      case TYPE_CUSTOM:
        value_s = (string)value;
      break;
      case TYPE_HP_CHANGE:
        value_f = (float)value;
      break;
    }
  }

  /// <summary>
  /// Used before read_binary fills the fields.
  /// </summary>
  public ReplayEvent() { }

  /// <summary>
  /// Writes the type as one signed byte, then the payload, with each float taking four bytes. A
  /// position event therefore takes 1 + 12 = 13 bytes.
  /// </summary>
  public void write_binary(BinaryWriter writer) {
    writer.Write(type);

    if(type == TYPE_SCALE || type == TYPE_POSITION || type == TYPE_SPAWN_BULLET || type == TYPE_TELEPORT) {
      writer.Write(value_v.x);
      writer.Write(value_v.y);
      writer.Write(value_v.z);
    }

    if(type == TYPE_ROTATION) {
      writer.Write(value_q.x);
      writer.Write(value_q.y);
      writer.Write(value_q.z);
      writer.Write(value_q.w);
    }

    if(type == TYPE_ANIMATION) {
      writer.Write(value_anim.type);
      writer.Write(value_anim.rate);
    }

    if (type == TYPE_FLOAT_TEXT) {
      // BinaryWriter prefixes the string with its length, and read_binary reads it back with
      // ReadString.
      writer.Write(value_ftext.text);
      writer.Write(value_ftext.color);
    }

    if(type == TYPE_CUSTOM) {
      writer.Write(value_s);
    }

    if(type == TYPE_HP_CHANGE) {
      writer.Write(value_f);
    }

    if(type == TYPE_USE_SKILL) {
      writer.Write(value_use_skill.skill_id);
      // The count goes first so the reader knows how many 12-byte vectors follow. Two targets, for
      // example, add 4 + 4 + 24 bytes after the type byte. targets must not be null for this type.
      writer.Write(value_use_skill.targets.Count);
      for(int i = 0; i < value_use_skill.targets.Count; ++i) {
        writer.Write(value_use_skill.targets[i].x);
        writer.Write(value_use_skill.targets[i].y);
        writer.Write(value_use_skill.targets[i].z);
      }
    }

    if(type == TYPE_INIT_SKILL) {
      writer.Write(value_use_skill.skill_id);
    }

  }

  /// <summary>
  /// Reads the type byte and then only the payload for that type. An unknown type reads nothing
  /// more and leaves the payload fields unchanged.
  /// </summary>
  public void read_binary(BinaryReader reader) {
    type = reader.ReadSByte();
    switch(type) {

      case TYPE_POSITION:
      case TYPE_SCALE:
      case TYPE_SPAWN_BULLET:
      case TYPE_TELEPORT:
        // C# evaluates arguments left to right, so the three reads land in x, y and z in the order
        // write_binary wrote them.
        value_v        = new Vector3(reader.ReadSingle(),reader.ReadSingle(),reader.ReadSingle());
      break;
      case TYPE_ROTATION:
        value_q        = new Quaternion(reader.ReadSingle(),reader.ReadSingle(),reader.ReadSingle(),reader.ReadSingle());
      break;
      case TYPE_ANIMATION:
        value_anim     = new ReplayAnimationEvent(reader.ReadSByte(),reader.ReadSingle());
      break;
      case TYPE_FLOAT_TEXT:
        value_ftext    = new FloatTextEvent(reader.ReadString(), reader.ReadInt32());
      break;
      case TYPE_CUSTOM:
        value_s        = reader.ReadString();
      break;
      case TYPE_HP_CHANGE:
        value_f        = reader.ReadSingle();
      break;
      case TYPE_USE_SKILL:
        var skill_id = reader.ReadInt32();
        var targets_count = reader.ReadInt32();
        // A negative count is rejected as corrupt data before any targets are read.
        if(targets_count < 0) throw new InvalidDataException("Invalid skill targets count: " + targets_count);
        var targets = new List<Vector3>();
        for(int i=0; i < targets_count; ++i) {
          targets.Add(new Vector3(reader.ReadSingle(),reader.ReadSingle(),reader.ReadSingle()));
        }
        value_use_skill = new ReplayUseSkillEvent(skill_id, targets);
      break;
      case TYPE_INIT_SKILL:
        var _skill_id = reader.ReadInt32();
        // Targets stay null for this type, matching what write_binary stores.
        value_use_skill = new ReplayUseSkillEvent(_skill_id, null);
      break;
    }
  }
} // ReplayEvent

/// <summary>
/// Animation payload made of one of the codes below and a playback rate, written as a signed byte
/// followed by a float.
/// </summary>
public struct ReplayAnimationEvent {
  public const sbyte TYPE_WALK                  = 1;
  public const sbyte TYPE_ATTACK                = 2;
  public const sbyte TYPE_IDLE                  = 3;
  public const sbyte TYPE_DIE                   = 4;
  public const sbyte TYPE_CAST                  = 5;
  public const sbyte TYPE_DEPLOY                = 6;
  public sbyte type;
  public float rate;

  public ReplayAnimationEvent(sbyte type, float rate = 1.0f) {
    this.type = type;
    this.rate = rate;
  }

} // ReplayAnimationEvent

/// <summary>
/// Float text payload, with color stored as a four-byte int.
/// </summary>
public struct FloatTextEvent {
  public string text;
  public int color;

  public FloatTextEvent(string text, int color) {
    this.text = text;
    this.color = color;
  }
} // FloatTextEvent

/// <summary>
/// Skill payload, whose targets may be null for TYPE_INIT_SKILL events.
/// </summary>
public struct ReplayUseSkillEvent {
  public int skill_id;
  public List<Vector3> targets;

  public ReplayUseSkillEvent(int skill_id, List<Vector3> targets) {
    this.skill_id = skill_id;
    this.targets  = targets;
  }
} // ReplayUseSkillEvent
