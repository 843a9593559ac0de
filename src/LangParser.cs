/*
 * Registers each top-level JSON key as a language whose value is its raw table.
 */
using System.Collections;

public class LangParser : BaseParser {
    public LangParser() {
    }

    override public void load_classes(string data) {

        PerfomanceHelper.start_measure("Lang parser");

        Hashtable ht = MiniJsonExtensions.hashtableFromJson(data);

        foreach(DictionaryEntry de in ht) {
            string lang_key = de.Key.ToString();
            // Values are not run through parse_value, and a non-table value is stored as null.
            Hashtable lang_values = de.Value as Hashtable;

            LangList.add(lang_key, lang_values);
        }

        PerfomanceHelper.end_measure_and_print("Lang parser", false);
    }
}
