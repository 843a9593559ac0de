/*
 * Shows the game update alert at most once per run, and only in builder mode when the data has an
 * update_mode key. An active tutorial uses up that one chance without showing the alert.
 */
using System.Collections;

public class GameUpdateManager
{
    static GameUpdateManager()
    {
    }

    public static void refresh(Hashtable data)
    {
        if (_update_shown)
        {
            return;
        }

        if (TutorialManager.tutorial_active == true)
        {
            _update_shown = true;
            return;
        }

        // Outside builder mode the flag stays false, so a later refresh can still show the alert.
        if (!_update_shown && data.ContainsKey("update_mode") && Config.mode == StageMode.MODE_BUILDER)
        {
            string title = LanguageManager.get_key("game_update_title");
            string line1 = LanguageManager.get_key("game_update_text");

            Hashtable parameters = new Hashtable();
            parameters.Add("title", title);
            parameters.Add("text", line1);
            GenericBaseDialog<AlertDialog>.show_dialog(parameters);

            _update_shown = true;
        }
    }

    // Fields
    private static bool _update_shown;
}
