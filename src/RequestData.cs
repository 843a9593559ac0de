/*
 * Carries one server command with its data, its callbacks and the flags the request queue routes
 * it by. The constructor copies the data and turns null values into empty strings. skip calls
 * on_skip only while the request is still valid and then marks it invalid, so the callback runs at
 * most once. on_end_processing runs on_complete, then dispatches an event named after the command
 * on the owning queue.
 */
using System.Collections;


public class RequestData 
{
	public bool async = false;
	public bool invalid = false;
	public bool generic = false;
	public bool stackable = false;
	public bool is_in_turbo = false;
	public SimpleDelegate on_complete;
	public CommandDelegate on_skip;
	public bool is_urgent = false;

	public float delay = 0;
	
	public int execute_time{ get; set; }
	public string command{ get; set; }
	public Hashtable data{ get; set; }
	public RequestQueue query;

	public RequestData(string com, Hashtable dat, SimpleDelegate on_complete = null, CommandDelegate on_skip = null)
	{
		this.command = com;
		this.data = fix_command_data(dat);
		this.on_complete = on_complete;
		this.on_skip = on_skip;
	}
	
	private Hashtable fix_command_data(Hashtable dat)
	{
		Hashtable res = new Hashtable();
		
		if (dat == null) return res;
		
		foreach (DictionaryEntry entry in dat)
		{
			res[entry.Key] = entry.Value == null ? string.Empty : entry.Value;
		}
		
		return res;
	}
	
	public void skip()
	{
		if (!invalid && on_skip != null) on_skip.safe_invoke(this);
		invalid = true;
	}
	
	public void on_end_processing()
	{
		if(on_complete != null)
		{
			on_complete();
		}
		
		if(query != null)
		{
			query.dispatcher.dispatchEvent(new SimpleEvent(command));
		}
	}
}
