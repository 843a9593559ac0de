/*
 * Shows one daily quest chain as a row of quest slots with a progress bar and a chain reward, and
 * lets the player claim that reward. init must run first: it stores the chain hashtable, decides
 * whether the chain is blocked by league, creates one DailyQuestItem per slot from the chain's
 * quests and picks the reward. refresh, reset and the claim path all read those slots. Progress is
 * the average of the slots' progress. A claim either queues a "claim_quest_chain_reward" command
 * at once with a flying gold icon, or first shows a reward dialog that calls request_quest_reward
 * when it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class DailyQuestChainItem : BaseGuiElement
{
    public UIGrid grid;
    public UIProgressBar progress;
    public UISprite progress_background;
    public UISprite progress_foreground;

    public UILabel reward_label;
    public UISprite reward_icon;
    public UIButtonMessage btn_claim_reward;

    public UISprite league_block_bg;
    public UISprite needed_league_icon;
    public UILabel need_label;
    public UIButtonMessage league_btn;

    public GameObject reward;
    public GameObject description;

    public UILabel description_part_1;
    public UILabel description_part_2;
    public UILabel description_reward_label;

    private string _quest_group;
    private List<DailyQuestItem> _gui_items;
    private int min_league;
    private bool _is_blocked;

    Hashtable chain;
    float _gold_counter_min_difference;
    /// <summary>
    /// _is_rewarding is true only while the gold counter is held by play_claim_spice_animation;
    /// _is_gold_reward records which reward kind set_chain_reward found.
    /// </summary>
    bool _is_rewarding, _is_gold_reward;

    public override void Start()
    {
        description_part_1.text = LanguageManager.get_key("daily_quest_chain_item_description_part_1");
        description_part_2.text = LanguageManager.get_key("daily_quest_chain_item_description_part_2");
    }

    public void init(Hashtable chain)
    {
        this.chain = chain;
        _quest_group = chain["quest_group"] as string;
        min_league = DailyQuestChain.get_minimum_league_for_chain(_quest_group);

        DailyQuestChain my_chain = QuestManager.get_daily_quest_chain(_quest_group);
        int max_level_quest = Config.app_user.league;

        // The chain is blocked only when the user's league is below its minimum and it holds no
        // quests yet. League 1 with minimum 2 and zero quests is blocked, but the same user with
        // one quest already in the chain is not.
        _is_blocked = max_level_quest < min_league && my_chain.number_of_quests == 0;

        league_block_bg.gameObject.SetActive(_is_blocked);
        need_label.text = LanguageManager.get_key("daily_quests_need_label");
        // Shows the league one above min_league, e.g. min_league 2 gives "League_3".
        needed_league_icon.spriteName = "League_" + (min_league + 1);

        var quests = my_chain.items;
        _gui_items = new List<DailyQuestItem>();
        create_gui_items(quests);

        // Widths come from the width property, so the slots must exist first; the foreground is 2
        // wider than the background.
        progress_background.width = width;
        progress_foreground.width = width + 2;

        progress_foreground.gameObject.SetActive(!_is_blocked);

        set_chain_reward();

        setup_button(btn_claim_reward, "claim_reward");
        setup_button(league_btn, "on_league_block_click");

        refresh();
    }

    private void set_chain_reward()
    {
        RewardData reward_type = chain["reward"] as RewardData;
        int benchmark_league = 0;
        // This needs at least one slot. Its quest is null when the chain has no quests, and then
        // the user's league is the benchmark.
        DailyQuestBase base_quest = _gui_items[0].quest;
        if (base_quest != null)
            benchmark_league = base_quest.difficulty;
        else
            benchmark_league = Config.app_user.league;

        // The reward level is one above the benchmark, raised to one above min_league when the
        // benchmark is lower: difficulty 0 with minimum 2 gives "3", and difficulty 3 gives "4".
        Hashtable reward_data = Config.reward_manager.get_drop((benchmark_league < min_league ? min_league + 1 : benchmark_league + 1).ToString(), reward_type);

        // A gold drop shows its amount in both labels; any other drop swaps in the booster icon
        // and hides the amount.
        if (reward_data.ContainsKey("gold"))
        {
            reward_label.text = reward_data["gold"].ToString();
            description_reward_label.text = reward_data["gold"].ToString();
            _is_gold_reward = true;
        }
        else
        {
            _is_gold_reward = false;
            reward_label.gameObject.SetActive(false);
            reward_icon.spriteName = "daily_quests_booster_reward";
            reward_icon.MakePixelPerfect();
            reward_icon.cachedTransform.localPosition = Vector3.zero;
        }
    }

    private void create_gui_items(List<DailyQuestBase> quests)
    {
        // Two positive ids sort ascending, so 3 comes before 5. Otherwise the comparison is
        // reversed, so 4 comes before 0 and 0 before -2, which puts positive ids ahead of the
        // rest.
        quests.Sort((x, y) =>
            {   
                if (x.db_id > 0 && y.db_id > 0)
                    return x.db_id.CompareTo(y.db_id);
                else
                    return -x.db_id.CompareTo(y.db_id);
            });

        Hashtable number_per_league = chain["number_of_quests_per_league"] as Hashtable;
        // The slot count is read from the entry keyed by the highest league number, so every chain
        // gets the same number of slots whatever the user's league; the cast needs a boxed int.
        int quests_number = (int)number_per_league[max_league.ToString()];

        GameObject prefab = ResourcesManager.GetPrefab(item_prefab_path) as GameObject;
        for (int i = 0; i < quests_number; i++)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
            DailyQuestItem new_item = item.GetComponent<DailyQuestItem>();

            // Slots beyond the available quests are initialised empty with null.
            new_item.init(i >= quests.Count ? null : quests[i]);
            _gui_items.Add(new_item);
            new_item.is_disabled = _is_blocked;
        }

        grid.Reposition();
    }

    public void refresh()
    {
        // Panel visibility is updated even for a blocked chain, but progress and slots are
        // refreshed only when it is not blocked.
        description.SetActive(should_show_description_panel);
        reward.SetActive(should_show_reward);

        if (_is_blocked)
            return;

        refresh_progress_bar();

        for (int i = 0; i < _gui_items.Count; i++)
            _gui_items[i].refresh();
    }

    public bool should_show_description_panel
    {
        get
        {
            // The description panel appears only for a gold reward, and then only while the chain
            // is blocked, missing or not completed.
            if (!_is_gold_reward)
                return false;

            DailyQuestChain daily_quest_chain = QuestManager.get_daily_quest_chain(_quest_group);
            return _is_blocked || daily_quest_chain == null || !daily_quest_chain.is_completed;
        }
    }

    public bool should_show_reward
    {
        get
        {
            DailyQuestChain daily_quest_chain = QuestManager.get_daily_quest_chain(_quest_group);
            // A booster reward shows while the chain is unfinished, and either kind shows once it
            // is completed, so a gold chain switches from the description panel to the reward on
            // completion.
            return (!_is_gold_reward && (daily_quest_chain == null || !daily_quest_chain.is_completed)) ||
                (daily_quest_chain != null && daily_quest_chain.is_completed);
        }
    }

    public void reset()
    {
        int max_level_quest = Config.app_user.league;
        // Unlike init, this block check ignores how many quests the chain holds.
        _is_blocked = max_level_quest < min_league;

        league_block_bg.gameObject.SetActive(_is_blocked);
        progress_background.gameObject.SetActive(true);
        progress_foreground.gameObject.SetActive(true);
        reward_icon.gameObject.SetActive(true);
        // Restores the label and bar settings that the already-claimed state of
        // refresh_progress_bar changes.
        reward_label.pivot = UIWidget.Pivot.Left;
        reward_label.overflowMethod = UILabel.Overflow.ResizeFreely;
        reward_label.cachedTransform.localPosition = Vector3.zero;
        reward_label.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        progress_foreground.spriteName = "scroll_bar_blue_light";
        reward_label.fontSize = 24;

        for (int i = 0; i < _gui_items.Count; i++)
        {
            // Every slot is emptied, so the closing set_chain_reward call finds no quest in the
            // first slot and uses the user's league.
            _gui_items[i].init(null);
            _gui_items[i].refresh();
            _gui_items[i].is_selected = false;
            _gui_items[i].is_disabled = _is_blocked;
        }

        progress.gameObject.SetActive(true);
        refresh_progress_bar();
        set_chain_reward();
    }

    private void refresh_progress_bar()
    {
        // There are three states. An already claimed chain shows centred text in place of the
        // reward and bar, a claimable chain fills the bar and enables its collider, and otherwise
        // the bar moves to the current progress.
        if (is_already_claimed)
        {
            progress_background.gameObject.SetActive(true);
            progress_foreground.gameObject.SetActive(false);
            reward_icon.gameObject.SetActive(false);
            reward_label.gameObject.SetActive(true);
            reward_label.pivot = UIWidget.Pivot.Center;
            reward_label.text = LanguageManager.get_key("daily_quests_dialog_already_rewarded");
            reward_label.cachedTransform.localPosition = Vector3.zero;
            reward_label.fontSize = 20;
            reward_label.overflowMethod = UILabel.Overflow.ShrinkContent;
            reward_label.dimension = progress_background.dimension;
            return;
        }
        if (can_claim_reward)
        {
            // Killing any running tween first keeps an older animation from overwriting the full
            // value.
            HOTween.Kill(progress);
            progress_foreground.spriteName = "button_hud_blue";
            progress_foreground.collider.enabled = true;
            progress.value = 1f;
        }
        else
        {
            float chains_progress = chain_progress;
            // Progress under 0.01 hides the foreground and is set directly; a larger changed value
            // tweens over one second.
            if (chains_progress < 0.01f)
            {
                progress_foreground.gameObject.SetActive(false);
                progress.value = chains_progress;
            }
            else
            if (chains_progress != progress.value)
            {
                progress_foreground.gameObject.SetActive(true);
                HOTween.Kill(progress);
                HOTween.To(progress, 1f, "value", chains_progress);
            }
        }
    }

    void claim_reward()
    {

        if (can_claim_reward)
        {
            // Gold rewards are requested at once with the flying icon; other rewards wait for the
            // dialog below to close.
            if (is_simple_reward)
            {
                request_quest_reward();
                play_claim_spice_animation();
            }
            else
            {
                string icon_name = string.Empty;
                // The counter for this group must hold a hashtable of reward entries; without it
                // the claim stops here and nothing is queued.
                Hashtable rewards = Config.app_user.get_counter<Hashtable>("daily_quest_chain_reward_" + quest_group, null);

                if (rewards == null)
                    return;

                // Each key that resolves to a class overwrites icon_name, so with several such
                // keys the icon comes from whichever the hashtable enumerates last.
                foreach (DictionaryEntry reward_item in rewards)
                {
                    Baseclass reward_class = ObjectBase.class_baseclass_from_name(reward_item.Key as string);
                    if (reward_class != null)
                        icon_name = reward_class.shop_icon;
                }

                GenericBaseDialog<RewardDialog>.show_dialog(new Hashtable
                {
                    {"title", "daily_quest_reward_dialog_title"},
                    {"text", "daily_quest_reward_dialog_text"},
                    {"ok_label", "daily_quest_reward_dialog_take"},
                    {"on_close", new SimpleDelegate(request_quest_reward)},
                    {"icon", icon_name}
                });
            }
        }
    }

    void request_quest_reward()
    {
        // Non-gold rewards are queued only if ItemsManager.check_drop accepts the drop.
        if (is_simple_reward || ItemsManager.check_drop(reward_drop))
        {
            string question_ids = null;
            // Builds a comma-separated list of every slot's quest class id, such as "12,15,20".
            // Each slot needs a quest, which can_claim_reward checks before a claim.
            for (int i = 0; i < _gui_items.Count; i++)
            {
                if (question_ids == null)
                {
                    int quest_id = _gui_items[i].quest.base_class.class_id;
                    question_ids = quest_id.ToString();
                }
                else
                    question_ids += "," + _gui_items[i].quest.base_class.class_id;
            }

            Config.request_queue.add_queued_command(
                "claim_quest_chain_reward",
                new Hashtable
                        {
                            {"quest_group", _quest_group},
                            {"quest_ids", question_ids}
                        }
                );
        }
    }

    Hashtable reward_drop
    {
        get
        {
            // The level is the first slot's quest difficulty plus one, so that slot must hold a
            // quest.
            string chainLevel = (_gui_items[0].quest.difficulty + 1).ToString();
            RewardData main_reward = chain["reward"] as RewardData;
            return Config.reward_manager.get_drop(chainLevel, main_reward);
        }
    }

    bool is_simple_reward { get { return reward_drop.ContainsKey("gold"); } }

    void play_claim_spice_animation()
    {
        // The counter's min_difference is saved, forced to 1, and the counter is frozen until the
        // flying icon lands; end_spice_rewarding_animation restores it when the counter reports
        // completion.
        _is_rewarding = true;

        MonoSingleton<SoundManager>.Instance.play("gui/buy_spice");

        const float rewarding_speed = 1.3f;

        GameObject spice = NGUITools.AddChild(Config.gui_manager.float_text_container.gameObject, reward_icon.gameObject);
        spice.transform.position = reward_icon.cachedTransform.position;
        // The copy of the reward icon flies to the gold icon in 1.3 seconds, then unfreezes the
        // counter and is destroyed.
        Tweener tween_new_spawn = HOTween.To(spice.transform, rewarding_speed, "position", Config.gui_manager.resources_panel.gold_icon.cachedTransform.position);
        tween_new_spawn.ApplyCallback(CallbackType.OnComplete, () =>
            {
                Config.gui_manager.resources_panel.resource2.is_frozen = false;
                GameObject.Destroy(spice);
            });

        _gold_counter_min_difference = Config.gui_manager.resources_panel.resource2.min_difference;
        Config.gui_manager.resources_panel.resource2.min_difference = 1f;
        Config.gui_manager.resources_panel.resource2.is_frozen = true;
        Config.gui_manager.resources_panel.resource2.on_complete += end_spice_rewarding_animation;
    }

    void end_spice_rewarding_animation()
    {
        // The flag makes restoring and unsubscribing happen once, whether this is called from the
        // counter's on_complete or from OnDestroy.
        if (!_is_rewarding)
            return;

        _is_rewarding = false;
        Config.gui_manager.resources_panel.resource2.min_difference = _gold_counter_min_difference;
        Config.gui_manager.resources_panel.resource2.on_complete -= end_spice_rewarding_animation;
    }

    public void OnDestroy()
    {
        // Restores the counter's min_difference and handler if this element goes away
        // mid-animation.
        end_spice_rewarding_animation();
    }

    bool is_already_claimed
    {
        get
        {
            // A single finished quest in any slot counts the whole chain as claimed.
            for (int i = 0; i < _gui_items.Count; i++)
            {
                if (_gui_items[i].quest != null && _gui_items[i].quest.finished)
                    return true;
            }

            return false;
        }
    }

    bool can_claim_reward
    {
        get
        {
            if (chain_progress < 1f)
                return false;

            // This starts true and turns false while a claim command for this group is still
            // queued, so a pending claim cannot be sent twice.
            bool was_claimed = true;
            Config.request_queue.with_commands(
                "claim_quest_chain_reward",
                (r) =>
                {
                    string quest_name = r.data["quest_group"] as string;
                    if (quest_name == _quest_group)
                        was_claimed = false;
                }
                );

            if (was_claimed)
            {
                // After that, every slot must hold a quest that is completed but not yet finished.
                for (int i = 0; i < _gui_items.Count; i++)
                {
                    if (
                        _gui_items[i].quest == null ||
                        !_gui_items[i].quest.complited ||
                        _gui_items[i].quest.finished
                        )
                        return false;
                }
            }

            return was_claimed;
        }
    }

    float chain_progress
    {
        get
        {
            // Averages slot progress, e.g. three slots at 1, 0.5 and 0 give 0.5.
            float result = 0f;
            for (int i = 0; i < _gui_items.Count; i++)
                result += _gui_items[i].progress;

            return result / _gui_items.Count;
        }
    }

    int max_league { get { return SharedConfig.leagues_ratings.Length; } }
    public int quests_number { get { return _gui_items.Count; } }

    public DailyQuestItem this[int index]
    {
        get
        {
            // Indexes past the end return null; a negative index still throws.
            return index < _gui_items.Count ? _gui_items[index] : null;
        }
    }

    private string item_prefab_path { get { return "UIItems/DailyQuestItem"; } }

    public int width
    {
        get
        {
            int number = _gui_items.Count;
            if (number == 0)
                return 0;

            // Spacing is added for only half the items, rounded up. Four items 100 wide in
            // 120-wide cells give 400 + 2 × 20 = 440, and one item gives 100.
            int item_width = _gui_items[0].width;
            int empty_cell_width = (int)grid.cellWidth - item_width;

            return (item_width * number) + ((number <= 1 ? 0 : Mathf.CeilToInt(number / 2f)) * empty_cell_width);
        }
    }

    public DailyQuestItem add_new_quest(DailyQuestBase quest)
    {
        // Fills the first empty slot and returns it. Null means the quest's db_id already sits in
        // an earlier slot, or no slot is free. Scanning stops at the first empty slot, so only
        // slots before it are compared.
        for (int i = 0; i < _gui_items.Count; i++)
        {
            if (_gui_items[i].quest == null)
            {
                _gui_items[i].init(quest);
                return _gui_items[i];
            }

            if (_gui_items[i].quest.db_id == quest.db_id)
                return null;
        }

        return null;
    }

    public string quest_group { get { return _quest_group; } }

    private void on_league_block_click()
    {
        // Shows the required league's name as red float text at the origin.
        Config.gui_manager.spawn_float_text(
            LanguageManager.get_key("daily_quests_dialog_league_required", LanguageManager.get_key("leagues_dialog_item_" + min_league)),
            position: Vector3.zero,
            c: Color.red,
            size: 18);
    }
}
