/*
 * Installs a Unity log callback that forwards each message it receives to an optional proxy and to
 * the debug full log. For the first error or exception that matches none of the skip strings, it
 * prints the text in red to the console, sends it to the server, tracks it in statistics, shows an
 * error dialog and sets timeScale to zero. error_happend latches after that first report, so later
 * errors are ignored until init runs again. init must be called to install the handler, and it
 * consumes a stored "crash" flag set by crash_next_startup.
 */
using UnityEngine;
using System;
using System.Collections;

public class ErrorManager : MonoSingleton<ErrorManager>
{
    /// <summary>
    /// Substrings matched against the message plus stack trace; a matching error returns early
    /// without setting error_happend, so it neither pauses the game nor blocks a later error from
    /// being reported.
    /// </summary>
    private static string[] messages_to_skip =
    {
        "Actor::updateMassFromShapes",
        "You are trying to load data",
        "An invalid object handle was used",
        "-------- ",
        "failed compiling fragment shader",
        "GLSL error",
        "Stale touch detected!",
		"Fullscreen mode can only be enabled"
    };

    bool error_happend = false;

    public bool ErrorHappened
    {
        get { return error_happend; }
    }

    Transform dialog_container;

    public void init(Transform error_dialog_container = null)
    {
        // The flag is written back to false before crash_game runs, because crash_game never
        // returns.
        if (SettingsManager.read_bool_global("crash", false))
        {
            SettingsManager.write_bool_global("crash", false);
            crash_game();
        }

        error_happend = false;
        dialog_container = error_dialog_container;
        Application.RegisterLogCallback(null);
        Application.RegisterLogCallback(HandleLog);
    }

    /// <summary>
    /// Receives every message HandleLog gets, before any filtering, including skipped and repeated
    /// errors.
    /// </summary>
    public Application.LogCallback log_proxy = null;

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (log_proxy != null)
        {
            log_proxy(logString, stackTrace, type);
        }

        string details = logString + "\n" + stackTrace.Replace("\n", "\n    ");

        // add to full log for debug info
        RtsDebug.add_full_log(details);

        // only check exceptions and errors
        if (type == LogType.Exception || type == LogType.Error)
        {
            // After the first reported error, later ones only reach the full log, so a cascade
            // yields one dialog and one server report.
            if (error_happend) return;

            // check for messages we should skip
            for (int i = 0; i < messages_to_skip.Length; i++)
            {
                if (details.Contains(messages_to_skip[i]))
                {
                    // mute sounds if an assert is given
                    if (messages_to_skip[i] == "An invalid object handle was used")
                    {
                        // Only this one skip string also mutes sounds; the message is still
                        // dropped like the others.
                        if (MonoSingleton<SoundManager>.Instance != null)
                            MonoSingleton<SoundManager>.Instance.disable_all_sounds();
                    }
                    return;
                }
            }
            error_happend = true;
            RtsConsole.add_line("[FF0000]" + details + "[-]");

            // send to server
            Config.request_queue.agony_request("log_client_error", new Hashtable() { { "error", details } });

            // track error to unity statistics
            StatisticsManager.track_error(logString, stackTrace);

            // show error dialog
            if (dialog_container == null)
            {
                ErrorDialog.show_dialog();
            }
            else
            {
                // stop old dialogs from clicks, e.g. replay watch button
                if (dialog_container.childCount > 0)
                {
                    // Only the first child is destroyed before the new dialog is added.
                    Destroy(dialog_container.GetChild(0).gameObject);
                }

                ErrorDialog.show_dialog(dialog_container);
            }

            // pause game
            Time.timeScale = 0.0f;
        }
    }

    /// <summary>
    /// Allocates mipmapped 1024x1024 ARGB32 textures in an endless loop and keeps each one in the
    /// list so none can be freed, until memory runs out.
    /// </summary>
    public void crash_game()
    {
        System.Collections.Generic.List<Texture2D> memory = new System.Collections.Generic.List<Texture2D>();
        while (true)
        {
            Texture2D t = new Texture2D(1024, 1024, TextureFormat.ARGB32, true);
            t.Apply();
            memory.Add(t);
        }
    }

    /// <summary>
    /// Stores the flag that the next init call reads to run crash_game.
    /// </summary>
    public void crash_next_startup()
    {
        SettingsManager.write_bool_global("crash", true);
    }

    public void freeze_game()
    {
        while (true) { }
    }

    /// <summary>
    /// Indexing an empty ArrayList throws ArgumentOutOfRangeException, which reaches HandleLog as
    /// an exception when left unhandled.
    /// </summary>
    public void throw_error()
    {
        ArrayList a = new ArrayList();
        Debug.Log(a[3]);
    }
}
