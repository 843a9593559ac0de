/*
 * Typed accessors over a quest's static parameters, plus a lookup of a quest definition by name in
 * QuestsList.
 */
using System;
using System.Collections;

public class QuestBaseclass : AbstractBaseclass
{
			public QuestBaseclass(Type base_type, Hashtable data) : base(base_type, data)
			{
			}

			public string name
			{
				get
				{
					return base.get_param<string>("_name");
				}
			}

			public string description
			{
				get
				{
					return base.get_param<string>("_description");
				}
			}

			public RewardData rewards
			{
				get
				{
					return base.get_param<RewardData>("_rewards");
				}
			}

			public bool hidden
			{
				get
				{
					// This is true whenever the "_hidden" key is present, whatever its value.
					return base.contains("_hidden");
				}
			}

			public int QuestType
			{
				get
				{
					// Read by QuestBase as 0 for an achievement, 1 for a quest and 2 for a daily
					// quest.
					return base.get_param<int>("_type");
				}
			}

			public static QuestBaseclass class_baseclass_from_name(string name)
			{
				return DataListBase<QuestsList, QuestBaseclass>.get_by_name(name);
			}
}
