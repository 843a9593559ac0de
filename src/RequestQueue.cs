using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// RequestQueue queues game commands. Commands that have a local handler run at once and are
/// batched; all others are sent to the server as signed forms. Two coroutines share the lists.
/// www_thread takes one command at a time from request_queue, either running a TurboProcessor
/// process_local_ method and moving the command into turbo_commands, or wrapping it in a
/// NetworkRequest on requests_to_send. async_commands_sender sends those requests in order, with
/// retries, and checks each response's MD5 prefix. Every outgoing form carries the whole turbo
/// batch and empties it; flush forces a send after idle time or when the batch grows too large.
/// </summary>
public class RequestQueue : MonoBehaviour
{
	/// <summary>
	/// Idle seconds before a flush, the batch size that forces a flush, and the number of send
	/// attempts per request.
	/// </summary>
	private const float SYNC_INTERVAL = 5f;
	private const int MAX_TURBO_COMMANDS = 10;
	private const int RETRY_COUNT = 2;

	/// <summary>
	/// Set in the constructor, so it points to the most recently created queue.
	/// </summary>
	public static RequestQueue instance;
	
	private bool _disabled = false;

	#region  === DEBUG ===
	int commands_added = 0;
	int commands_sended = 0;
	int commands_skiped = 0;
	#endregion

	RequestData _no_money_command = null;
	RequestData _current_request;
	
	float _last_request_time = 0;
	
	string _server_url = string.Empty;
	
	/// <summary>
	/// request_queue holds unprocessed commands, turbo_commands holds locally handled ones waiting
	/// to be sent, and requests_to_send holds built forms waiting for the network.
	/// </summary>
	List<RequestData> request_queue = new List<RequestData>();
	List<RequestData> turbo_commands = new List<RequestData>();
	List<NetworkRequest> requests_to_send = new List<NetworkRequest>();

	IRequestQueueListener _listener;
	
	public float debug_send_delay = 0;
	public float debug_response_delay = 0;
	
	public EventDispatcher dispatcher;

	/// <summary>
	/// Searched by reflection for static process_local_&lt;command&gt; and stack_&lt;command&gt;
	/// methods.
	/// </summary>
	private Type _turbo_type = typeof(TurboProcessor);
	private Type _stack_type = typeof(StackProcessor);
	
	public RequestQueue()
	{
		instance = this;
		// Sets the process-wide certificate check: a certificate is accepted only when there are
		// no policy errors.
		ServicePointManager.ServerCertificateValidationCallback	= Validator;
	}
	
	public void OnEnable()
	{
		// Each enable resets the counters, replaces the dispatcher so earlier listeners stop
		// receiving events, and starts both coroutines again.
		init();
	}
	
	public void init()
	{
		commands_added = 0;
		commands_sended = 0;
		commands_skiped = 0;

		dispatcher = new EventDispatcher();
		
		StartCoroutine(www_thread());
		StartCoroutine(async_commands_sender());
	}
	
	public void restart()
	{
		// Stops the coroutines and aborts in-flight requests before clearing, so nothing running
		// sees half-emptied lists.
		terminate();
		clear_queue();
		
		init();
	}
	
	IEnumerator www_thread()
	{
		while(true)
		{
			yield return StartCoroutine(process_next_command());
			
			// Because flush resets _last_request_time, this fires at most once per idle interval
			// of 5 s.
			if ((Time.realtimeSinceStartup - _last_request_time) > SYNC_INTERVAL)
			{
				flush();
			}
		}
	}

	public string server_url { 
		get 
		{ 
			if (string.IsNullOrEmpty(_server_url)) { throw new System.Exception("You must call set_servers befor using RequestQueue"); }
			return _server_url;
		}
		set
		{
			_server_url = value;	
		}
	}

	// should be called earlier then any request are completed
	public void set_servers(string[] servers)
	{
		// Picks one server at random for the session; the array needs at least one entry.
		_server_url = servers[UnityEngine.Random.Range(0, servers.Length)];
		RtsDebug.Log("WWW", "Selected server " + _server_url);
	}
	
	public void set_listener(IRequestQueueListener listener)
	{
		_listener = listener;
	}
	
	public static bool Validator(System.Object sender, X509Certificate certificate,	X509Chain chain, SslPolicyErrors policyErrors)
	{
		if (policyErrors != SslPolicyErrors.None) return false;
		
		Debug.Log("Validation successful!");
		return true;
	}
	
	protected IHTTPRequest create_request()
	{
		return new RtsWWW();
	}
	
	/// <summary>
	/// Sends a one-off command outside the queue and never reads the response, but prepare_command
	/// still attaches and clears the pending turbo batch.
	/// </summary>
	public void agony_request(string command, Hashtable data = null)
	{
		RequestData task = new RequestData(command, data, null, null);

		var wwwdata = prepare_command(task);
		StartCoroutine(process_user_logs(server_url, wwwdata));
	}
	
	private IEnumerator process_user_logs(string server_url, WWWForm wwwdata)
	{
		var r = create_request();
		r.connect(server_url, wwwdata);
		while (!r.isDone) yield return null;
	}
	
	private IEnumerator process_next_command()
	{
		// Also waits while any non-async request is still queued or in flight, so a new command is
		// never processed during one.
		while (wait_for_custom_thing)
		{
			yield return new WaitForEndOfFrame();
		}

		while (has_any_no_async_request)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(request_queue.Count > 0)
		{
			_current_request = request_queue[0];
			_current_request.query = this;

			// Commands without a local handler go straight to the network.
			MethodInfo mi = _turbo_type.GetMethod("process_local_"+_current_request.command);

			// set_listener must be called before any command is processed.
			var rq_time = _listener.server_time;
			if(_current_request.command != "use_item") RequestDebugManager.add_client_line(rq_time + " Processing " + _current_request.command);
			
			if (mi != null)
			{
				add_additional_turbo_request_data(_current_request.data);

				var turbo_hash = get_turbo_hash();
				// prepare_turbo_cmd may mark the request invalid, in which case the local handler
				// is not run.
				TurboProcessor.prepare_turbo_cmd(turbo_hash, _current_request);

				Hashtable response = null;
				if (!_current_request.invalid)
			    	{
			    		// is_in_turbo hides the request from get_command_count and with_commands
			    		// while its handler runs.
			    		_current_request.is_in_turbo = true;
					response = (Hashtable)mi.Invoke(_turbo_type, new object[] { turbo_hash, _current_request });
					_current_request.is_in_turbo = false;
				}

				// A non-null response means the command was applied locally: it leaves the queue,
				// takes the server time as execute_time, joins the batch unless invalid, and its
				// response goes to the listener marked turbo.
				if (response != null)
				{
					response = TurboProcessor.on_turbo_success(response, _current_request);
					if(_current_request.command != "use_item") RequestDebugManager.add_client_line("Turbo success. Exp: " + RtsHash.user(response)["exp"] + ", Money: " + RtsHash.user(response)["money"]);
					
					request_queue.Remove(_current_request);
			    	
			    	_current_request.execute_time = Config.scene.server_time;

					if (!_current_request.invalid) turbo_commands.Add(_current_request);
					else commands_skiped++;

					on_turbo_response(_current_request, response);
					
					// The eleventh batched command pushes the count past MAX_TURBO_COMMANDS and
					// queues a flush.
					if (turbo_commands.Count > MAX_TURBO_COMMANDS) {
						flush();
					}
					
					yield break;
				}
				else if (_current_request.invalid)
			      	{
					commands_skiped++;
					request_queue.Remove(_current_request);
					yield break;
				}
			}
			
			// A valid command whose handler returned null falls through and is sent to the server
			// like any other.
			request_queue.Remove(_current_request);
			
			// A flush with nothing batched carries nothing, so it is dropped.
			if(_current_request.command == "flush" && turbo_commands.Count == 0)
			{
				commands_skiped++;
				yield break;
			}

			// The form is built here, so it carries the turbo batch as it stands at this moment.
			NetworkRequest nr = new NetworkRequest(_current_request, prepare_command(_current_request));

			// Urgent requests also jump to the front of the send list.
			if(_current_request.is_urgent) requests_to_send.Insert(0, nr);
			else requests_to_send.Add(nr);
		}
		else
		{
			_current_request = null;
			yield return 0;
		}
	}

	/// <summary>
	/// Sends requests one at a time in order, and keeps each one listed until its response arrives,
	/// so has_any_no_async_request keeps blocking the processor meanwhile.
	/// </summary>
	IEnumerator async_commands_sender()
	{
		while (true)
		{
			while (requests_to_send.Count > 0)
			{
				//Get command from sending query
				var network_request = requests_to_send[0];
				var request = network_request.request_data;

				if (request.async) 
				{ 
					RtsDebug.Log("WWW", "Async Executing " + server_url + "/?cmd=" + request.command); 
				} 
				else 
				{ 
					RtsDebug.Log("WWW", "Executing " + server_url + "/?cmd=" + request.command); 
				}
				
				RequestDebugManager.add_client_line("Process network " + request.command);

				IHTTPRequest r = create_request();
				// Stored so terminate can abort the request on restart.
				network_request.processing_request = r;

				on_load_start();
				
				//Real-time sleep for test
				if(debug_send_delay > 0) yield return new WaitForSeconds(debug_send_delay);
				
				float request_start_time = 0;

				// Retries the same request object; with RETRY_COUNT 2, one failure is retried
				// once, and a second failure leaves r.error set.
				for (var retry = 0; retry < RETRY_COUNT; ++retry)
				{
					request_start_time = Time.realtimeSinceStartup;

					// Every attempt counts as activity and delays the idle flush.
					_last_request_time = Time.realtimeSinceStartup;
					r.connect(server_url, network_request.form);
					while (!r.isDone) yield return null;

					//Send query and wait for result
					if (!string.IsNullOrEmpty(r.error)) 
					{
						RequestDebugManager.add_client_line("Process network " + r.error);

						RtsDebug.Log("WWW", "Error " + r.error);
						RtsDebug.Log("WWW", "Retry ( " + (retry + 1) + " of " + RETRY_COUNT + ")");
					} 
					else 
					{
						break;
					}
				}

				//Async sleep for test
				var delay = debug_response_delay + request.delay;
				if(delay > 0) yield return new WaitForSeconds(delay);
				
				requests_to_send.Remove(network_request);
				
				// The failed request is already removed; the listener is told the connection was
				// lost, and any remaining requests are sent after the next frame.
				if (!string.IsNullOrEmpty(r.error))
				{
					on_connection_lost();
					break;
				}

				on_load_end();
				RtsDebug.Log("WWW", "Done " + (Time.realtimeSinceStartup - request_start_time - request.delay).ToString("0.00") + " sec");
				
				RequestDebugManager.add_client_line("Network done " + (Time.realtimeSinceStartup - request_start_time - request.delay).ToString("0.00") + " sec");
					
				commands_sended++;
				
				// An empty result means there was no JSON body or the hash did not match, and it
				// is handled like a lost connection.
				string json_response = check_hash_and_get_response(r.text);
				
				if(string.IsNullOrEmpty(json_response))
				{
					on_connection_lost();
					break;
				}
				
				on_response(request, json_response);
				
				print_stat();
			}			
			yield return new WaitForEndOfFrame();
		}
	}

	private bool has_any_no_async_request
	{
		get
		{
			foreach (var nr in requests_to_send)
			{
				if (!nr.request_data.async) return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Subclasses can override this to pause command processing.
	/// </summary>
	protected virtual bool wait_for_custom_thing { get { return false; } }

	public void finish_command_processing()
	{
	}
	
	/// <summary>
	/// Seconds since the last send or flush, not a timestamp.
	/// </summary>
	public float last_request_time { get { return Time.realtimeSinceStartup - _last_request_time; } }
	
	public void print_stat()
	{
	}

	protected virtual string check_hash_and_get_response(string resp)
	{
		// The response is a hex MD5 prefix followed by JSON that starts at the first '{'; the
		// prefix must equal the MD5 of the JSON with a fixed suffix appended.
		var json_i = resp.IndexOf('{');
		if (json_i < 0)
		{
			RtsDebug.LogWarning("WWW", "Response is empty!");
			return string.Empty;
		}
		var hash = resp.Substring(0, json_i);
		var json = resp.Substring(json_i);
		
		if (hash != compute_MD5(json + "RESPONSE_SALT_PLACEHOLDER"))
			{
				RtsDebug.LogWarning("WWW", "Bad responce!");
				return string.Empty;
			}
		
		return json;
	}
	
	protected virtual Hashtable get_turbo_hash()
	{
		return new Hashtable();
	}

	protected virtual void on_load_start()
	{
	}

	protected virtual void on_load_end()
	{
	}
	
	protected void on_turbo_response(RequestData request, Hashtable response)
	{
		// Marks the table as a local result before the listener parses it.
		response["turbo"] = true;
		_listener.load_json(request, response);
	}
	
	protected void on_response(RequestData request, string response)
	{
		finish_command_processing();
		_listener.load_json(request, response);
	}
	
	protected virtual void on_connection_lost()
	{
		_listener.on_connection_lost();
	}

	protected virtual void add_additional_request_data(Hashtable data)
	{
		_listener.add_additional_request_data(data);
	}
	
	protected virtual void add_additional_turbo_request_data(Hashtable data)
	{
		_listener.add_additional_turbo_request_data(data);
	}
	
	/// <summary>
	/// Counts matching commands both in request_queue and in the send list, skipping any whose
	/// local handler is running.
	/// </summary>
	public int get_command_count(string command)
	{
		int count = 0;

		foreach(RequestData rd in request_queue)
		{
			if(rd.is_in_turbo) continue;
			if(rd.command == command) count++;
		}

		foreach(NetworkRequest nr in requests_to_send)
		{
			if(nr.request_data.is_in_turbo) continue;
			if(nr.request_data.command == command) count++;
		}

		return count;
	}
	
	/// <summary>
	/// func must not add to or remove from turbo_commands, since the foreach would then throw.
	/// </summary>
	public void with_turbo_commands(string command, CommandDelegate func)
	{
		foreach(RequestData rd in turbo_commands)
		{
			if(rd.command == command) func(rd);
		}
	}
	
	public void with_commands(string command, CommandDelegate func)
	{
		foreach(RequestData rd in request_queue)
		{
			if(rd.is_in_turbo) continue;
				
			// A null or empty command matches every queued request.
			if(string.IsNullOrEmpty(command) || rd.command == command) func(rd);
		}
	}

	private void clear_queue()
	{
		request_queue.Clear();
		turbo_commands.Clear();
		requests_to_send.Clear();
	}
	
	private void terminate()
	{
		StopAllCoroutines();
		foreach (var nr in requests_to_send) 
		{ 
			nr.Terminate();
		}
	}
	
	public void add_urgent_command(string command, Hashtable data = null, SimpleDelegate on_complete = null)
	{
		// Ignored while disconnected (except for login) or disabled; inserted at the front so it
		// is processed next.
		if((!connected && command != "login") || _disabled) return;
		
		commands_added++;
		if(data == null) data = new Hashtable();

		var rq = new RequestData(command, data, on_complete);
		rq.is_urgent = true;
		
		request_queue.Insert(0, rq);
	}

	public void add_async_command(string command, Hashtable data = null, SimpleDelegate on_complete = null, CommandDelegate on_skip = null)
	{
		if (data == null) 
		{ 
			data = new Hashtable();
		}
		var rq = new RequestData(command, data, on_complete, on_skip);
		rq.async = true;
		
		add_queued_command(rq);
	}
	
	public void add_queued_command(string command, Hashtable data = null, SimpleDelegate on_complete = null, CommandDelegate on_skip = null)
	{
		if(data == null) data = new Hashtable();
		
		add_queued_command(new RequestData(command, data, on_complete, on_skip));
	}
	
	public void add_queued_command(RequestData request)
	{
		if ((!connected && request.command != "login") || _disabled) return;
		commands_added++;
		
		// Clears invalid so a request object that was skipped earlier can be queued again.
		request.invalid = false;
		
		request_queue.Add(request);
	}
	
	public void add_generic_command(string command, Hashtable data = null, SimpleDelegate on_complete = null, CommandDelegate on_skip = null)
	{
		add_generic_command(new RequestData(command, data, on_complete, on_skip));
	}

	/// <summary>
	/// Generic commands skip the connected check and the listener's extra data; prepare_command
	/// marks them with a generic field instead.
	/// </summary>
	public void add_generic_command(RequestData request)
	{
		if(_disabled) return;
		
		commands_added++;
		
		request.invalid = false;
		request.generic = true;
		
		request_queue.Add(request);
	}
	
	public void add_stackable_command(string command, Hashtable data = null)
	{
		if(!connected && command != "login" || _disabled) return;
		commands_added++;
		
		if(data == null) data = new Hashtable();
		
		var rq = new RequestData(command, data);
		rq.stackable = true;
		
		request_queue.Add(rq);
	}
	
	/// <summary>
	/// When a subclass reports false, only login commands are accepted, except for generic ones.
	/// </summary>
	protected virtual bool connected { get { return true; } }

	public void flush(bool force = false)
	{
		// Queues an async flush when forced, or when commands are batched and no flush is already
		// waiting; the idle timer restarts either way.
		if (force || (turbo_commands.Count != 0 && get_command_count("flush") == 0))
		{
			add_async_command("flush");
		}

		_last_request_time = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// For each stackable batched command that has a stack_&lt;command&gt; method, passes it each
	/// later stackable command with the same name. Later ones marked invalid are removed, and j--
	/// keeps the index on the element that moved into the freed slot.
	/// </summary>
	void stack_requests()
	{
		for(int i = 0; i < turbo_commands.Count; i++)
		{
			if(!turbo_commands[i].stackable) continue;
			
			var mi = _stack_type.GetMethod("stack_" + turbo_commands[i].command);
			if(mi == null) continue;

			for(int j = i + 1; j < turbo_commands.Count; j++)
			{
				if(!turbo_commands[j].stackable) continue;
				if(turbo_commands[i].command != turbo_commands[j].command) continue;

				mi.Invoke(_stack_type, new object[] { turbo_commands[i], turbo_commands[j] });
				
				if(turbo_commands[j].invalid)
				{
					turbo_commands.RemoveAt(j);
					commands_sended++;
					j--;
				}
			}
		}
	}

	/// <summary>
	/// Builds turbo[i][command], turbo[i][tm] and turbo[i][key] fields for the batch, then adds the
	/// request's own data, the command, the listener's data or the generic flag, and a sig; for
	/// example, a batched sell with id 5 gives turbo[0][command]=sell and turbo[0][id]=5.
	/// </summary>
	private WWWForm prepare_command(RequestData req)
	{
		stack_requests();
		
		
		var dataHash = new Hashtable();
		
		for(var i = 0; i < turbo_commands.Count; i++)
		{
			var rs_path = "turbo[" + i + "]";
			dataHash[rs_path + "[command]"] = turbo_commands[i].command;
			dataHash[rs_path + "[tm]"] = turbo_commands[i].execute_time;
			
			foreach (DictionaryEntry entry in turbo_commands[i].data)
			{
				dataHash[rs_path + "[" + entry.Key + "]"] = entry.Value.ToString();
			}
			
			commands_sended++;
		}
		
		// The batch is emptied here, before the send has even been tried.
		turbo_commands.Clear();
		
		if(req.data != null)
		{
			foreach(DictionaryEntry entry in req.data)
			{
				// A request key identical to a turbo field key overwrites that field.
				dataHash[entry.Key] = entry.Value;
			}
		}

		dataHash["command"] = req.command;
		

		if(!req.generic)
		{
			add_additional_request_data(dataHash);
		}
		else
		{
			dataHash["generic"] = true;
		}
		
		// A sig supplied by the caller is kept as it is.
		if(dataHash["sig"] == null)
		{
			dataHash["sig"] = calculate_hash(dataHash);
		}
		
		var www = new WWWForm();
		
		foreach (DictionaryEntry entry in dataHash)
		{
			// byte[] values go as file parts named after their key; all other values go as text.
			if(entry.Value is byte[])
			{
				www.AddBinaryData(entry.Key.ToString(), entry.Value as byte[], entry.Key.ToString());
			}
			else
			{
				www.AddField(entry.Key.ToString(), entry.Value.ToString());
			}
		}

		return www;
	}
		
	private string encode_to_64(string to_encode)
	{
		byte[] toEncodeAsBytes = ASCIIEncoding.ASCII.GetBytes(to_encode);
		string returnValue = Convert.ToBase64String(toEncodeAsBytes);
		return returnValue;
	}
	
	private string compute_MD5(string to_hash)
	{
		var bytes = UTF8Encoding.UTF8.GetBytes(to_hash);
		var hash = MD5.Create().ComputeHash(bytes);
		return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
	}
	
	private string calculate_hash(Hashtable data)
	{
		// Sorts keys ordinally, joins key=value pairs without separators and skips a "binary" key;
		// for example, {b:2, a:1} becomes "a=1b=2", which is hashed after a fixed prefix.
		var sorted_params = new SortedDictionary<string, string>(StringComparer.Ordinal);
		
		foreach (DictionaryEntry entry in data)
		{
			sorted_params.Add(entry.Key.ToString(), entry.Value.ToString());
		}
		
		var str = string.Empty;
		foreach (var param in sorted_params)
		{
			if(param.Key == "binary") continue;

			str += param.Key;
			str += "=";
			str += param.Value;
		}
		
		string magic_hash = compute_MD5( "REQUEST_SALT_PLACEHOLDER" + str);

		return magic_hash;
    }
		
	static string EscapeUnicode(string input)
    {
        var builder = new StringBuilder(input.Length);

        foreach (char ch in input)
        {
            if (ch <= 0x7f)
            {
                builder.Append(ch);
            }
            else
            {
                builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture,
                    "\\u{0:x4}", (int)ch);
            }

        }

        return builder.ToString();
    }

    public void disable()
    {
	    // Empties every list and clears the dispatcher; setting _disabled makes every later add
	    // call return without queuing.
	    enabled = false;
	    _current_request = null;
	    
	    request_queue.Clear();
	    turbo_commands.Clear();
	    requests_to_send.Clear();
	    
	    dispatcher.clear();
	    
	    _disabled = true;
    }
}
