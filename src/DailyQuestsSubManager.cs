using System.Collections;
using System.Collections.Generic;

//
// Подменеджера ежедневных квестов
// Отдает ежедневные квесты, управляет прогрессом
//
public class DailyQuestsSubManager : QuestSubManagerBase
{
    private QuestBase _active_quest = null;
    private Dictionary<string, DailyQuestChain> _quest_chains = new Dictionary<string, DailyQuestChain>();
    private bool is_dialog_shown = true;
    private int fake_id = -1; // для новых квестов

    public DailyQuestsSubManager() { }

    //
    // реализация базового класса
    //
    public override QuestManager.QuestType QuestsType
    {
        get { return QuestManager.QuestType.DailyQuest; }
    }

    //
    // getters
    //
    public QuestBase active_quest
    {
        get { return _active_quest; }
    }

    public int max_quests_number
    {
        get
        {
            int number = 0;
            foreach (string quest_group in _quests_by_group.Keys)
            {
                number += DailyQuestChain.get_max_number_of_quests(quest_group);
            }
            return number;
        }
    }

    public override int QuestsCount
    {
        get
        {
            int number = 0;
            foreach (DailyQuestChain chain in _quest_chains.Values)
            {
                number += chain.number_of_quests;
            }
            return number;
        }
    }

    //реализаци базового класса
    public override void try_start_quests()
    {
        refresh();
    }

    //добавляет квест в соответсутвующую цепочку квестов
    private void add_quest_to_chains(QuestBase quest)
    {
        if (!_quest_chains.ContainsKey(quest.group))
        {
            _quest_chains[quest.group] = new DailyQuestChain(quest.group);
        }
        _quest_chains[quest.group].add_quest(quest as DailyQuestBase);
    }

    private bool should_start_quest
    {
        get
        {
            return (!TutorialManager.tutorial_active &&
                !Config.is_game_loading &&
                Config.is_player_user() &&
                (_active_quest == null ||
                    (_active_quest.is_expired && _active_quest.complited)) &&
                !is_chain_limitations_exceeded);
        }
    }

    private bool is_chain_limitations_exceeded
    {
        get
        {
            return string.IsNullOrEmpty(next_quest_chain);
        }
    }

    //Возвращает следующую цепочку квестов которая должна быть запущена.
    //Если пустая стока, то новых цепочек запускать не нужно -- превействие лимитов и т.д.
    private string next_quest_chain
    {
        get
        {
            foreach (Hashtable chain in SharedConfig.quest_chains_order)
            {
                string quest_group = chain[TableKeys.QUEST_GROUP] as string;
                int max_number_of_quests = _quest_chains.ContainsKey(quest_group) ?
                    _quest_chains[quest_group].max_number_of_quests :
                    DailyQuestChain.get_max_number_of_quests(quest_group);

                // Chains are checked in configured order; the first group with a zero maximum ends
                // the search, so groups after it are never offered.
                if (max_number_of_quests == 0)
                {
                    break; //дальше версия подрубилась, нет смысла проверять -- цепочка закончилась.
                }

                // The first group in order that is missing or below its maximum becomes the next
                // chain; an empty string from this getter means no quest should be started.
                if (!_quest_chains.ContainsKey(quest_group) || _quest_chains[quest_group].number_of_quests < max_number_of_quests)
                {
                    return quest_group;
                }
            }
            return string.Empty;
        }
    }

    // запускает новый квест в следующей цепочке квестов.
    private void start_new_chain_quest(bool no_repeats = true)
    {
        bool quest_started = false;
        int quest_index = 0;
        string quest_chain = next_quest_chain;
        // A copy of the group's list is taken because rejected candidates are removed from it
        // below; removing from the shared list would lose quests for later picks.
        List<QuestBase> active_quests_list = new List<QuestBase>(_quests_by_group[quest_chain]); //Список квестов котоыре не запущены и нумеруются по их логике.
        // Once the chain already holds at least as many quests as the group offers, every
        // candidate is a repeat, so the no-repeat rule is dropped up front instead of failing
        // through the whole list first.
        if (_quest_chains.ContainsKey(quest_chain) && (active_quests_list.Count <= _quest_chains[quest_chain].number_of_quests)) //в случае если полностью не запустили квесты и дошли до последнего, то останвливаем и запускаем с повторениями.
        {
            no_repeats = false;
        }
        // Seeding from server time makes the random pick repeatable, so the server can reproduce
        // the same quest choice and the hashes match; reseeding also affects any other
        // UnityEngine.Random use after this call.
        UnityEngine.Random.seed = Config.scene.server_time; // для корректности сравнения хэшей
        // A chain that is not yet started takes its difficulty from the player's league; an
        // existing chain keeps the difficulty it was started with.
        int difficulty = !_quest_chains.ContainsKey(quest_chain) ? Config.app_user.league : _quest_chains[quest_chain].difficulty; //сложность зависит от цепочки

        // цикл пока не найдем подходящий квест
        while (!quest_started && active_quests_list.Count > 0)
        {
            quest_index = UnityEngine.Random.Range(0, active_quests_list.Count);
            QuestBase quest = active_quests_list[quest_index];

            (quest as DailyQuestBase).difficulty = difficulty;

            // если выполняется
            if (quest.can_start)
            {
                // если можно стартовать, и нет ограничений на повторы -- запускаем квест.
                // если есть ограничения на повторы и квеста нет в цепочке, то запускаем квест.
                // в любом другом случае нужно посмотреть другие варианты.
                if (!no_repeats || !is_quest_in_chain(quest))
                {
                    // Setting the flag ends the loop, and the continue skips the RemoveAt, so the
                    // started quest's index is never removed from the candidate list.
                    quest_started = true;
                    // A new instance is started so the template in the group list stays untouched;
                    // each start gets a fresh negative db_id (-2, -3, ...) that cannot collide
                    // with positive database ids.
                    quest = quest.create_new_instance() as DailyQuestBase;
                    (quest as DailyQuestBase).db_id = fake_id = fake_id - 1;
                    (quest as DailyQuestBase).difficulty = difficulty; //корректировка сложности,зависит от цепочки которую мы дернули
                    quest.start();
                    quest.refresh(true);
                    add_quest_to_chains(quest);
                    _active_quest = quest;
                    if (!Config.gui_manager.is_dialog_opened<DailyQuestsDialog>()) //если нет открытого окна, то сообщаем ему, что нужно показать новый квест
                        is_dialog_shown = false;
                    continue;
                }
            }
            active_quests_list.RemoveAt(quest_index);
        }

        // если не нашли
        if (!quest_started)
        {
            // если ограничения на повторы, то запускаем без ограничения
            if (no_repeats)
                start_new_chain_quest(false);
            else
                Config.request_queue.add_queued_command("log_client_error", new Hashtable { { "error", "Should start chain quest, but no available quest was found! Chain: " + next_quest_chain } });
        }
    }

    //Определяет, можно ли запустить указанный квест из старый цепочки или нет
    private bool is_quest_in_chain(QuestBase quest)
    {
        return (_quest_chains.ContainsKey(quest.group) && _quest_chains[quest.group].get_quest_by_class_id(quest.base_class.class_id) != null);
    }

    //
    // Реализация базового класса
    //
    public override void load_quest_data(Hashtable quest_data)
    {
        int id = int.Parse(quest_data["id"].ToString());
        QuestBase quest = get_quest_by_id(id);
        QuestBase quest_from_chain = null;

        // Saved data that matches a quest already in a chain updates that object in place;
        // otherwise a new instance is created so the template in the group list is not
        // overwritten.
        if (_quest_chains.ContainsKey(quest.group))
        {
            quest_from_chain = _quest_chains[quest.group].get_quest_by_data(quest_data);
        }

        if (quest_from_chain != null)
        {
            quest_from_chain.from_json_data(quest_data);
            // The loaded quest becomes active if it has not expired or ends later than the current
            // one, so after loading the newest or still-running quest wins regardless of load
            // order.
            if (_active_quest == null || !quest_from_chain.is_expired || quest_from_chain.end_time > _active_quest.end_time)
            {
                _active_quest = quest_from_chain;
            }
        }
        else
        {
            quest = quest.create_new_instance();
            quest.from_json_data(quest_data);
            add_quest_to_chains(quest);
            if (_active_quest == null || !quest.is_expired || quest.end_time > _active_quest.end_time)
            {
                _active_quest = quest;
            }
        }
    }

    //
    // Реализация базового класса
    //
    public override void refresh()
    {
        if (!is_daily_quests_active)
        {
            return;
        }
        if (_active_quest != null)
        {
            _active_quest.refresh(false);
        }
        // Chains are reset before the start check, so a finished set of chains is cleared and a
        // fresh chain can start in the same refresh.
        if (should_reset_chains)
        {
            reset_chains();
        }
        if (should_start_quest)
        {
            start_new_chain_quest();
        }
        if (should_show_dialog)
        {
            show_dialog();
        }
    }

    public bool is_daily_quests_active
    {
        get
        {
            return ((Config.scene.is_connected)
            &&
            (
                    (Config.scene.server_time - Config.app_user.register_time > SharedConfig.daily_quests_start_delay) ||
                    (Config.app_user.hq_level >= 3)
            ));
        }
    }

    //
    // Отображать ли диалог?
    //
    private bool should_show_dialog
    {
        get
        {
            // The dialog is shown at most once per new quest: is_dialog_shown is cleared when a
            // quest starts with no dialog open and set again when the dialog is shown.
            return (Config.scene.is_connected && !is_dialog_shown && !TutorialManager.tutorial_active &&
                    (Config.mode == StageMode.MODE_BUILDER) && _quest_chains.Count > 0 && (!Config.gui_manager.is_open_dialog() || Config.scene.is_first_request) && !Config.field.is_buying);
        }
    }

    //
    // Отображает диалог с ежедневными квестами
    //
    private void show_dialog()
    {
        is_dialog_shown = true;
        DailyQuestsDialog.show_dialog(null);
    }

    //
    // Тестирует, настало ли время сбросить ежедневные квесты
    //
    private bool should_reset_chains
    {
        get
        {
            if (_quest_chains.Count == 0)
            {
                return false;
            }
            // Reset is allowed only when no chain is active and every completed chain has had its
            // reward claimed.
            bool all_is_not_active = true;
            bool all_is_completed = true;
            bool passed_failed_quests = false;

            foreach (Hashtable quest in SharedConfig.quest_chains_order)
            {
                string quest_group = quest[TableKeys.QUEST_GROUP] as string;
                if (!_quest_chains.ContainsKey(quest_group))
                {
                    // A configured group that has not been started counts as still pending, unless
                    // a failed chain came earlier in the order.
                    if (DailyQuestChain.get_max_number_of_quests(quest_group) > 0 && !passed_failed_quests)
                    {
                        all_is_not_active = false;
                    }
                    continue;
                }
                DailyQuestChain chain = _quest_chains[quest_group];
                if (chain.is_failed)
                {
                    passed_failed_quests = true;
                    // This assignment has to come before the is_active check below, so that an
                    // active chain after or at a failure still marks the set as not finished.
                    all_is_not_active = true; // положение важно.
                }
                if (chain.is_completed && !chain.is_rewarded)
                {
                    all_is_completed = false;
                }
                if (chain.is_active)
                {
                    all_is_not_active = false;
                }
            }

            if (all_is_not_active)
            {
                return all_is_completed;
            }

            return false;
        }
    }

    //
    // Реализация базового класса
    //
    public override void reset()
    {
        base.reset();
        _active_quest = null;
        _quest_chains.Clear();
    }

    //
    // Сбрасывает ежедневные квесты,
    //
    private void reset_chains()
    {
        _quest_chains.Clear();
        _active_quest = null;
        Config.request_queue.add_queued_command("update_daily_quests");

        QuestManager.events.dispatchEvent(new DailyQuestEvent("daily_quests_reseted", null));
    }

    /// <summary>
    /// Returns daily quest chain by QG
    /// </summary>
    /// <param name="quest_group">Quest group</param>
    /// <returns>Ready object containing quests of the group specified</returns>
    public DailyQuestChain get_quests_chain(string quest_group)
    {
        if (!_quest_chains.ContainsKey(quest_group))
        {
            // A group that has no chain returns a new empty chain that is not stored, so changes
            // to it are lost.
            return new DailyQuestChain(quest_group);
        }
        return _quest_chains[quest_group];
    }

    /// <summary>
    /// Возвращает ежедневный квест из цепочек ежедневных квестов
    /// </summary>
    /// <param name="db_id">Table's database ID</param>
    /// <returns>Daily quest object or null if no object found</returns>
    public QuestBase get_chain_quest_by_db_id(int db_id)
    {
        foreach (DailyQuestChain chain in _quest_chains.Values)
        {
            QuestBase quest = chain.get_quest_by_db_id(db_id);

            if (quest != null)
            {
                return quest;
            }
        }
        return null;
    }

    public int last_quest_end_time
    {
        get
        {
            int last = 0;
            foreach (DailyQuestChain chain in _quest_chains.Values)
            {
                foreach (DailyQuestBase q in chain.items)
                {
                    // Zero or negative end times are ignored; with no chains or no timed quests
                    // the result is 0.
                    if (q.end_time > last && q.end_time > 0)
                    {
                        last = q.end_time;
                    }
                }
            }
            return last;
        }
    }

    /// <summary>
    /// Implementation of the base class method
    /// </summary>
    /// <param name="json">JSON data for user's update</param>
    /// <param name="RequestData">RTS request data</param>
    /// <param name="func">Function to execute with the quest object</param>
    /// <returns>JSON data</returns>
    public override Hashtable with_quest(Hashtable json, RequestData RequestData, TurboQuestDelegate func)
    {
        int quest_id = (int)RequestData.data[TableKeys.DB_ID];
        QuestBase quest = get_chain_quest_by_db_id(quest_id);
        if (quest == null)
        {
            // A request for an unknown db_id is skipped, and the caller gets null.
            RequestData.skip();
            return null;
        }

        Hashtable result = func(quest);
        if (result != null)
        {
            (json[TableKeys.QUESTS] as IList).Add(result);
            return json;
        }

        return null;
    }

    /// <summary>
    /// Implementation of the base class method
    /// </summary>
    /// <param name="json">JSON data for user's update</param>
    /// <param name="request_data">RTS request data</param>
    /// <returns>JSON data or null if request failed</returns>
    public override Hashtable process_local_claim_quest_chain_reward(Hashtable json, RequestData request_data)
    {
        string quest_group = request_data.data[TableKeys.QUEST_GROUP] as string;
        try
        {
            if (!_quest_chains.ContainsKey(quest_group))
            {
                throw new System.Exception("no quests found");
            }
            DailyQuestChain chain = _quest_chains[quest_group];
            List<DailyQuestBase> quests = chain.items;
            ArrayList complited_quests = new ArrayList();

            // The reward is claimed only if every quest in the chain can be rewarded; each one is
            // written back with COMPLITED set to 2.
            for (int i = 0; i < quests.Count; i++)
            {
                if (!quests[i].can_get_reward)
                {
                    throw new System.Exception("quests can not be rewarded");
                }
                Hashtable complited_quest = quests[i].to_json_data();
                complited_quest[TableKeys.COMPLITED] = 2;
                complited_quests.Add(complited_quest);
            }

            json[TableKeys.QUESTS] = complited_quests;

            Hashtable chain_data = chain.chain_data;
            if (chain_data == null)
            {
                throw new System.Exception("no chain data found");
            }

            Hashtable stored_reward_drop = Config.app_user.get_counter<Hashtable>("daily_quest_chain_reward_" + quest_group);
            Hashtable reward_drop = null;
            // A stored random drop, saved when the chain was finished, is paid out as it was
            // rolled; otherwise the fixed reward is processed at level difficulty + 1, for example
            // difficulty 0 gives level "1".
            if (stored_reward_drop != null)
            {
                reward_drop = Config.reward_manager.process_reward_drop(stored_reward_drop, json);
            }
            else
            {
                string quest_lvl = (quests[0].difficulty + 1).ToString();
                RewardData reward = chain_data[TableKeys.REWARD] as RewardData;
                reward_drop = Config.reward_manager.process_reward(quest_lvl, reward, json);
            }

            if (reward_drop == null)
            {
                throw new System.Exception("failed to reward");
            }
            return json;
        }
        catch (System.Exception e)
        {
            // Any failure skips the request and returns null, so a partly built json is never
            // returned.
            request_data.skip();
            UnityEngine.Debug.Log("Trying to reward quest chain " + quest_group + ", but " + e.Message + "!");
        }
        return null;
    }

    public Hashtable process_local_replace_quest(Hashtable json, RequestData request_data)
    {
        // Replacing a quest is only allowed in dev mode.
        if (!Config.is_dev)
        {
            request_data.skip();
            return null;
        }

        int quest_id = (int)request_data.data["quest_id"];
        QuestBase quest = _quests_by_id[quest_id].create_new_instance();
        (quest as DailyQuestBase).db_id = fake_id = fake_id - 1;
        (quest as DailyQuestBase).difficulty = !_quest_chains.ContainsKey(quest.group) ? Config.app_user.league : _quest_chains[quest.group].difficulty;

        if (!quest.can_start)
        {
            request_data.skip();
            Config.gui_manager.spawn_error_text("can not start quest, requirements are not met");
            return null;
        }

        int old_quest_id = (int)request_data.data[TableKeys.OLD_QUEST_ID];
        foreach (var chain in _quest_chains.Values)
        {
            for (int i = 0; i < chain.items.Count; i++)
            {
                // Only the first unfinished quest with the old class id in each chain is disabled
                // and removed; the break keeps the index loop valid after RemoveAt.
                if (!chain.items[i].complited && chain.items[i].base_class.class_id == old_quest_id)
                {
                    chain.items[i].disable();
                    chain.items.RemoveAt(i);
                    break;
                }
            }
        }

        quest.start();
        quest.refresh(true);
        add_quest_to_chains(quest as QuestBase);
        _active_quest = quest as QuestBase;

        QuestManager.events.dispatchEvent(new DailyQuestEvent("daily_quest_replaced", quest as DailyQuestBase));
        Config.gui_manager.bottom_right_panel.btn_daily_quests.reset();

        (json[TableKeys.QUESTS] as IList).Add(quest.to_json_data());

        return json;
    }

    /// <summary>
    /// Implementation of the base class method
    /// </summary>
    /// <param name="json">JSON data for user's update</param>
    /// <param name="RequestData">RTS request data</param>
    /// <returns>JSON data or null if request failed</returns>
    public override Hashtable process_local_quest_complete(Hashtable json, RequestData RequestData)
    {
        Hashtable result = with_quest(json, RequestData, delegate (QuestBase quest) {
            return quest.process_local_quest_complete(json, RequestData);
        });
        if (result != null)
        {
            try_save_reward(result, RequestData);
        }
        return result;
    }

    /// <summary>
    /// Implementation of the base class method
    /// </summary>
    /// <param name="json">JSON data for user's update</param>
    /// <param name="RequestData">RTS request data</param>
    /// <returns>JSON data or null if request failed</returns>
    public override Hashtable process_local_quest_skip(Hashtable json, RequestData RequestData)
    {
        Hashtable result = with_quest(json, RequestData, delegate (QuestBase quest) {
            return quest.process_local_quest_skip(json, RequestData);
        });
        if (result != null)
        {
            try_save_reward(result, RequestData);
        }
        return result;
    }

    /// <summary>
    /// Saves chain reward in counter if it is random
    /// </summary>
    /// <param name="json">JSON data for user's update</param>
    /// <param name="request_data">RTS request data</param>
    private void try_save_reward(Hashtable json, RequestData request_data)
    {
        int quest_id = (int)request_data.data[TableKeys.DB_ID];
        // The quest is looked up again by db_id; with_quest has already returned null for an
        // unknown id, so this runs only when the quest exists.
        QuestBase quest = get_chain_quest_by_db_id(quest_id);
        DailyQuestChain chain = get_quests_chain(quest.group);

        // The random reward is saved into the user counter only once the chain has reached its
        // maximum number of quests, so the claim pays out the drop that was rolled here.
        if (chain.number_of_quests >= chain.max_number_of_quests && chain.has_random_reward)
        {
            Hashtable reward_drop = chain.reward_drop;
            RtsHash.set_user_counter(json, "daily_quest_chain_reward_" + chain.quest_group, reward_drop);
        }
    }
}
