  /*
   * Shows one player's donation record in a grid of DonationUnitCell widgets, with the donor's
   * name and how long ago the donation was made. A fixed pool of SharedConfig.max_donate_cnt
   * hidden cells is built once, by whichever of Start or show runs first, and reused on every
   * show. show fills cells from the "units" list in order and hides the rest. If the name or time
   * is missing, the row switches to a "no data" state.
   */
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  
  
  public class UserDonationItem: BaseGuiElement
  {
      public UILabel user_name;  
      public UILabel time;
      public UIGrid items_container;
      public UISprite separator_1;
      public UISprite separator_2;
      
      public UILabel no_data;
      
      private List<DonationUnitCell> items = new List<DonationUnitCell>();
  
      public void Start()
      {
          no_data.text = LanguageManager.get_key("no_data");
          // This guard and the one in show stop the cell pool from being built twice.
          if (items.Count == 0)
              create_unit_cells();
      }
      
      private void create_unit_cells()
      {
          GameObject prefab = ResourcesManager.GetPrefab(unit_cell_prefab_path) as GameObject;
          for (int i = 0; i < SharedConfig.max_donate_cnt; i++)
          {
              GameObject cell = NGUITools.AddChild(items_container.gameObject, prefab);
              cell.name = i.ToString();
              var dcell = cell.GetComponent<DonationUnitCell>();
              dcell.hide();
              items.Add(dcell);
          }
          items_container.Reposition();
      }
  
      string unit_cell_prefab_path
      {
          get
          {
              return "UIItems/DonationUnitCell";
          }
      }
      
      
      /// <summary>
      /// Hides all content and shows only the no-data label; activate reverses this.
      /// </summary>
      public void deactivate()
      {
          user_name.gameObject.SetActive(false);
          time.gameObject.SetActive(false);
          items_container.gameObject.SetActive(false);
          separator_1.gameObject.SetActive(false);
          separator_2.gameObject.SetActive(false);
          no_data.gameObject.SetActive(true);
      }
      
      public void activate()
      {
          user_name.gameObject.SetActive(true);
          time.gameObject.SetActive(true);
          items_container.gameObject.SetActive(true);
          separator_1.gameObject.SetActive(true);
          separator_2.gameObject.SetActive(true);
          no_data.gameObject.SetActive(false);
      }
      
      public  void show(Hashtable donation_data)
      {
          activate();
          if (items.Count == 0)
              create_unit_cells();
          
          // A missing "units" key, or a value that is not an ArrayList, leaves every cell as it
          // was.
          ArrayList units = (!donation_data.ContainsKey("units"))? null: donation_data["units"] as ArrayList;
          if (units != null)
          {
              // The loop runs over cells, not units, so units past the pool size are ignored. With
              // 5 cells and 3 units, cells 0 to 2 are filled and cells 3 and 4 are hidden.
              for (int index = 0; index < items.Count; index++)
              {
                  if (units.Count > index)
                  {
                      items[index].show();
                      Hashtable item = units[index] as Hashtable;
                      // Going through ToString accepts both numeric and string values. Text that
                      // does not parse throws.
                      int level = int.Parse(item["lvl"].ToString());
                      int id = int.Parse(item["id"].ToString());
                      Baseclass unit_data = ObjectsList.get_by_id(id);
                      // An id that ObjectsList cannot resolve hides that cell instead of failing.
                      if (unit_data != null)
                          items[index].init(unit_data, level);
                      else
                          items[index].hide();
                  }
                  else
                  {
                      items[index].hide();
                  }
              }
          }
          
              
          // show has already called activate, so a missing name or time here switches the whole
          // row to the no-data state.
          if (!donation_data.ContainsKey("uname") || string.IsNullOrEmpty(donation_data["uname"] as string))
              deactivate();
          else
              user_name.text = donation_data["uname"] as string;
              
          if (!donation_data.ContainsKey("time") || donation_data["time"] == null)
              deactivate();
          else
              time.text = StringHelper.seconds_to_time(Config.scene.server_time - (int)donation_data["time"] , 2);
              
          // Regrids the container after cells were shown or hidden.
          items_container.Reposition();
      }
  }
