/*
 * Loads images for ImageLoader requests through a queue that several coroutine workers drain,
 * serving each url from an in-memory cache, a copy on disk or a download. Requests for a url
 * already being fetched wait in _current_loaders, and all of them receive the one result.
 * Successful downloads are written under the save path so later loads read them through a file
 * url. Failures hand out error_texture, which is not cached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class ImageLoadManager : MonoBehaviour
{
	public Texture2D error_texture;
	/// <summary>
	/// This is the number of worker coroutines that Start launches, and each worker handles one
	/// download at a time.
	/// </summary>
	private int DOWNLOAD_THREADS = 3;

	private Queue _queue;
	/// <summary>
	/// Keyed by request url and filled only for loaders marked cacheable; OnDisable destroys these
	/// textures.
	/// </summary>
	private Hashtable _chached_textures;
	private Dictionary<string, List<ImageLoader>> _current_loaders;

	/// <summary>
	/// Set while one worker turns a finished download into a texture and calls back its waiters, so
	/// workers take turns on that step; it is cleared one frame after the callbacks.
	/// </summary>
	private bool work_thread_lock = false;

	public ImageLoadManager()
	{
		_queue = new Queue();
		_chached_textures = new Hashtable();
		_current_loaders = new Dictionary<string, List<ImageLoader>>();
	}

	void Awake()
	{
		Config.image_load_manager = this;
	}

	void Start()
	{
		// The workers share one queue, so up to three different urls download at once.
		for (int i = 0; i < DOWNLOAD_THREADS; i++)
			StartCoroutine(worker_thread());
	}

	private IEnumerator worker_thread()
	{
		while (true)
		{
			if (_queue.Count == 0)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}

			ImageLoader loader = _queue.Dequeue() as ImageLoader;

			if (_chached_textures.ContainsKey(loader.url))
			{
				loader.loaded(_chached_textures[loader.url] as Texture2D);
				yield return new WaitForEndOfFrame();
			}
			else
			{
				// A second request for a url that is already being fetched joins this list instead
				// of starting another download.
				if (_current_loaders.ContainsKey(loader.url))
				{
					_current_loaders[loader.url].Add(loader);
				}
				else
				{
					_current_loaders[loader.url] = new List<ImageLoader>();
					_current_loaders[loader.url].Add(loader);

					string url = loader.url;
					string file_name = get_file_name_from_url(loader.url);
					bool is_local_saved = is_localy_saved(file_name);
					if (is_local_saved)
						url = get_local_load_url(file_name);

					WWW www_loader = new WWW(url);
					while (!www_loader.isDone)
					{
						yield return new WaitForEndOfFrame();
					}

					if (!string.IsNullOrEmpty(www_loader.error))
					{
						RtsDebug.Log("IMAGE LOAD MANAGER", www_loader.error + "\n" + loader.url, null);
					}

					Texture2D final_texture;

					if (string.IsNullOrEmpty(www_loader.error))
					{
						while (work_thread_lock)
							yield return null;

						work_thread_lock = true;
						final_texture = www_loader.texture;
						final_texture.hideFlags = HideFlags.HideAndDontSave;
						final_texture.wrapMode = TextureWrapMode.Clamp;
						if (loader.cacheable)
							_chached_textures[loader.url] = final_texture;
						if (!is_local_saved)
							save_image(file_name, www_loader.bytes);
					}
					else
					{
						final_texture = error_texture;
					}

					// Every waiter gets the same texture object, and that is error_texture when
					// the load failed.
					if (_current_loaders.ContainsKey(loader.url))
						for (int i = 0; i < _current_loaders[loader.url].Count; i++)
							_current_loaders[loader.url][i].loaded(final_texture);
					_current_loaders.Remove(loader.url);

					yield return null;
					work_thread_lock = false;
				}
			}
		}
	}

	public bool contains(ImageLoader loader)
	{
		return _chached_textures.ContainsKey(loader.url);
	}

	public bool check_image(ImageLoader loader)
	{
		// Unlike contains, a hit here also delivers the texture to the loader at once, so it never
		// needs queueing.
		if (_chached_textures.ContainsKey(loader.url))
		{
			loader.loaded(_chached_textures[loader.url] as Texture2D);
			return true;
		}
		else
		{
			return false;
		}
	}

	public void load(ImageLoader loader)
	{
		_queue.Enqueue(loader);
	}

	public void OnDisable()
	{
		foreach (DictionaryEntry a in _chached_textures)
		{
			// error_texture is a shared asset and is left alone.
			if (a.Value as Texture2D != error_texture)
				Object.Destroy(a.Value as Texture2D);
		}
	}

	string images_save_path
	{
		get
		{
			return BundlesManager.Instance.application_save_path + "/images/";
		}
	}

	bool is_localy_saved(string file_name)
	{
		return File.Exists(images_save_path + file_name);
	}

	void save_image(string file_name, byte[] bytes)
	{
		string file_path = images_save_path + file_name;
		string path = Path.GetDirectoryName(file_path);
		try
		{
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
			File.WriteAllBytes(file_path, bytes);
		}
		catch(System.Exception e)
		{
			RtsDebug.Log("IMAGE LOAD MANAGER", file_name + " " + e, null);
		}
	}

	string get_file_name_from_url(string url)
	{
		foreach (string server_url in SharedConfig.static_servers)
		{
			if (url.IndexOf(server_url) != -1)
				return url.Substring(server_url.Length);
		}

		int start = url.LastIndexOf('/') + 1;
		// The whole last segment is used; for ".../img/pic.png" this gives "pic.png". Characters
		// other than letters, digits, '.', '-' and '_' (a query's '?', '&', '=') become '_'.
		return System.Text.RegularExpressions.Regex.Replace(url.Substring(start), @"[^\w.-]", "_");
	}

	string get_local_load_url(string file_name)
	{
		return "file://" + images_save_path + file_name;
	}
}
