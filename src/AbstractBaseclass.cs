using System;
using System.Collections;

/// <summary>
/// One static data record (object, skill, upgrade or quest): its C# class and its parsed table.
/// The item name is the class name unless the table gives "_item_name"; the id is "_class_id".
/// </summary>
public class AbstractBaseclass
{
	protected Type _class_type;
	Hashtable _data;

	public AbstractBaseclass(Type class_type, Hashtable data)
	{
		_class_type = class_type;
		_data = data;
	}

	public int class_id { get { return get_param<int>("_class_id", 0); } }

	public string item_name { get { return get_param<string>("_item_name", _class_type == null ? null : _class_type.Name); } }

	public bool contains(string key)
	{
		return _data.ContainsKey(key);
	}

	public object get_raw_param(string key)
	{
		return _data[key];
	}

	public T get_param<T>(string key)
	{
		return get_param<T>(key, default(T));
	}

	/// <summary>
	/// An A/B value gives the user's group line. Numbers are converted to the asked type.
	/// </summary>
	public T get_param<T>(string key, T def)
	{
		object v = _data[key];
		if (v is ABValueGroup) v = (v as ABValueGroup).value(Config.app_user == null ? null : Config.app_user.ab_group);
		if (v == null) return def;
		if (v is T) return (T)v;
		// Empty arrays stay ArrayLists after parsing.
		if (v is ArrayList && typeof(T).IsArray) return (T)(object)(v as ArrayList).ToArray(typeof(T).GetElementType());
		return (T)Convert.ChangeType(v, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
	}

	public void set_param(string key, object value)
	{
		_data[key] = value;
	}

	public object get_new_class_instance()
	{
		return Activator.CreateInstance(_class_type);
	}
}
