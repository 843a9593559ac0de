/*
 * Static registry from a language key to its table of values; it is shared by all language loads.
 */
using System.Collections;
using System.Collections.Generic;


public static class LangList {
    public static Dictionary<string, Hashtable> lang_list = new Dictionary<string, Hashtable>();

    public static int Count {
        get {
            return lang_list.Count;
        }
    }

    public static void add(string lang_key, Hashtable lang_values) {
        // Assigning by index replaces an earlier table for the same key instead of throwing.
        lang_list[lang_key] = lang_values;
    }
}
