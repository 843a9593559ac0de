/*
 * Holds one wall-post image choice: its name, title and text, its wall text and title localized
 * through LanguageManager, and a table of photo records keyed by tag. The constructor localizes
 * the wall strings without arguments, and process_wall_text and process_wall_title localize them
 * again with format arguments. set_random_photo or set_photo_by_tag must run before photoUrl,
 * photoVkId or attachment, because those read the selected _current_photo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace socialapi {
public class WallPostImageType
{
  private string _name;
  private string _title;
  private string _text;
  private Hashtable _photos;
  private string _wall_text;
  private string _wall_title;
  private string _processed_wall_text;
  private string _processed_wall_title;
  private Hashtable _current_photo;
  
  public WallPostImageType(string name, string title, string text, string wall_text, string wall_title, Hashtable photos)
  {
    _name = name;
    
    _title = title;
    _text = text;

    _wall_text = wall_text;
    _processed_wall_text = LanguageManager.get_key(_wall_text);

    _wall_title = wall_title;
    _processed_wall_title = LanguageManager.get_key(_wall_title);

    _photos = photos;
  }
  
  public string name
  {
    get
    {
      return _name;
    }
  }
  
  /// <summary>
  /// Copies the keys into an array and picks an index with the integer Random.Range, whose upper
  /// bound is exclusive. With 3 photos the index is 0, 1 or 2. The table must not be empty.
  /// </summary>
  public void set_random_photo()
  {
    string[] keys = new string[_photos.Keys.Count];
    _photos.Keys.CopyTo(keys, 0);
    _current_photo = _photos[keys[UnityEngine.Random.Range(0, _photos.Keys.Count)]] as Hashtable;
  }

  public void set_photo_by_tag(string tag)
  {
    
    // An unknown tag leaves _current_photo null.
    _current_photo = _photos[tag] as Hashtable;
    
  }

  public void process_wall_text(params object[] prms)
  {
    _processed_wall_text = LanguageManager.get_key(_wall_text, prms);
  }

  public void process_wall_title(object[] prms)
  {
    _processed_wall_title = LanguageManager.get_key(_wall_title, prms);
  }

  public string title
  {
    get
    {
      return _title;
    }
  }

  public string photoUrl
  {
    get
    {
      return _current_photo["url"].ToString();
    }
  }

  /// <summary>
  /// Unlike url and id, the attachment key is optional, and it yields null when absent.
  /// </summary>
  public string attachment
  {
    get
    {
      return _current_photo.ContainsKey("attachment") ? _current_photo["attachment"].ToString() : null;
    }
  }
  
  public string photoVkId
  {
    get
    {
      return _current_photo["id"].ToString();
    }
  }

  public string text
  {
    get
    {
      return _text;
    }
  }

  public string wall_text
  {
    get
    {
      return _processed_wall_text;
    }
  }

  public string wall_title
  {
    get
    {
      return _processed_wall_title;
    }
  }
}
}
