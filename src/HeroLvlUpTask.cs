/// <summary>
/// Opens the hero info dialog for the given hero, points an arrow at its buy button, highlights the
/// button, hides the ancient-power button and shows a hint on the right. The task ends as soon as
/// the player clicks level-up or closes the info dialog. end_task then closes the hint, clears the
/// arrow and highlight, unhooks both info-dialog events and restores the home GUI. start must run
/// before end_task or have_enough_money_to_lvl_up_hero, because both read info_dialog.
/// </summary>
public class HeroLvlUpTask : TutorialTask
{
    private HeroInfoDialog info_dialog;
    private HeroItem       hero_to_show;

    public HeroLvlUpTask(HeroItem hero)
    {
        hero_to_show = hero;
    }


    override public void start()
    {
        // The info dialog opens first because the event hooks, arrow and highlight below all
        // reference its buttons.
        info_dialog = GenericBaseDialog<HeroInfoDialog>.show_dialog(new System.Collections.Hashtable() {
            {"baseclass", hero_to_show.BaseClass}, 
            {"heroitem", hero_to_show}, 
            {"available", true}
        });

        Config.request_queue.add_queued_command("update_tutorial_flag", new System.Collections.Hashtable() { { "tutorial_flag", "tutorial_lvl_up_hero_flag" } });
        Config.app_user.tutorial_flag |= SharedConfig.tutorial_lvl_up_hero_flag;
        TutorialManager.toggle_home_gui(false);

        info_dialog.on_close += on_dialog_closed;
        info_dialog.on_lvl_up_clicked += on_lvl_up_callback;
       
        TutorialArraowManager.show_arrow_for(info_dialog.buy_btn.gameObject, 0, 30, -90);
        TutorialManager.highlight_object(info_dialog.buy_btn.gameObject, new UnityEngine.Rect(0,0,300, 250));

        // Only hidden here. end_task never turns it back on.
        info_dialog.btn_AncientPower.gameObject.SetActive(false);
        current_dialog = GenericBaseDialog<NotifyDialog>.show_dialog(new System.Collections.Hashtable()
                                                                    {
                                                                        { "text", LanguageManager.get_key("tutorial_lvl_up_hero_text") },
                                                                        { "side", UIAnchor.Side.Right },
                                                                        { "animate" , true},
                                                                        { "margin", new UnityEngine.Vector3(-126, 0)},
                                                                        { "no_lock" , true},
                                                                        { "voice" , "dialogs/{0}/other_{0}:hero_levelup_task_female_{0}" },
                                                                    }
                                                            );
    }


    /// <summary>
    /// Looks up the hero's upgrade costs and reads the drop for key "create_" + (Level - 1). For
    /// example, a level 3 hero uses "create_2". The money entry is negated before comparing, so a
    /// stored -500 requires money strictly above 500. Equal money gives false.
    /// </summary>
    public bool have_enough_money_to_lvl_up_hero
    {
        get
        {
            // Reads the hero the dialog currently shows, not hero_to_show, and gives false when
            // there is none.
            HeroItem hero = info_dialog.hero;
            if (hero == null)
                return false;

            UpgradeBaseclass hero_upgrade_bc  = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(hero.BaseClass.upgrade_id);
            System.Collections.Hashtable costs = Config.reward_manager.get_drop("create_" + (hero.Level - 1), hero_upgrade_bc.costs, 1f);
            return ( (long)Config.app_user.money > - ((int)costs["money"]) );
        }
    }

    private void on_lvl_up_callback()
    {
        end_task();
    }

    private void on_dialog_closed(BaseDialog dlg)
    {
        end_task();
    }
    
    /// <summary>
    /// Runs from either the level-up click or the dialog closing. Both handlers are removed here,
    /// so only the first of those events reaches this method.
    /// </summary>
    private void end_task()
    {
        if (current_dialog != null)
        {
            current_dialog.close();
        }
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        info_dialog.on_lvl_up_clicked  -= on_lvl_up_callback;
        info_dialog.on_close  -= on_dialog_closed;

        TutorialArraowManager.hide_arrow();
        TutorialManager.toggle_home_gui(true);
        TutorialManager.end_single_task(this);
    }
}
