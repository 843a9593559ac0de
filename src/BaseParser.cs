/*
 * Turns JSON-derived Hashtables into typed game data by walking them recursively. Subclasses add
 * the keys that hold floats from their constructors and then call parse_hashtable. For each key
 * and value, parse_value chooses one outcome: a labelled line, reward data, floats, a recursive
 * walk of a nested table, effect, goal or requirement objects built by class name, or a typed
 * array. Tables are changed in place and returned, and any value that matches no rule comes back
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseParser {
    protected bool _debug = false;
    public abstract void load_classes(string data);

    /// <summary>
    /// Keys are matched exactly and at any depth, because parse_value passes each table key down to
    /// its value; fields_float starts empty and only subclass constructors fill it.
    /// </summary>
    protected string[] fields_float = new string[] { };
    protected string[] fields_goals = new string[] { "_goals" };
    protected string[] fields_requirements = new string[] { "_requirements" };
    protected string[] fields_effect = new string[] { "_effects" };

    /// <summary>
    /// Appends instead of replacing, so each subclass extends the shared default list; duplicate
    /// names are harmless because lookups use Array.IndexOf. It must run before parse_hashtable to
    /// have any effect.
    /// </summary>
    protected void add_float_fields(string[] fields) {
        var l = new List<string> ();
        l.AddRange(fields_float);
        l.AddRange(fields);
        fields_float = l.ToArray();
    }

    protected Hashtable parse_hashtable(Hashtable prms) {
        // The top call passes a null key, so only the reward and table rules can match; if the top
        // table is itself reward-shaped, the RewardData result is not a Hashtable and the cast
        // gives null.
        return parse_value(null, prms) as Hashtable;
    }

    /// <summary>
    /// Branch order matters: a labelled key wins first, reward-shaped tables are caught before the
    /// float and table rules, and the effect, goal and requirement rules are only reached when the
    /// value is not a Hashtable.
    /// </summary>
    private object parse_value(string key, object value) {
        // A key of one character, then the delimiter, then a name, such as "b" + delimiter +
        // "_hp", parses its value under "_hp" and wraps it with label "b"; keys of two characters
        // or fewer never match.
        if(!String.IsNullOrEmpty(key) && key.Length > 2 && key[1] == ClassDebugDataDeserializationStrategy.ARRAY_DELIMITER_CHAR) {
            var _key = key.Substring(2);
            return new ABValueLine(key.Substring(0, 1), parse_value(_key, value));
        } else if(is_reward_field(value)) {
            return parse_reward_field(value as Hashtable);
        } else if(Array.IndexOf(fields_float, key) != -1) {
            if(value is ArrayList) {
                ArrayList a = value as ArrayList;
                return ArrayHelper.ConvertArray<float>(a);
            } else if(value is Hashtable) {
                var floats = new Hashtable();
                foreach(DictionaryEntry de in value as Hashtable) {
                    // A table under a float key keeps its keys and parses each value from its
                    // string form, so a value of 2 becomes 2f.
                    floats[de.Key] = float.Parse(de.Value.ToString());
                }
                return floats;
            } else {
                return float.Parse(value.ToString());
            }
        } else if(value is Hashtable) {
            var ht = value as Hashtable;

            // The keys are copied to a list first because the loop removes and adds entries, and
            // changing a Hashtable while enumerating it throws; keys added during the loop are not
            // visited.
            var l = ht.Keys.Cast<string>().ToList();

            foreach(string k in l) {
                // Null values are dropped from the table instead of being kept as null entries.
                if(ht[k] == null) {
                    ht.Remove(k);
                } else {
                    var val = parse_value(k, ht[k]);

                    // Labelled lines are gathered under the name after the label, so keys
                    // "a"+delimiter+"_hp" and "b"+delimiter+"_hp" both land in one ABValueGroup at
                    // "_hp"; the labelled entries stay in the table unconverted.
                    if(val is ABValueLine) {
                        var _key = k.Substring(2);

                        if(!ht.ContainsKey(_key)) {
                            ht[_key] = new ABValueGroup();
                        }

                        (ht[_key] as ABValueGroup).add(val as ABValueLine);
                    } else {
                        ht[k] = val;
                    }
                }
            }
            return ht;
        } else if(Array.IndexOf(fields_effect, key) != -1) {
            return parse_effece_field(value as ArrayList);
        } else if(Array.IndexOf(fields_goals, key) != -1) {
            return parse_goals_field(value as ArrayList);
        } else if(Array.IndexOf(fields_requirements, key) != -1) {
            return parse_requirments_field(value as ArrayList);
        } else if(value is ArrayList) {
            try {
                var l = value as ArrayList;
                // The array element type comes from the first item, so an empty list or a list of
                // mixed types throws here and is handled by the catch below.
                var array = l.ToArray(l[0].GetType());
                for(int i = 0; i < array.Length; i++) {
                    // Each element is parsed with a null key, so nested tables are walked, but
                    // float rules keyed by name do not apply inside lists.
                    array.SetValue(parse_value(null, array.GetValue(i)), i);
                }
                return array;
            } catch(Exception e) {
                // After logging, the code falls through and returns the original list unchanged.
                Debug.Log(e.ToString() + key);
            }
        }

        return value;
    }

    /// <summary>
    /// Each entry names its type in "class", and that type is built through a constructor that
    /// takes the whole entry table; unresolved names are logged and skipped, so the result can be
    /// shorter than the input.
    /// </summary>
    private ISkillEffect[] parse_effece_field(ArrayList effects_ary) {
        var l = new List<ISkillEffect>();
        foreach(Hashtable effect in effects_ary) {
            Type t = Type.GetType(RtsHash.get_string(effect, "class", string.Empty));

            if(t != null) {
                l.Add(Activator.CreateInstance(t, new object[] { effect }) as ISkillEffect);
            } else {
                Debug.LogWarning("[PARSER] Effect class " + RtsHash.get_string(effect, "class", string.Empty) + " not found");
            }
        }
        return l.ToArray();
    }

    /// <summary>
    /// Returns true at the first list whose first item is a table with "roll". Any value before it
    /// that is not a list, or an empty list or one starting with a non-table, makes it false.
    /// </summary>
    private bool is_reward_field(object value) {
        // An empty table has no entries to check and gives false.
        if(value is Hashtable) {
            var ht = value as Hashtable;

            foreach(DictionaryEntry de in ht) {
                if(!(de.Value is ArrayList)) {
                    return false;
                }

                ArrayList val = de.Value as ArrayList;

                if(val.Count > 0 && val[0] is Hashtable) {
                    if((val[0] as Hashtable).ContainsKey("roll")) return true;
                } else {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Each key becomes a RewardAction of its rolls. For example, {"win": [{"roll": 50, "items":
    /// [{"item": "gold", "q": 10}]}]} gives one RewardRoll with roll 50 and one RewardItem of
    /// "gold" with q 10, min 0 and max 0. Missing numbers default to 0.
    /// </summary>
    private RewardData parse_reward_field(Hashtable reward_hash) {
        var result_hash = new Hashtable();

        foreach(DictionaryEntry de in reward_hash) {
            var rolls = new List<RewardRoll>();


            var ary = de.Value as ArrayList;

            foreach(Hashtable roll_data in ary) {
                var reward = new List<RewardItem>();

                foreach(Hashtable reward_data in roll_data["items"] as ArrayList) {
                    reward.Add(new RewardItem(RtsHash.get_string(reward_data, "item", ""), RtsHash.get_int(reward_data, "q", 0),
                        RtsHash.get_int(reward_data, "min", 0), RtsHash.get_int(reward_data, "max", 0)));
                }

                rolls.Add(new RewardRoll(RtsHash.get_int(roll_data, "roll", 0), reward.ToArray()));
            }

            result_hash[de.Key] = new RewardAction(rolls.ToArray());
        }

        return new RewardData(result_hash);
    }

    private QuestGoalBase[] parse_goals_field(ArrayList goals_ary) {
        var l = new List<QuestGoalBase>();

        foreach(Hashtable goal in goals_ary) {
            // With "class", the goal type is built from its recursively parsed "data" table.
            // Without it, a plain QuestGoal is built from type, target, count and level, with
            // empty or 0 defaults.
            if(goal.ContainsKey("class")) {
                Type t = Type.GetType(RtsHash.get_string(goal, "class", string.Empty));
                if(t != null) {
                    l.Add(Activator.CreateInstance(t, new object[] { parse_value(null, goal["data"] as Hashtable) as Hashtable }) as QuestGoalBase);
                } else {
                    Debug.LogWarning("[PARSER] Goal class " + RtsHash.get_string(goal, "class", string.Empty) + " not found");
                }
            } else {
                l.Add(new QuestGoal(RtsHash.get_string(goal, "type", string.Empty),
                    RtsHash.get_string(goal, "target", string.Empty),
                    RtsHash.get_int(goal, "count", 0),
                    RtsHash.get_int(goal, "level", 0)));
            }
        }

        return l.ToArray();
    }

    private RequirementBase[] parse_requirments_field(ArrayList goals_ary) {
        var l = new List<RequirementBase>();

        foreach(Hashtable goal in goals_ary) {
            Type t = Type.GetType(RtsHash.get_string(goal, "class", string.Empty));
            if(t != null) {
                // This runs only when the type resolves. The "class" entry is removed from the
                // source table itself, so RtsHash.First then reads from the remaining entries, and
                // that value becomes the constructor argument.
                goal.Remove("class");
                l.Add(Activator.CreateInstance(t, new object[] { RtsHash.First(goal).Value }) as RequirementBase);
            } else {
                Debug.LogWarning("[PARSER] Requirment class " + RtsHash.get_string(goal, "class", string.Empty) + " not found");
            }
        }
        return l.ToArray();
    }
}
