using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the two scene controllers. Listens to the request queue and applies responses one at a
/// time: a response that arrives while another is still being applied waits in the queue until
/// end_process_response.
/// </summary>
public class BaseScene : MonoBehaviour, IRequestQueueListener
{
	List<RequestData> _requests = new List<RequestData>();
	List<Hashtable> _responses = new List<Hashtable>();

	RequestData _current_request;
	Hashtable _current_response;
	bool _loading;

	public Hashtable current_response { get { return _current_response; } }

	public bool is_response_loading { get { return _loading || _responses.Count > 0; } }

	/// <summary>
	/// Local Unix time; Scene overrides it with the server clock.
	/// </summary>
	public virtual int server_time
	{
		get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
	}

	protected virtual void Awake()
	{
	}

	public virtual void Update()
	{
		process_next_response();
	}

	protected virtual void OnApplicationQuit()
	{
		Config.quiting = true;
	}

	public virtual void OnDestroy()
	{
		reset_query();
	}

	public virtual void restart_game()
	{
		reset_query();
		Application.LoadLevel(0);
	}

	public void load_json(RequestData request, string response)
	{
		load_json(request, MiniJsonExtensions.hashtableFromJson(response));
	}

	public void load_json(RequestData request, Hashtable obj)
	{
		_requests.Add(request);
		_responses.Add(obj);
		process_next_response();
	}

	/// <summary>
	/// Drops the waiting responses and the one being applied.
	/// </summary>
	public void reset_query()
	{
		_requests.Clear();
		_responses.Clear();
		_current_request = null;
		_loading = false;
	}

	private void process_next_response()
	{
		if (_loading || _responses.Count == 0) return;

		_loading = true;
		_current_request = _requests[0];
		_current_response = _responses[0];
		_requests.RemoveAt(0);
		_responses.RemoveAt(0);

		start_process_response(_current_response);
	}

	protected virtual void start_process_response(Hashtable obj)
	{
		end_process_response();
	}

	/// <summary>
	/// Ends the current response: the request's completion runs, then the next waiting one starts.
	/// </summary>
	protected void end_process_response()
	{
		if (!_loading) return;

		RequestData request = _current_request;
		_current_request = null;
		_loading = false;

		if (request != null) request.on_end_processing();

		process_next_response();
	}

	/// <summary>
	/// The preloader's requests carry the social network's user and device fields.
	/// </summary>
	public virtual void add_additional_request_data(Hashtable data)
	{
		socialapi.DORDAVIOSocApi.api.addRequestParams(data);
	}

	public virtual void add_additional_turbo_request_data(Hashtable data)
	{
	}

	public virtual void on_connection_lost()
	{
	}
}
