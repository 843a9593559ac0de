/// <summary>
/// Each value is the exact command name sent to the game server, so the string, not the constant
/// name, is the protocol. Changing a value breaks the matching server handler, while renaming a
/// constant only affects client code. Several constants differ in spelling from their values, for
/// example SAVE_DEFENSE sends "save_defence". Keep the value as it stands. Because these are const,
/// callers in other assemblies copy the value at compile time and must be rebuilt if it changes.
/// </summary>
public class Commands {
	// Авторизация
	public const string LOGIN = "login";

	/// <summary>
	/// Has no comment of its own; it sits between login and the inbox request.
	/// </summary>
	public const string RETURN_HOME = "return_home";

	// Почтовый ящик
	public const string LOAD_INBOX = "load_inbox";
	
	// Обновить состояние игрока
	public const string UPDATE_ITEMS = "update_items";
	
	// Разметка завершения обучения
	public const string TUTORIAL_COMPLETE = "tutorial_complite";
	
	// Получить данные для ПВЕ на сервер
	public const string GET_PVE_USER = "get_pve_user";
	
	// Загрузка экрана пве
	public const string LOAD_PVE = "load_pve";

	// При входе в чужое гнездо или деревню
	public const string VIEW_USER = "view_user";

	// Запрос на старт атаки, стоимость/проверка атаки 
	public const string START_ATTACK_TIME = "start_attack_time";
	
	// Начало атаки
	public const string START_ATTACK = "start_attack";
	
	// Конец атаки PVE
	public const string END_ATTACK_PVE = "end_attack_pve";
	
	// Конец атаки
	public const string END_ATTACK = "end_attack";
	
	// Использование предмета
	public const string USE_ITEM = "use_item";
	// Использование предмета на обьекте
	public const string USE_ITEM_ON_OBJECT = "use_item_on_object";

	// Создание объекта в поле также на сервере
	public const string CREATE = "create";
	// Создание пропа
	public const string CREATE_PROP = "create_prop";
	// Создание и изменение елочки
	public const string CREATE_NY_SPURCE = "create_ny_spruce";

	// Прокачка ресурса
	public const string TRY_UPGRADE = "try_upgrade";
	
	// Движение объектов
	public const string MOVE = "move";

	// Процесс возврата ресурсов или они должны автоматом прыгать в сундук
	public const string PICK = "pick";

	// Процесс завершения буста
	public const string BOOST = "boost";

	// Старт производства
	public const string START_PRODUCE = "start_produce";

	// Конец
	public const string FINISH_PRODUCE = "finish_produce";

	// Отмена
	public const string CANCEL_PRODUCE = "cancel_produce";
	
	// Отмена 
	public const string CANCEL_CONSTRUCTION = "cancel_construction";
	
	// Апгрейд
	public const string UPGRADE = "upgrade";

	// Конец апгрейда
	public const string FINISH_BUILD = "finish_build";
	
	// Ускорение
	public const string SPEEDUP = "speedup";
	
	// Удаление
	public const string REMOVE = "remove";
	
	// Таймер дня
	public const string TICK = "tick";

	// Забрать препятствие или сундуки
	public const string TRY_DROP = "try_drop";
	// Выбить награду за Daily Bonus
	public const string PICK_DAILY_BONUS = "pick_daily_bonus";

	// Купить щит
	public const string BUY_SHIELD = "buy_shield";
	
	// Купить дополнительную емкость для складов
	public const string BUY_INVENTORY_SLOTS = "buy_inventory_slots";

	// Смыть ллишние предметы при переполнении емкости
	public const string REMOVE_EXTRA_ITEMS = "remove_extra_items";

	// Купить ресурсы
	public const string BUY_MONEY = "buy_money";

	// Отправляется раз, при первом входе в игру, осуществляет уникализацию имени
	public const string SET_NAME = "set_name";

	// Смена цвета/превращение в зомби
	public const string SET_COLOR = "set_color";

	// Команда на получения рандомного игрока
	public const string GET_RANDOM_USER = "get_random_user";
	
	/// <summary>
	/// Placed next to GET_RANDOM_USER; only the command name is defined here.
	/// </summary>
	public const string GET_FAKE_PVP_USER = "get_fake_pvp_user";
	
	// Смена состояния здания
	public const string SAVE_DEFENSE = "save_defence";

	// Квесты
	public const string QUEST_ACCEPT = "quest_accept";
	/// <summary>
	/// Quest commands share the "Квесты" heading above; each value is a separate server command.
	/// </summary>
	public const string QUEST_SKIP = "quest_skip";
	/// <summary>
	/// Uses the "inc_" prefix rather than the "quest_" prefix of its neighbours, so a search for
	/// "quest_" misses it.
	/// </summary>
	public const string INC_QUEST = "inc_quest";
	public const string QUEST_COMPLETE = "quest_complete";
	public const string QUEST_REWARD = "quest_reward";

	// Загрузка списка атак вражеской деревни и Загрузка списка возможных реваншей
	public const string ATTACK_LIST = "attack_list";

	// Чит
	public const string ADD_GOLD = "add_gold";
	/// <summary>
	/// Belongs to the "Чит" group that starts with ADD_GOLD.
	/// </summary>
	public const string ADD_WORKERS = "add_workers";

	// Клан
	public const string CREATE_CLAN			= "create_clan";
	/// <summary>
	/// Clan commands continue the "Клан" heading; the aligned spacing does not affect the values.
	/// </summary>
	public const string JOIN_CLAN			= "join_clan";
	public const string CLAN_LIST			= "clan_list";
	public const string GET_CLAN_INFO 		= "get_clan_info";
	public const string LEAVE_CLAN			= "leave_clan";
	public const string SET_OFFICER			= "set_officer";
	public const string RESET_OFFICER		= "reset_officer";
	public const string SET_CLAN_LEADER		= "set_clan_leader";
	public const string UPDATE_CLAN_INFO	= "update_clan_info";
	/// <summary>
	/// The inbox accept/reject commands are listed in the clan group, next to INVITE_TO_CLAN.
	/// </summary>
	public const string ACCEPT_INBOX		= "accept_inbox";
	public const string REJECT_INBOX		= "reject_inbox";
	public const string INVITE_TO_CLAN	= "invite_to_clan";
	public const string CLAN_DISSOLUTION = "clan_dissolution";
	/// <summary>
	/// The map commands are also listed under the clan heading.
	/// </summary>
	public const string ASK_OPEN_MAP = "ask_open_map";
	public const string BUY_MAP_BOT = "buy_map_bot";

	// tops
	public const string GET_TOPS_DATA		= "get_tops_data";
	
	// tourney
	public const string GET_TOURNAMNET = "get_tournament";
	
	// Донорство войниками
	public const string DONATE_UNIT = "donate_unit";
	// Применить клановую способность
	public const string USE_CLAN_ATTACK = "use_clan_attack";

	// Получить список запущенных кулдаунов на предметах
	public const string GET_ITEMS_COOLDOWN = "get_items_cooldown";
	// Запрос на атаку пользователя
	public const string ATTACK_USER = "attack_user";
	// Запрос на реванш со стороны игрока
	public const string REVANGE_USER = "revenge_user";
	// Отправка лога ошибки на сервер
	public const string LOG_CLIENT_ERROR = "log_client_error";

	// Загрузка списка готовых к сбору врагов в друзьях
	public const string FRIEND_PICK = "friend_pick";

	// Атака игрока из списка обучения
	public const string TRAINING_ATTACK = "training_attack";
	// Запрос на начало атаки игрока из списка обучения
	public const string START_TRAINING_ATTACK = "start_training_attack";
	// Запрос на окончание атаки игрока из списка обучения
	public const string END_TRAINING_ATTACK = "end_training_attack";
	// Проставление флага обучения при боевке с тренером
	public const string TRAINING_ATTACK_TUTORIAL_FLAG = "training_attack_tutorial_flag";

	// Чит, только для дебага
	public const string CHEAT_ACTION = "cheat_action";
	
	/// <summary>
	/// Follows the debug cheat command; only the name is defined here.
	/// </summary>
	public const string SET_DISABLE_SHIELD = "set_disable_shield";

	// Забанить в чате
	public const string CHAT_BAN = "chat_ban";
	// Начилить деньги за чат
	public const string CHAT_CLAIM = "chat_claim";

	// Список участников турнира клана
	public const string GET_CLAN_TOURNAMENT = "get_clan_tournament";
	
	// Фикс для заспавнившихся херней типа пропов на поле
	public const string FIX_FIELD_OBJECTS = "fix_field_objects"; 
	
	// Фикс для игроков, у которых может быть не корректная ёмкость ресурсов,
	// которые появились из-за бага с new_capacity.
	public const string FIX_CAPACITY = "fix_capacity";
	
	// Покупка свитка телепорта
	public const string BUY_SCROLL = "buy_scroll";
	
	// Сброс кулдауна (ожидания) свитка телепорта
	public const string REMOVE_SCROLL_COLLDOWN = "remove_scroll_cooldown";
	
	// Открывает бустер
	public const string OPEN_BOOSTER = "open_booster";
	
	// Выбросить вещь
	public const string REMOVE_ITEM = "remove_item";
	
	// Создание
	public const string CREATE_HERO = "create_hero";
	// Вылечить
	public const string HEAL_HERO = "heal_hero";
	// Улучшение
	public const string UPGRADE_HERO = "upgrade_hero";
	// Усилить
	public const string POWERUP_HERO = "powerup_hero";
	// Повысить уровень
	public const string LEVELUP_HERO = "lvlup_hero";

	// Начислить заряды здоровья
	public const string CHARGE = "charge";

	// Атака на исторический бекап
	public const string ATTACK_BACKUP = "attack_backup";
	
	/// <summary>
	/// The constant name has "SESSON" but the value has "session"; keep the value as written.
	/// </summary>
	public const string TRACK_SESSON_EVENT = "track_session_event";
	/// <summary>
	/// Separate from TRAINING_ATTACK_TUTORIAL_FLAG and TUTORIAL_COMPLETE; each has its own value.
	/// </summary>
	public const string UPDATE_TUTORIAL_FLAG = "update_tutorial_flag";
	
	/// <summary>
	/// Has no group heading of its own.
	/// </summary>
	public const string MAKE_GIFT = "make_gift";
	
	// Try to integrate social id with user account
	public const string TRY_INTEGRATE = "try_integrate";
	// Push integration confirmed event
	public const string CONFIRM_INTEGRATE = "confirm_integrate";
	
	// Обновление выбранных скиллов
	public const string UPDATE_SELECTED_SKILLS = "update_selected_skills";

	// Передача данных клиента для Mobileapptracker
	public const string USER_MOB_TOKEN = "user_mob_token";

	// Отправляются покупки на верификацию из IAB для андроида
	public const string GOOGLE_IAB_PURCHASES = "google_iab_purchases";
	// Запрашивает из сервера payload для верификации покупок
	public const string REQUEST_GOOGLE_IAB_PAYLOAD = "request_google_iab_payload";
	/// <summary>
	/// Sits after the Google IAB pair but is a separate command.
	/// </summary>
	public const string RESET_MSG_COUNT = "reset_msg_count";
	public const string REWARD_ST_NIKOLAY_ACTION = "reward_st_nikolay_action";
	
	/// <summary>
	/// Transaction lifecycle commands; each value is a separate server command.
	/// </summary>
	public const string FAIL_TRANSACTION = "fail_transaction";
	public const string CREATE_TRANSACTION = "create_transaction";
	public const string UPDATE_TRANSACTION = "update_transaction";
	
	// Обновление времени наработки пирамиды сокровищ
	public const string UPDATE_TREASURE_PRYMAID_ACTIVE_TIME = "update_treasure_pyramid_active_time";

	// Действия для мониторинга магазина
	public const string START_SHOP_MONITOR_ACTION = "start_shop_monitor_action";
	/// <summary>
	/// Pairs with START_SHOP_MONITOR_ACTION; both share the monitoring heading above.
	/// </summary>
	public const string STOP_SHOP_MONITOR_ACTION = "stop_shop_monitor_action";

	/// <summary>
	/// Start/stop pair, like the shop monitor pair.
	/// </summary>
	public const string START_HOT_DISCOUNTS_ACTION = "start_hot_discounts_action";
	public const string STOP_HOT_DISCOUNTS_ACTION = "stop_hot_discounts_action";

	/// <summary>
	/// Buying the premium account and the premium account action are separate commands.
	/// </summary>
	public const string BUY_PREMIUM_ACCOUNT = "buy_premium_account";
	public const string PREMIUM_ACCOUNT_ACTION = "premium_account_action";
	
	/// <summary>
	/// Has no group heading of its own.
	/// </summary>
	public const string REQUEST_BUG_REPORT = "request_bug_report";
	public const string VIDEO_AD_REWARD = "video_ad_reward";
	
	// Активация кода
	public const string USE_RESTORE_KEY = "use_restore_key";

	// Разместить удаленного юнита
	public const string DEPLOY_UNIT = "deploy_unit";
	
	// Откатить защитку
	public const string REVERT_DEFENCE = "revert_defence";
	
	/// <summary>
	/// The quest chain and quest replacement commands are defined here, apart from the quest group
	/// above.
	/// </summary>
	public const string CLAIM_QUEST_CHAIN_REWARD = "claim_quest_chain_reward";
	public const string REPLACE_QUEST = "replace_quest";
}
