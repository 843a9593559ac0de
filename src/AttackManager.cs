/*
 * Tracks one attack from start to finish and holds its results. It counts units and scrolls used
 * and drops collected, records hero and extractor damage, and works out how much loot the
 * defender's buildings offer and how much a stash protects. calc_avaliable_loot must run before
 * steal_loot, because steal_loot divides by the total it sets. While a real PvP attack runs,
 * FixedUpdate sends periodic backups, and the start methods queue server commands that carry the
 * revenge log id. Init rebuilds the per-attack tables and counters, and reset_attack clears the
 * start flag, revenge id, effect bonus and manual_end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AttackManager : MonoSingleton<AttackManager> {
    public AttackManager () {
        Init();
    }
    /// <summary>
    /// Per-attack table keyed by name: "units" and "scrolls" map item ids to use counts, "drops"
    /// maps item names to amounts, plus "destroyed" and "attack_id". The accessors cast these
    /// entries back to their dictionary types, so Init must have run first.
    /// </summary>
    private Hashtable _attack;

    public int AttackId {
        set { _attack["attack_id"] = value; }
        get { return (int)_attack["attack_id"]; }
    }

    public void AddAttackItem (int itemId) {
        Dictionary<int, int> units = _attack["units"] as Dictionary<int, int>;

        if (units.ContainsKey(itemId))
            units[itemId]++;
        else
            units.Add(key: itemId, value: 1);
    }

    /// <summary>
    /// Does nothing unless the user has a clan. Otherwise it overwrites the entry for itemId with
    /// the clan user's clan_icon value, replacing any count already stored for that id.
    /// </summary>
    public void AddClanAttackItem (int itemId) {

        if (Config.app_user.has_clan) {
            Dictionary<int, int> units = _attack["units"] as Dictionary<int, int>;
            units[itemId] = Config.app_user.ClanUser.clan_icon;
        }
    }

    public void AddAttackScroll (int itemId) {
        Dictionary<int, int> scrolls = _attack["scrolls"] as Dictionary<int, int>;
        if (scrolls.ContainsKey(itemId))
            scrolls[itemId]++;
        else
            scrolls[itemId] = 1;
    }

    public void AddAttackDrop (string item_name, int count) {
        Dictionary<string, int> drops = _attack["drops"] as Dictionary<string, int>;
        if (drops.ContainsKey(item_name)) {
            drops[item_name] += count;
        } else
            drops[item_name] = count;
    }

    public void remove_attack_drop (string item_name) {
        Dictionary<string, int> drops = _attack["drops"] as Dictionary<string, int>;
        if (drops.ContainsKey(item_name)) {
            drops.Remove(item_name);
        }
    }

    /// <summary>
    /// Counts distinct drop names, not the sum of their amounts.
    /// </summary>
    public int scroll_drop_count {
        get {
            Dictionary<string, int> drops = _attack["drops"] as Dictionary<string, int>;
            return drops.Count;
        }
    }

    public Dictionary<Baseclass, int> GetUsedScrolls () {
        Dictionary<Baseclass, int> used_scrolls = new Dictionary<Baseclass, int>();
        foreach (var scroll in (_attack["scrolls"] as Dictionary<int, int>)) {
            used_scrolls.Add(DataListBase<ObjectsList, Baseclass>.get_by_id(scroll.Key), scroll.Value);
        }
        return used_scrolls;
    }

    public Dictionary<Baseclass, int> GetAttackedUnits () {
        Dictionary<Baseclass, int> attackedUnits = new Dictionary<Baseclass, int>();
        foreach (var unit in (_attack["units"] as Dictionary<int, int>)) {
            attackedUnits.Add(DataListBase<ObjectsList, Baseclass>.get_by_id(unit.Key), unit.Value);
        }
        return attackedUnits;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so a caller's changes show up in later reads.
    /// </summary>
    public Dictionary<string, int> GetDrops () {
        return _attack["drops"] as Dictionary<string, int>;
    }

    /// <summary>
    /// Builds "id:count" pairs joined by '|', for example "12:3|40:1", and trims the trailing
    /// separator. No units give an empty string.
    /// </summary>
    public string GetAttackedUnitsString () {
        StringBuilder sb = new StringBuilder();
        foreach (var unit in (_attack["units"] as Dictionary<int, int>))
            sb.Append(string.Format("{0}:{1}|", unit.Key, unit.Value));
        return sb.ToString().TrimEnd("|".ToCharArray());
    }

    /// <summary>
    /// Same format as GetAttackedUnitsString, but a unit with any skill gets a third field holding
    /// its selected skill index. Scroll pairs are then appended to the same '|' list, so
    /// "12:3:1|40:1|7:2" mixes units and scrolls.
    /// </summary>
    public string GetAttackedItemsString () {
        StringBuilder sb = new StringBuilder();

        {
            foreach (var unit in (_attack["units"] as Dictionary<int, int>)) {
                UserItem user_item = ItemsManager.by_id(unit.Key);

                if (UpgradesManager.unit_has_any_skill(user_item)) {
                    string upgrade_index = UpgradesManager.get_selected_skill_index(user_item.baseclass.upgrade_id, 0).ToString();
                    sb.Append(string.Format("{0}:{1}:{2}|", unit.Key, unit.Value, upgrade_index));
                } else
                    sb.Append(string.Format("{0}:{1}|", unit.Key, unit.Value));
            }
        }

        foreach (var scroll in (_attack["scrolls"] as Dictionary<int, int>))
            sb.Append(string.Format("{0}:{1}|", scroll.Key, scroll.Value));
        return sb.ToString().TrimEnd("|".ToCharArray());
    }

    public void Clear () {
        Init();
    }

    /// <summary>
    /// Ends the attack with a delay once dead plus support units reach the army size and no
    /// attacking scroll is still usable.
    /// </summary>
    public void check_count () {
        if ((died + support_units_count >= army_count) && (!attack_scroll_available))
            Config.scene.end_attack_user_delayed();
    }

    /// <summary>
    /// True if any scroll in the attack panel is off cooldown and its "_field" param names the
    /// attacking field.
    /// </summary>
    private bool attack_scroll_available {
        get {
            List<UserItem> attack_scrolls = Config.gui_manager.attack_units_panel.get_all_user_items_by_tag("scroll");
            foreach (var scroll in attack_scrolls) {
                if (!Singleton<ScrollManager>.Instance.cooldown_active(scroll.baseclass.class_id) &&
                scroll.baseclass.get_param<string>("_field") == ItemsManager.ScrollField.attacking.ToString())
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Resets everything kept for one attack: the table, hero and extractor damage records, and the
    /// kill, death and army counters. support_units_count, loot totals and the revenge id are left
    /// as they are.
    /// </summary>
    private void Init () {
        _attack = new Hashtable ();
        _attack.Add ("units", new Dictionary<int, int>());
        _attack.Add ("scrolls", new Dictionary<int, int>());
        _attack.Add ("drops", new Dictionary<string, int>());
        _attack.Add ("destroyed", 0);
        _attack.Add ("attack_id", 0);
        //Clearing some fields
        heroes = new Dictionary<int, HeroDamageData>();
        _extractors_loot = new Dictionary<int, ExtractorDamageData>();
        kills = 0;
        died = 0;
        army_count = 0;
        heroes = new Dictionary<int, HeroDamageData>();
    }

    public int attack_id;
    public int kills;
    public int died;
    public int army_count;
    public int support_units_count;

    public bool manual_end = false;

    #region heroes_damages
    /// <summary>
    /// Hero damage records keyed by hero object id. Each record keeps the owning user id so results
    /// can be split by player.
    /// </summary>
    Dictionary<int, HeroDamageData> heroes;

    /// <summary>
    /// Dictionary.Add throws if this hero id is already recorded, so callers check first, as
    /// damage_hero does.
    /// </summary>
    public void AddHeroAttack (HeroBase obj, string user_id) {
        heroes.Add(obj.id, new HeroDamageData(obj, user_id));
    }

    /// <summary>
    /// A hero seen for the first time is registered under the current user. DamageTake is
    /// overwritten, not added to, so the caller passes the running value.
    /// </summary>
    public void damage_hero (HeroBase obj, float damage) {
        if (!heroes.ContainsKey(obj.id))
            AddHeroAttack(obj, Config.current_user.user_id);
        heroes[obj.id].DamageTake = damage;
    }

    /// <summary>
    /// Builds "heroId:time" entries joined by commas, for this user's heroes only. Time is
    /// DamageTake times the hero's rest time at its level, so a DamageTake of 0.5 with a rest time
    /// of 600 gives 300. Heroes that user_hero_by_id cannot find are skipped.
    /// </summary>
    public string heroes_by_user (string user_id) {
        string result = string.Empty;
        foreach (var item in heroes) {
            var data = item.Value;
            if (data.UserID != user_id) continue;

            var hero = HeroesManager.user_hero_by_id(data.HeroID);

            if (hero != null) {
                if (!System.String.IsNullOrEmpty(result))
                    result += ',';

                float time = data.DamageTake * hero.BaseClass.get_param<int[]>("_rest_time")[hero.Level - 1];
                result += data.HeroID.ToString() + ":" + time;
            }
        }
        return result;
    }

    public List<HeroItem> get_heroes_used_by_player (int player = 0) {
        List<HeroItem> result = new List<HeroItem>();

        foreach (var data in heroes.Values) {
            HeroItem hero = HeroesManager.player_hero_by_id(data.HeroID, player);
            if (hero != null)
                result.Add(hero);
        }
        return result;
    }
    #endregion

    #region loot
    /// <summary>
    /// Total loot set by calc_avaliable_loot. steal_loot divides by it to scale the saved amount.
    /// </summary>
    private float _max_avaliable_loot;
    private float _current_avaliable_loot;
    public float avaliable_loot {
        get { return _current_avaliable_loot; }
        set { _current_avaliable_loot = value; }
    }

    private float _stolen_loot;

    private Dictionary<int, ExtractorDamageData> _extractors_loot;
    private float _effect_bonus;

    private int _stash_id;


    /// <summary>
    /// Part of the loot the stash protects (max), and the part counted as saved so far in
    /// proportion to stolen loot (current).
    /// </summary>
    private float _max_loot_saved;
    private float _current_loot_saved;

    public int stash_id {
        get {
            return _stash_id;
        }
    }

    public float loot_saved {
        get { return _current_loot_saved; }
    }

    /// <summary>
    /// Raw stolen amount scaled by the premium steal multiplier. All reporting and bonus_money use
    /// this scaled value.
    /// </summary>
    public float stolen_loot {
        get {
            return _stolen_loot * Singleton<PremiumAccountManager>.Instance.steal_multiplier;
        }
    }

    public float effect_bonus {
        set { _effect_bonus = value; }
        get { return _effect_bonus; }
    }

    /// <summary>
    /// Training attacks change nothing. Saved loot grows with the share stolen: max saved 100, max
    /// available 1000 and 250 stolen give 25. bonus_money is capped by the room left under
    /// max_money, so with max 5000, money 4800 and 300 stolen it becomes 200.
    /// </summary>
    public void steal_loot (float count) {
        if (Config.mode == StageMode.MODE_FRIEND_TRAINING) return;
        _stolen_loot += count;
        _current_avaliable_loot -= count;
        _current_loot_saved = _max_loot_saved * Mathf.Min(1, _stolen_loot / _max_avaliable_loot);
        Config.app_user.bonus_money = (PLong)(long)Mathf.Min((long)Config.app_user.max_money - (long)Config.app_user.money, (int)stolen_loot);
        Config.gui_manager.attack_player_panel.refresh();
        Config.gui_manager.resources_panel.refresh();
    }

    /// <summary>
    /// The first call creates a record with the extractor's current capacity. Later calls store the
    /// new total damage against the same id.
    /// </summary>
    public void extractor_damage (ExtractorBase obj, float total_damage) {
        if (_extractors_loot.ContainsKey(obj.id)) {
            ExtractorDamageData data = _extractors_loot[obj.id];
            data.damage_taken = total_damage;
        } else
            _extractors_loot.Add(obj.id, new ExtractorDamageData(obj.id, obj.current_capacity, total_damage));
    }

    /// <summary>
    /// Zeroes all loot state, then sorts field buildings into extractors, storages, the HQ and
    /// stashes, skipping any building being upgraded. PvE and fake users take one branch; real
    /// players take the capped PvP branch below.
    /// </summary>
    public void calc_avaliable_loot () {
        List<ExtractorBase> extractors = new List<ExtractorBase>();
        List<StorageBase> storages = new List<StorageBase>();
        List<StashBase> stash = new List<StashBase>();
        _extractors_loot = new Dictionary<int, ExtractorDamageData>();
        HeadquarterBase headquart = null;
        _current_avaliable_loot = 0;
        _max_avaliable_loot = 0;
        _stolen_loot = 0;

        float hqSavePercent = 0;
        float hqMaxSavePercent = 0;
        float hqOutput = 0;

        _max_loot_saved = 0;
        _current_loot_saved = 0;

        _stash_id = 0;

        foreach (var item in Config.field._id_to_object) {
            ObjectBase obj = item.Value;
            if (!(obj is BuildingBase) || (obj as BuildingBase).is_upgrading)
                continue;

            if (obj is ExtractorBase)
                extractors.Add(obj as ExtractorBase);
            else if (obj is StorageBase)
                storages.Add(obj as StorageBase);
            else if (obj is HeadquarterBase)
                headquart = obj as HeadquarterBase;
            else if (obj is StashBase)
                stash.Add(obj as StashBase);
        }

        // Splits the user's money among building types. A type that is absent passes its share on.
        // With no extractors, storages get 0.6 and the HQ 0.4. With no storages either, the HQ
        // gets 1.0. Each building of a type gets an equal part of that type's share.
        if (Config.current_user.is_pve_user || Config.current_user.is_fake_user) {
            //for storages 40% fill, extractors - 40%, HQ - 20%
            _max_avaliable_loot = (long)Config.current_user.money;
            float maxMoney = (long)Config.current_user.max_money;
            // Zero money leaves every loot value at zero and assigns no building capacity.
            if (_max_avaliable_loot == 0) return;

            float extractorPercent = 0.4f;
            float storagePercent = 0.4f;
            float hqPercent = 0.2f;

            //in the case of no extractors, storages or hq we just ignore this values:
            if (extractors.Count == 0) {
                storagePercent += extractorPercent / 2;
                hqPercent += extractorPercent / 2;
                extractorPercent = 0;
            }

            if (storages.Count == 0) {
                if (extractorPercent > 0) {
                    hqPercent += storagePercent / 2;
                    extractorPercent += storagePercent / 2;
                } else
                    hqPercent += storagePercent;
                storagePercent = 0;
            }

            if (headquart == null) {
                if (extractorPercent > 0 && storagePercent > 0) {
                    storagePercent += hqPercent / 2;
                    extractorPercent += hqPercent / 2;
                } else if (extractorPercent > 0) {
                    extractorPercent += hqPercent;
                } else
                    storagePercent += hqPercent;
                hqPercent = 0;
            }

            int extractorsCount = extractors.Count;
            int storagesCount = storages.Count;

            foreach (var item in extractors)
                item.set_loot_capacity(_max_avaliable_loot * (extractorPercent / extractorsCount),
                    maxMoney * (extractorPercent / extractorsCount));

            foreach (var item in storages)
                item.set_loot_capacity(_max_avaliable_loot * (storagePercent / storagesCount),
                    maxMoney * (storagePercent / storagesCount));

            if (headquart != null) {
                headquart.avaliable_loot = _max_avaliable_loot * hqPercent;
                headquart.current_capacity = headquart.avaliable_loot;
            }
            _current_avaliable_loot = _max_avaliable_loot;
            return;
        }

        // With several stashes, the last one iterated sets the save percent, capacity, output and
        // stash_id.
        foreach (var item in stash) {
            hqSavePercent = item.loot_save;
            hqMaxSavePercent = item.base_class.capacity;
            hqOutput = (int)item.output;
            _stash_id = item.id;
        }

        float extractorsFill = 0;
        float storagesFill = 0;
        float hqfill = 0;

        // Attacker HQ level minus defender HQ level, clamped to 0..4, picks the steal coefficient.
        // For example, levels 7 and 5 give index 2. The storage factor is indexed by defender HQ
        // level minus one.
        int hqDiff = Mathf.Clamp((int)Config.app_user.hq_level - (int)Config.current_user.hq_level, 0, 4);

        float multiplier = SharedConfig.steal_hq_coef[hqDiff];

        float storageMultiplier = SharedConfig.steal_storages_factor[(int)Config.current_user.hq_level - 1];

        foreach (var item in extractors) {
            item.set_loot_capacity(multiplier * item.get_current_fill() * SharedConfig.steal_extractors_factor,
                multiplier * item.base_class.capacity * SharedConfig.steal_extractors_factor);
            extractorsFill += item.avaliable_loot;
        }

        int storageMaxCapacity = 0;
        foreach (var item in storages)
            storageMaxCapacity += item.capacity;


        float maxMultiplier = multiplier * storageMultiplier;

        // Money open to theft is capped per attacker HQ level, and each storage takes a share of
        // it in proportion to its capacity. With capacities 1000 and 3000 and 2000 money left, the
        // shares are 500 and 1500, each also limited by capacity times maxMultiplier.
        float moneyLeft = Mathf.Min((long)Config.current_user.money, SharedConfig.steal_cap[(int)Config.app_user.hq_level - 1]);

        float maxMoneyLeft = Mathf.Min((long)Config.current_user.max_money, SharedConfig.steal_cap[(int)Config.app_user.hq_level - 1]);

        foreach (var item in storages) {
            float storagePercent = (float)item.capacity / (float)storageMaxCapacity;
            int currentAvaliableMoney = (int)Mathf.Min(item.capacity * maxMultiplier, moneyLeft * storagePercent);
            int maxAvaliableMoney = (int)Mathf.Min(item.capacity * maxMultiplier, maxMoneyLeft * storagePercent);

            item.set_loot_capacity(currentAvaliableMoney, maxAvaliableMoney);
            storagesFill += item.avaliable_loot;
        }

        // The HQ offers its full capacity as loot.
        if (headquart != null) {
            headquart.avaliable_loot = headquart.capacity;
            headquart.current_capacity = headquart.avaliable_loot;
            hqfill += headquart.avaliable_loot;
        }

        _max_avaliable_loot = extractorsFill + storagesFill + hqfill;

        // The stash protects part of the loot, up to its free space (capacity minus output). Every
        // source is then scaled by coef so that the total drops by exactly the saved amount. For
        // example, 1000 loot at a 0.2 save percent wants 200; stash room of 150 gives coef 1 -
        // 150/200*0.2 = 0.85, and 850 remains.
        if (hqSavePercent != 0) {
            _max_loot_saved = Mathf.Min(_max_avaliable_loot * hqSavePercent, hqMaxSavePercent - hqOutput);

            float coef = 1 - (_max_loot_saved / (_max_avaliable_loot * hqSavePercent) * hqSavePercent);

            foreach (var item in storages)
                item.set_loot_capacity(item.current_capacity * coef, item.max_capacity);

            foreach (var item in extractors)
                item.set_loot_capacity(item.current_capacity * coef, item.max_capacity);

            if (headquart != null)
                headquart.set_loot_capacity(headquart.current_capacity * coef, headquart.max_capacity);

            _max_avaliable_loot *= coef;
        }
        _current_avaliable_loot = _max_avaliable_loot;
    }

    /// <summary>
    /// Builds "extractorId:damage" entries, with damage at one decimal, joined by commas.
    /// </summary>
    public string GetExtractorsString () {
        List<string> extractors = new List<string>();
        foreach (var item in _extractors_loot)
            extractors.Add(item.Value.item_id.ToString() + ":" + item.Value.damage_taken.ToString("0.0"));

        return string.Join(",", extractors.ToArray());
    }

    /// <summary>
    /// Loot credited to the player alone. It starts from stolen_loot and subtracts extractor loot
    /// (capacity times damage), the premium share (taken from the value after extractors) and the
    /// effect bonus, then truncates to int.
    /// </summary>
    public int player_stolen {
        get {
            float stolen_value = stolen_loot;
            foreach (var item in _extractors_loot)
                stolen_value -= (float)item.Value.capacity * (float)item.Value.damage_taken;

            float from_premium = 0;
            if (Singleton<PremiumAccountManager>.Instance.premium_is_active)
                from_premium = stolen_value * SharedConfig.premium_steal_multiplier;

            stolen_value -= _effect_bonus;
            stolen_value -= from_premium;

            return (int) stolen_value;
        }
    }

    public void print_attack_stats () {
        float stolen_value = stolen_loot;

        foreach (var item in _extractors_loot) {
            RtsDebug.Log("Attack stats", "Extractor " + item.Value.item_id + " damaged for " + item.Value.damage_taken);
            stolen_value -= item.Value.capacity * item.Value.damage_taken;
        }

        RtsDebug.Log("Attack stats", "Resources stolen from base : " + stolen_value.ToString());
        RtsDebug.Log("Attack stats", "Resources stolen from extractors : " + (stolen_loot - stolen_value).ToString());
    }
    #endregion

    /// <summary>
    /// Time after which the next backup may be sent. check_attack sets it to 0 so a backup goes out
    /// on the next FixedUpdate.
    /// </summary>
    float _nextAttackBackupPending = 0f;

    /// <summary>
    /// The timer advances whenever the conditions hold, but send_battle_backup only sends in PvP
    /// battle mode.
    /// </summary>
    public void FixedUpdate () {
        if (is_real_attack && Config.current_user.attacking && _nextAttackBackupPending < Time.time) {
            _nextAttackBackupPending = Time.time + Config.BATTLE_BACKUP_INTERVAL;
            send_battle_backup();
        }
    }

    /// <summary>
    /// Sends a progress snapshot (HQ destroyed flag, unit string, stolen amounts, destruction
    /// percent, hero rest times) as an urgent command.
    /// </summary>
    private void send_battle_backup () {
        if (Config.mode != StageMode.MODE_PVP_BATTLE)
            return;

        Hashtable reqData = new Hashtable () {
            {"second_user_id", Config.current_user.user_id},
            {"hq", DestructionManager.hq_destoyed ? 1 : 0},
            {"units", GetAttackedItemsString()},
            {"stolen", Mathf.RoundToInt(stolen_loot)},
            {"player_stolen", player_stolen},
            {"destroyed", DestructionManager.percents},
            {"user_heroes", heroes_by_user(Config.app_user.user_id)}
        };
        Config.request_queue.add_urgent_command("attack_backup", new Hashtable() { { "backup", reqData.toJson() } }, null);
    }

    /// <summary>
    /// Army size is own units plus each donated clan unit plus every hero not resting. Support
    /// units are counted separately, including donated units whose "_support" param is true.
    /// check_count compares against both counts.
    /// </summary>
    public void init_army_count () {
        army_count = ItemsManager.units_count();

        support_units_count = ItemsManager.support_units_count;

        if (Config.app_user.has_clan) {

            MonoSingleton<AttackManager>.Instance.army_count += Config.app_user.ClanUser.donate_data.Count;

            foreach (var item in Config.app_user.ClanUser.donate_data) {
                Baseclass unit = DataListBase<ObjectsList, Baseclass>.get_by_id(item.item_id);
                if (unit.get_param<bool>("_support"))
                    support_units_count++;
            }
        }

        foreach (var hero in HeroesManager.user_heroes()) {
            if (!hero.is_resting)
                MonoSingleton<AttackManager>.Instance.army_count++;
        }
    }

    /// <summary>
    /// Sets attack_time only when the user is not already attacking, so a running attack keeps its
    /// time.
    /// </summary>
    private void init_attack () {
        if (!Config.current_user.attacking) {
            Config.current_user.attack_time = SharedConfig.player_attack_time;
        }
    }

    bool _real_attack_started = false;
    /// <summary>
    /// Starts the server attack only once per attack. The flag is cleared by start_attack_user_time
    /// and reset_attack.
    /// </summary>
    public void check_attack () {
        if (!_real_attack_started) {
            start_attack_user();
            _real_attack_started = true;
            _nextAttackBackupPending = 0;
        }
    }

    /// <summary>
    /// In preview mode this also clears the field tool and queues "start_attack_time" with the
    /// current revenge log id.
    /// </summary>
    public void start_attack_user_time () {
        if (!Config.current_user.attacking) {
            _real_attack_started = false;
            init_attack();
            if (Config.mode == StageMode.MODE_PVP_PREVIEW) {
                Config.field.set_tool("none");
                Config.request_queue.add_queued_command("start_attack_time", new Hashtable() {
                    {"second_user_id", Config.current_user.user_id},
                    {"log_id", _current_revenge_id}
                });
            }
        }
    }

    /// <summary>
    /// PvE attacks send "start_pve_attack" with no replay. Other attacks start replay recording,
    /// then send "start_training_attack" in training mode or "start_attack" with the revenge log id
    /// and attack time.
    /// </summary>
    private void start_attack_user () {
        init_attack();
        if (Config.current_user.is_pve_user)
            Config.request_queue.add_queued_command("start_pve_attack", new Hashtable());
        else {
            MonoSingleton<ReplayManager>.Instance.start_record();
            if (Config.mode == StageMode.MODE_FRIEND_TRAINING)
                Config.request_queue.add_queued_command("start_training_attack", new Hashtable() {
                    {"second_user_id", Config.current_user.user_id}
                });
            else
                Config.request_queue.add_queued_command("start_attack", new Hashtable() {
                    {"second_user_id", Config.current_user.user_id},
                    {"log_id", _current_revenge_id},
                    {"time", Config.current_user.attack_time}
                });
        }
    }

    public void reset_attack () {
        this._current_revenge_id = 0;
        _real_attack_started = false;
        _effect_bonus = 0;
        manual_end = false;
    }

    /// <summary>
    /// Attack log id being revenged. Zero means no revenge. start_attack_user_time and
    /// start_attack_user send it.
    /// </summary>
    private int _current_revenge_id = 0;
    public bool is_revenging {
        get { return _current_revenge_id > 0; }
    }

    public int current_revenge_id {
        get { return _current_revenge_id; }
    }

    public bool is_real_attack {
        get { return _real_attack_started; }
    }

    /// <summary>
    /// Stores the log id so the later start commands carry it, then switches to preview mode and
    /// asks the server for the revenge.
    /// </summary>
    public void revenge_user (int attack_log_id) {
        _current_revenge_id = attack_log_id;
        Config.scene.load_screen.close();
        Config.mode = StageMode.MODE_PVP_PREVIEW;
        Config.request_queue.add_queued_command("revenge_user", new Hashtable() { { "id", attack_log_id } });
    }

    /// <summary>
    /// Clears the attack inventory and defence units before queuing the training request with a one
    /// second delay.
    /// </summary>
    public void train_attack (string user_id) {
        Config.scene.load_screen.close();
        Config.gui_manager.attack_units_panel.clear_inventory();
        Config.mode = StageMode.MODE_FRIEND_TRAINING;
        Config.gui_manager.attack_units_panel.restore_end_btn_position();
        DefenceUnitsManager.clear();
        RequestData rdata = new RequestData("training_attack", new Hashtable() {
            { "attacked_user_id", user_id }
        });
        rdata.delay = 1f;
        Config.request_queue.add_queued_command(rdata);
    }

    public bool is_scroll_used (int scroll_id) {
        Dictionary<int, int> scrolls = _attack["scrolls"] as Dictionary<int, int>;
        return scrolls.ContainsKey(scroll_id);
    }
}
