/*
 * Loads the packaged game data once per session. read queues callbacks and requests
 * get_binary_data. load_json compares the server's MD5 hash with a base64 copy saved in settings,
 * then either reuses that copy or downloads, checks and saves a new one. parse_binary_data may
 * strip a header and XOR-unmask the bytes, then opens them as a zip and runs one parser per JSON
 * entry before finish_load calls the queued callbacks. A download error, hash mismatch or parse
 * exception shows the offline dialog, and its reconnect repeats the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;


public class DataParser : MonoSingleton<DataParser>, IRequestQueueListener {

    /// <summary>
    /// _readed stops a second request from going out; _ready is set only by finish_load after every
    /// parser has run.
    /// </summary>
    bool _readed = false;
    bool _ready = false;

    SimpleDelegate _read_callback = null;

    /// <summary>
    /// Stored in upper case so the later download check compares like with like.
    /// </summary>
    string _server_ckechsum;

    /// <summary>
    /// Non-null only while a download is running, which is what progress relies on.
    /// </summary>
    RtsWWW _current_www = null;

    public void init_hard_lang() {
        if(!_ready) { //данные не загружены, грузим хотфикс из Data/Resources/json
            load_lang_from_local_data();
        }
    }

    /// <summary>
    /// Callbacks are combined into one multicast delegate. A later call fires all pending callbacks
    /// at once if data is ready, and otherwise just waits for the running load.
    /// </summary>
    public void read(SimpleDelegate read_callback) {
        _read_callback += read_callback;
        if(_readed) {
            if(_ready) {
                finish_load();
            }
            return;
        }

        _readed = true;

        // The servers and the listener are set before the command is queued, so the reply has
        // somewhere to go.
        Config.request_queue.set_servers(HardConfig.data_servers);
        Config.request_queue.set_listener(this);
        load_data();
    }

    private void load_data() {
        Config.request_queue.add_generic_command(
                "get_binary_data", (Hashtable) null,
                (SimpleDelegate) null,
                (CommandDelegate) null
            );
    }

    //Работа через сервер
    public void load_json(RequestData request, string json) {
        RtsDebug.Log("[Response]", json);
        load_json(request, MiniJsonExtensions.hashtableFromJson(json));
    }

    public void load_json(RequestData request, Hashtable obj) {
        //Беерm данные из сохранения
        string bd_base64 = SettingsManager.read_string_global("binary_data", null);
        byte[] bd = null;

        // With no saved copy, the MD5 of zero bytes is compared instead, which forces a download
        // unless the server hash equals that value.
        if(!string.IsNullOrEmpty(bd_base64)) {
            bd = Convert.FromBase64String(bd_base64);
        } else {
            bd = new byte[0];
        }

        _server_ckechsum = RtsHash.get_string(obj, "hash", string.Empty).ToUpper();
        string client_ckechsum = MD5Core.GetHashString(bd).ToUpper(); // выкачанные данные
        RtsDebug.Log("DATA", "Server hash: " + _server_ckechsum);
        RtsDebug.Log("DATA", "Client hash: " + client_ckechsum);

        if(client_ckechsum != _server_ckechsum) {
            RtsDebug.Log("DATA", "Hash mistmatch, downloading update");
            StartCoroutine(download_data(RtsHash.get_string(obj, "url", string.Empty)));
        } else {
            RtsDebug.Log("DATA", "Hash match, use client data");
            parse_binary_data(bd);
        }
    }

    private IEnumerator download_data(string url) {
        RtsDebug.Log("DATA", "Downloading: " + url);
        _current_www = new RtsWWW();
        _current_www.connect(url);
        while(!_current_www.isDone) {
            // Yields once per frame until the request finishes.
            yield return 1;
        }

        if(!String.IsNullOrEmpty(_current_www.error)) {
            RtsDebug.Log("DATA", "Error while downloading: " + _current_www.error);
            on_connection_lost();
        } else {
            RtsDebug.Log("DATA", "Done!");
            byte[] bytes = _current_www.bytes;
            string downloaded_ckechsum = MD5Core.GetHashString(bytes).ToUpper();
            RtsDebug.Log("DATA", "Downloaded: " + bytes.Length + " bytes");
            RtsDebug.Log("DATA", "Downloaded hash: " + downloaded_ckechsum);

            if(downloaded_ckechsum != _server_ckechsum) {
                RtsDebug.Log("DATA", "Downloade hash mistmatch");
                on_connection_lost();
            } else {
                // The cache is written only after the hash matches, so a failed or corrupt
                // download never replaces the saved copy.
                string base64_data = System.Convert.ToBase64String(bytes);
                SettingsManager.write_string_global("binary_data", base64_data);
                parse_binary_data(bytes);
            }
        }
        _current_www = null;

    }

    private void parse_binary_data(byte[] bytes) {
        bool crypted = true;

        int offset = 0;

        // The data counts as masked only if it starts with every byte of the release header.
        for(int i = 0; i < HardConfig.release_header.Length; i++) {
            if(HardConfig.release_header[i] != bytes[i]) {
                crypted = false;
                break;
            }
        }

        if(crypted) {
            offset = HardConfig.release_header.Length;
        }

        if(crypted) {
            bytes = ArrayHelper.RemoveAt(bytes, 0, offset);
            RtsDebug.Log("DATA", "Crypted");
            var key = System.Text.Encoding.UTF8.GetBytes(HardConfig.release_key);

            // Key bytes repeat along the data: with a 4-byte key, data byte 5 is XORed with
            // key[1]. Applying the same XOR again restores the input.
            for(int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte) (bytes[i] ^ key[i % key.Length]);
        }

        try {
            ZipConstants.DefaultCodePage = 0;
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
            ZipFile zlib = new ZipFile(ms);

            // Each parser needs its entry to exist and decode; any exception skips the later
            // parsers and finish_load and goes to the catch.
            new ObjectsParser().load_classes(extrat(zlib, "objects.json"));
            new SkillsParser().load_classes(extrat(zlib, "skills.json"));
            new UpgradesParser().load_classes(extrat(zlib, "upgrades.json"));
            new QuestsParser().load_classes(extrat(zlib, "quests.json"));
            new LangParser().load_classes(extrat(zlib, "langs.json"));
            new SharedConfigParser().load_classes(extrat(zlib, "shared_config.json"));
            new PveParser().load_classes(extrat(zlib, "pve.json"));

            finish_load();
        } catch(Exception e) {
            RtsDebug.Log("DATA", "Exeption while parsing data " + e.ToString());
            on_connection_lost();
        }
    }

    public float progress {
        get {
            // Gives 0 before a download starts and also while cached data is parsed, since no
            // download object exists then.
            if(ready) {
                return 1.0f;
            } else if(_current_www == null) {
                return 0.0f;
            } else  {
                return _current_www.progress;
            }
        }
    }

    private string extrat(ZipFile f, string filename) {
        var ze = f.GetEntry(filename);
        var s = f.GetInputStream(ze);
        var buffer = new byte[ze.Size];
        int totalRead = 0;
        int chunkSize = 32 * 1024;
        int read;
        do {
            // Reads in chunks of at most 32 KiB. A 70000-byte entry reads 32768, 32768 and 4464
            // bytes, then asks for 0 bytes, gets 0 and stops.
            chunkSize = (int) ((32 * 1024 <= ze.Size - totalRead) ? (32 * 1024) : (ze.Size - totalRead));
            read = s.Read(buffer, totalRead, chunkSize);
            totalRead += read;
        } while(read > 0);

        // A short read throws here, and parse_binary_data turns that into the connection-lost
        // dialog.
        if(totalRead != ze.Size) {
            throw new Exception(string.Format("We Read an unexpected number of bytes. ({0}!={1})", totalRead, ze.Size));
        }
        return System.Text.Encoding.UTF8.GetString(buffer);
    }

    private void finish_load() {
        _ready = true;

        if(_read_callback != null) {
            _read_callback();
            // Cleared after the call so each callback runs once, and later read calls start a
            // fresh chain.
            _read_callback = null;
        }
    }

    /// <summary>
    /// Listener hooks: no server time is reported and no extra request data is added.
    /// </summary>
    public int server_time {
        get {
            return 0;
        }
    }

    public void add_additional_request_data(Hashtable data) {
    }

    public void add_additional_turbo_request_data(Hashtable data) {
    }

    public bool ready {
        get {
            return _ready;
        }
    }

    //Экстренная загрузка локальных данных. Используется для хардкодовых вещей(Локализация окна ошибки загрузки)
    private void load_lang_from_local_data() {
        // LangList.add overwrites by language key, so languages from the full data load later
        // replace these.
        TextAsset asset = Resources.Load<TextAsset>("JSON/lang");
        new LangParser().load_classes(asset.text);
    }

    public void on_connection_lost() {
        Transform container = MonoSingleton<PrealoderGUI>.Instance.dialog_container;
        Hashtable prms = new Hashtable();
        prms.Add("title", LanguageManager.get_key("connection_error_title"));
        prms.Add("text", LanguageManager.get_key("preloader_connection_error_text"));
        prms.Add("button_text", LanguageManager.get_key("preloader_connection_error_button"));
        // Retrying goes through on_reconnect, which keeps any pending callbacks.
        prms.Add("on_reconnect", new SimpleDelegate(on_reconnect));
        prms.Add("run_time", true);
        PreloaderOfflineDialog.show_dialog(container, prms, true);
    }

    /// <summary>
    /// Only the command is queued again; _readed stays true, and callbacks still waiting are fired
    /// by a later successful finish_load.
    /// </summary>
    private void on_reconnect() {
        load_data();
    }

}
