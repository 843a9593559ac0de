/*
 * Carries one labelled line of a skill description. Its type picks a bracketed colour tag from a
 * static table unless an explicit prefix overrides it.
 */
using System.Collections.Generic;

public class SkillDescriptionParameter
{
	public enum ParameterType
	{
		Netural,
		Positive,
		Negative
	}

	public static Dictionary<ParameterType, string> parameter_color;

	private string colorPrefix;

	public string name
	{
		get;
		set;
	}

	public string value
	{
		get;
		set;
	}

	public ParameterType type
	{
		get;
		set;
	}

	public bool hide
	{
		get;
		set;
	}

	public string color_prefix
	{
		get
		{
			// A null or empty prefix falls back to the table; all three enum values are in the
			// table, so the lookup finds a key.
			return (!string.IsNullOrEmpty(colorPrefix)) ? colorPrefix : parameter_color[type];
		}
		set
		{
			colorPrefix = value;
		}
	}

	static SkillDescriptionParameter()
	{
		Dictionary<ParameterType, string> dictionary = new Dictionary<ParameterType, string>();
		dictionary.Add(ParameterType.Netural, "[FFFFFF]");
		dictionary.Add(ParameterType.Positive, "[48FF00]");
		dictionary.Add(ParameterType.Negative, "[FF0000]");
		parameter_color = dictionary;
	}

	public SkillDescriptionParameter(string name, string value = "", ParameterType type = ParameterType.Netural, bool hide = false)
	{
		this.name = name;
		this.value = value;
		this.type = type;
		this.hide = hide;
	}

	/// <summary>
	/// Leaves name and value null, type Netural and hide false.
	/// </summary>
	public SkillDescriptionParameter()
	{
	}
}
