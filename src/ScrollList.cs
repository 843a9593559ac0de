/*
 * A selectable list of (text, value) pairs that shows one entry at a time. Add stores each pair
 * and creates a matching UILabel child under the grid, so child order lines up with list order.
 * Next, Previous and both Select overloads change the current pair, then update hides every child
 * except the one at the selected index and repositions the grid. Reset removes the pairs and the
 * labels together.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIGrid))]
public class ScrollList : MonoBehaviour 
{
	public int font_size = 0;
	public int line_width = 0;
	
	public UIFont font;

	private Transform _transform;
	private List<KeyValuePair<string, System.Object>> _values = new List<KeyValuePair<string, System.Object>>();

	private Transform _cahed_transform 
	{
		get 
		{
			if (_transform == null) 
			{
				_transform = transform;
				
			}
			return _transform;
		}
	} 
	
	public List<KeyValuePair<string, System.Object>> Values
	{
		get { return _values; }
	}
	
	private KeyValuePair<string, System.Object> _current_element;
	public KeyValuePair<string, System.Object> CurrentElement
	{
		get { return _current_element; }
	}
	
	/// <summary>
	/// Gives -1 while the current pair is not in the list, for example before any selection.
	/// Because IndexOf compares both key and value, duplicate pairs always resolve to the first
	/// one.
	/// </summary>
	public int selected_index 
	{
		get { return _values.IndexOf(_current_element); }
	}
	
	public void Add(string text, System.Object val)
	{
		KeyValuePair<string, System.Object> element = new KeyValuePair<string, System.Object> (text, val);
		_values.Add(element);
		
		UIGrid grid = this.gameObject.GetComponent<UIGrid>();
		
		UILabel label = NGUITools.AddWidget<UILabel>(grid.gameObject);
		label.bitmapFont = font;
		label.text = element.Key;
		label.fontSize = font_size;
		label.width = line_width;
		label.effectStyle = UILabel.Effect.Shadow;
	}
	
	/// <summary>
	/// From -1, the non-cyclic branch moves to index 0 when the list has items. On an empty list
	/// neither branch runs, so nothing changes.
	/// </summary>
	public KeyValuePair<string, System.Object> Next(bool is_ciclical)
	{
		if (is_ciclical && selected_index == _values.Count - 1 && selected_index > -1)
		{
			_current_element = _values[0];
		}
		else if (selected_index < _values.Count - 1)
		{
			_current_element = _values[selected_index + 1];
		}
		
		update();
		
		return _current_element;		
	}
	
	/// <summary>
	/// The child at position i stands for _values[i], so this only works while labels are added
	/// solely through Add.
	/// </summary>
	private void update()
	{
		for (int i = 0; i < _cahed_transform.childCount; i++)
			_cahed_transform.GetChild(i).gameObject.SetActive(i == selected_index);
		gameObject.GetComponent<UIGrid>().Reposition(); 
	}
	
	/// <summary>
	/// From -1, or at index 0 without wrapping, the selection stays as it is.
	/// </summary>
	public KeyValuePair<string, System.Object> Previous(bool is_ciclical)
	{
		if (is_ciclical && selected_index == 0)
		{
			_current_element = _values[_values.Count - 1];
		}
		else if (selected_index > 0)
		{
			_current_element = _values[selected_index - 1];
		}
		
		update();
		
		return _current_element;
	}
	
	public KeyValuePair<string, System.Object> Next()
	{
		return Next(false);
	}
	
	public KeyValuePair<string, System.Object> Previous()
	{
		return Previous(false);
	}

	public void Reset()
	{
		_values.Clear();
		for (int i = _cahed_transform.childCount - 1; i >= 0; i--)
		{
			Transform child = _cahed_transform.GetChild(i);
			// Unity destroys objects only at the end of the frame, so the child is detached first
			// to keep Reposition from laying it out.
			child.parent = null;
			Destroy(child.gameObject);
		}
		gameObject.GetComponent<UIGrid>().Reposition(); 
	}
	
	public System.Object Get()
	{
		return _current_element;
	}

	/// <summary>
	/// An out-of-range index throws inside the try, and the catch leaves the selection unchanged.
	/// </summary>
	public void Select(int index)
	{
		try
		{
			_current_element = _values[index];
			update();
		}
		catch {}
	}
	
	public void Select(string val)
	{
		foreach (var element in _values)
		{
			if (element.Key == val)
			{
				_current_element = element;
				break;
			}
		}
		update();
	}
}
