/// <summary>
/// Declares the PvP branch quest types, sixty-two classes in all. Numbers 1 and 50 to 59 derive
/// from QuestBase, while numbers 2 to 49, number 64 and the buy-gold and buy-relic quests derive
/// from EventQuestBase. Every class except PvpBranch64Quest is empty, so it takes all of its
/// behaviour from its base class. PvpBranch64Quest overrides can_finish_at_start and decides it by
/// comparing the user's HQ level with a per-quest parameter.
/// </summary>
public class PvpBranch1Quest : QuestBase {}
/// <summary>
/// From here through number 49 the base is EventQuestBase, and moving a class to the other base
/// changes which inherited behaviour it runs.
/// </summary>
public class PvpBranch2Quest : EventQuestBase {}
public class PvpBranch3Quest : EventQuestBase {}
public class PvpBranch4Quest : EventQuestBase {}
public class PvpBranch5Quest : EventQuestBase {}
public class PvpBranch6Quest : EventQuestBase {}
public class PvpBranch7Quest : EventQuestBase {}
public class PvpBranch8Quest : EventQuestBase {}
public class PvpBranch9Quest : EventQuestBase {}
public class PvpBranch10Quest : EventQuestBase {}
public class PvpBranch11Quest : EventQuestBase {}
public class PvpBranch12Quest : EventQuestBase {}
public class PvpBranch13Quest : EventQuestBase {}
public class PvpBranch14Quest : EventQuestBase {}
public class PvpBranch15Quest : EventQuestBase {}
public class PvpBranch16Quest : EventQuestBase {}
public class PvpBranch17Quest : EventQuestBase {}
public class PvpBranch18Quest : EventQuestBase {}
public class PvpBranch19Quest : EventQuestBase {}
public class PvpBranch20Quest : EventQuestBase {}
public class PvpBranch21Quest : EventQuestBase {}
public class PvpBranch22Quest : EventQuestBase {}
public class PvpBranch23Quest : EventQuestBase {}
public class PvpBranch24Quest : EventQuestBase {}
public class PvpBranch25Quest : EventQuestBase {}
public class PvpBranch26Quest : EventQuestBase {}
public class PvpBranch27Quest : EventQuestBase {}
public class PvpBranch28Quest : EventQuestBase {}
public class PvpBranch29Quest : EventQuestBase {}
public class PvpBranch30Quest : EventQuestBase {}
public class PvpBranch31Quest : EventQuestBase {}
public class PvpBranch32Quest : EventQuestBase {}
public class PvpBranch33Quest : EventQuestBase {}
public class PvpBranch34Quest : EventQuestBase {}
public class PvpBranch35Quest : EventQuestBase {}
public class PvpBranch36Quest : EventQuestBase {}
public class PvpBranch37Quest : EventQuestBase {}
public class PvpBranch38Quest : EventQuestBase {}
public class PvpBranch39Quest : EventQuestBase {}
public class PvpBranch40Quest : EventQuestBase {}
public class PvpBranch41Quest : EventQuestBase {}
public class PvpBranch42Quest : EventQuestBase {}
public class PvpBranch43Quest : EventQuestBase {}
public class PvpBranch44Quest : EventQuestBase {}
public class PvpBranch45Quest : EventQuestBase {}
public class PvpBranch46Quest : EventQuestBase {}
public class PvpBranch47Quest : EventQuestBase {}
public class PvpBranch48Quest : EventQuestBase {}
public class PvpBranch49Quest : EventQuestBase {}
/// <summary>
/// Numbers 50 to 59 go back to QuestBase, as number 1 does.
/// </summary>
public class PvpBranch50Quest : QuestBase {}
public class PvpBranch51Quest : QuestBase {}
public class PvpBranch52Quest : QuestBase {}
public class PvpBranch53Quest : QuestBase {}
public class PvpBranch54Quest : QuestBase {}
public class PvpBranch55Quest : QuestBase {}
public class PvpBranch56Quest : QuestBase {}
public class PvpBranch57Quest : QuestBase {}
public class PvpBranch58Quest : QuestBase {}
public class PvpBranch59Quest : QuestBase {}

public class PvpBranch64Quest : EventQuestBase 
{
    /// <summary>
    /// True once the user's HQ level is at or above the _max_hq_level parameter: with a parameter
    /// of 10, level 10 or 11 gives true and level 9 gives false.
    /// </summary>
    public override bool can_finish_at_start {
        get {
            // Recomputed on every read, so the answer follows the current HQ level rather than the
            // level when the quest began.
            return Config.app_user.hq_level >= base_class.get_param<int>("_max_hq_level");
        }
    }
}

/// <summary>
/// Like numbers 2 to 49, these two quest types add nothing to EventQuestBase.
/// </summary>
public class PvpBranchBuyGold1Quest : EventQuestBase {}
public class PvpBranchBuyRelic1Quest : EventQuestBase {}
