/*
 * Connects the game to the AGS player and achievements clients behind the IMobileApi interface.
 * init registers service-ready handlers and starts the client. connect either requests the local
 * player and the achievement list right away when already signed in, or shows a sign-in screen and
 * waits for the sign-in state change. The player response sets _cur_player, which alone decides
 * account and isConnected, and the achievement response fills a local cache that
 * add_achievement_progress uses to avoid resending unlocks. reset clears that cache and detaches
 * the pending handlers.
 */
using System.Collections;
using System.Collections.Generic;

namespace socialapi
{
    public class MobileAmazonGCAPI : IMobileApi
    {
        /// <summary>
        /// Filled by the achievements response; stays null until then or after reset, and
        /// add_achievement_progress does nothing while it is null.
        /// </summary>
        private List<AGSAchievement> finished_achievments;
        /// <summary>
        /// Post-incremented on each request, so successive requests get ids 0, 1, 2 and so on.
        /// </summary>
        private int _requestID = 0;

        private bool _usesLeaderboards = true;
        private bool _usesAchievements = true;
        private bool _usesWhispersync = true;

        /// <summary>
        /// Set only by a successful player response; account and isConnected are derived from it.
        /// </summary>
        private AGSPlayer _cur_player;

        public MobileAmazonGCAPI() { }

        public override void init()
        {
            MonoSingleton<AmazonGCFakeManager>.Instance.init();
            RtsDebug.Log("AGC", "Init service", null);

            // Removing before adding keeps repeated init calls from registering each handler
            // twice; removing an absent handler does nothing.
            AGSClient.ServiceReadyEvent -= serviceReadyHandler;
            AGSClient.ServiceNotReadyEvent -= serviceNotReadyHandler;
            AGSClient.ServiceReadyEvent += serviceReadyHandler;
            AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;

            AGSClient.Init(_usesLeaderboards, _usesAchievements, _usesWhispersync);
        }

        void serviceNotReadyHandler(string error)
        {
            RtsDebug.Log("AGC", "Service is not ready: " + error, null);
        }

        void serviceReadyHandler()
        {
            RtsDebug.Log("AGC", "Service is ready", null);
        }

        /// <summary>
        /// Same requests as connect's signed-in branch, but without the connected check or service
        /// mode, and it also refreshes the GUI.
        /// </summary>
        public override void connect_after_load()
        {
            if (AGSPlayerClient.IsSignedIn())
            {
                AGSPlayerClient.RequestLocalPlayerCompleted += OnRequestPlayerCompleted;
                AGSPlayerClient.RequestLocalPlayer(_requestID++);

                AGSAchievementsClient.RequestAchievementsCompleted += OnRequestAchievementsCompleted;
                AGSAchievementsClient.RequestAchievements(_requestID++);
            }

            Config.gui_manager.refresh_gui();
        }

        public override void connect()
        {
            if (isConnected()) return;
            Config.scene.service_mode(true);
            RtsDebug.Log("AGC", "Connect", null);

            if (AGSPlayerClient.IsSignedIn())
            {
                AGSPlayerClient.RequestLocalPlayerCompleted += OnRequestPlayerCompleted;
                AGSPlayerClient.RequestLocalPlayer(_requestID++);

                AGSAchievementsClient.RequestAchievementsCompleted += OnRequestAchievementsCompleted;
                AGSAchievementsClient.RequestAchievements(_requestID++);
            }
            else
            {
                // Both sign-in handlers are removed together in OnSignedInStateChanged, and
                // OnSinginClosed removes its own.
                AGSPlayerClient.OnSignedInStateChangedEvent += OnSignedInStateChanged;
                AGSPlayerClient.OnSinginClosedEvent += OnSinginClosed;
                MonoSingleton<AmazonGCFakeManager>.Instance.ShowSingIn();
            }
        }

        void OnSinginClosed()
        {
            AGSPlayerClient.OnSinginClosedEvent -= OnSinginClosed;
            RtsDebug.Log("AGC", "OnSinginClosed", null);
            MonoSingleton<CoroutineManager>.Instance.StartCoroutine(process_sign_close());
        }

        IEnumerator process_sign_close()
        {
            yield return 2f;
            Config.scene.service_mode(false);
            Config.gui_manager.toggle_loading(false);
        }

        void OnRequestAchievementsCompleted(AGSRequestAchievementsResponse response)
        {
            AGSAchievementsClient.RequestAchievementsCompleted -= OnRequestAchievementsCompleted;
            // Replaces any earlier cache; the handler unsubscribes itself, so it runs once per
            // subscription.
            finished_achievments = response.achievements;
        }

        void OnSignedInStateChanged(bool isSigned)
        {
            AGSPlayerClient.OnSignedInStateChangedEvent -= OnSignedInStateChanged;
            AGSPlayerClient.OnSinginClosedEvent -= OnSinginClosed;
            RtsDebug.Log("AGC", "Singed result is : " + isSigned, null);
            if (isSigned)
            {
                // Only the player is requested here; the achievement cache is filled only by the
                // requests in connect or connect_after_load.
                Config.gui_manager.toggle_loading(true);
                AGSPlayerClient.RequestLocalPlayerCompleted += OnRequestPlayerCompleted;
                AGSPlayerClient.RequestLocalPlayer(_requestID++);
            }
            else
            {
                Singleton<IntegrationManager>.Instance.on_fail_integration("agc");
            }
        }

        public override void disconnect()
        {
            if (isConnected()) {}
        }

        public override string account
        {
            // Empty string while no player is known, which makes isConnected false.
            get { return _cur_player == null ? string.Empty : _cur_player.playerId; }
        }

        public override bool isConnected()
        {
            return !string.IsNullOrEmpty(account);
        }

        public override void show_achievements()
        {
            AGSAchievementsClient.ShowAchievementsOverlay();
        }

        public override void add_achievement_progress(
            QuestBase quest,
            float progressCompleted
            )
        {
            // Achievements cannot be checked for duplicates until the cache exists.
            if (finished_achievments == null)
            {
                RtsDebug.Log("AGC", "Achievments not ready", null);
                return;
            }

            // A quest without the parameter gives an empty id.
            string id = quest.base_class.get_param<string>("_amazon_id", string.Empty);

            // An id already in the cache is skipped, so each achievement is sent at most once per
            // cache.
            foreach (AGSAchievement ach in finished_achievments)
            {
                if (ach.id == id) return;
            }

            // A stub holding only the id marks the achievement as sent, so later calls for the
            // same quest return early.
            AGSAchievement sas = new AGSAchievement();
            sas.id = id;
            finished_achievments.Add(sas);
            AGSAchievementsClient.UpdateAchievementProgress(id, 100, 0);
        }

        void OnRequestPlayerCompleted(AGSRequestPlayerResponse response)
        {
            RtsDebug.Log("AGC", "Player recieved " + response.error, null);
            // On error the handler stays subscribed; it unsubscribes only after a successful
            // response.
            if (response.IsError())
            {
                _cur_player = null;
                Singleton<IntegrationManager>.Instance.on_fail_integration("agc");
            }
            else
            {
                _cur_player = response.player;
                AGSPlayerClient.RequestLocalPlayerCompleted -= OnRequestPlayerCompleted;
                // Dispatched after _cur_player is set, so listeners already see isConnected as
                // true.
                dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE, null));
            }
        }

        public override void reset()
        {
            // _cur_player is left untouched, so isConnected keeps its value; only the achievement
            // cache is dropped until the next achievements response.
            finished_achievments = null;
            Config.scene.service_mode(false);
            AGSPlayerClient.RequestLocalPlayerCompleted -= OnRequestPlayerCompleted;
            AGSPlayerClient.OnSignedInStateChangedEvent -= OnSignedInStateChanged;
            AGSAchievementsClient.RequestAchievementsCompleted -= OnRequestAchievementsCompleted;
        }
    }
}
