/*
 * Keeps quest classes in an ordered list alongside the base registry.
 */
using System.Collections.Generic;


 public class QuestsList : DataListBase<QuestsList, QuestBaseclass> {

    public static List<QuestBaseclass> quests_list = new List<QuestBaseclass>();
    new public static void add(QuestBaseclass bc) {
        DataListBase<QuestsList, QuestBaseclass>.add(bc);
        // The list keeps insertion order, which follows the enumeration order of the parsed JSON
        // table.
        quests_list.Add(bc);
    }
}
