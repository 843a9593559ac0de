/*
 * Shows the skill selection button only while the user can still attack and owns at least one unit
 * that has a skill and a positive count. Start only wires the click handler, so refresh must be
 * called for the button to show or hide.
 */
using System.Collections;
using UnityEngine;

public class AttackBottomPanel : BaseGuiElement
{
  public UIButtonMessage select_skills;

  public override void Start()
  {
    setup_button(select_skills, "on_select_skills", LanguageManager.get_key("select_skills"), "text");
  }

  public void refresh()
  {
    int available_units = 0;
    foreach (UserItem item in ItemsManager.all_units())
    {
      if (UpgradesManager.unit_has_any_skill(item) && item.count > 0)
        available_units++;
    }
    select_skills.gameObject.SetActive(!Config.current_user.attack_ended && Config.mode != StageMode.MODE_FRIEND_VIEW && !Config.current_user.attacking && UpgradesManager.has_any_skill() && available_units > 0);
  }

  void on_select_skills()
  {
    Hashtable hash = new Hashtable();
    hash["units"] = UnitsCapacityManager.get_available_units().ToArray();
    // A lifetime is passed to the dialog only when the user's view time is within the shared
    // player limit.
    bool view_time = Config.current_user.view_time <= SharedConfig.player_view_time;
    if(view_time)
      hash["lifetime"] = Config.current_user.view_time;
    SelectSkillsDialog.show_dialog(hash);
  }
}
