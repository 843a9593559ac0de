/*
 * Object-attached GUI label that shows the localized "barrack_production_stopped" text, set on
 * init and again on each language update.
 */
using UnityEngine;

public class UnitProduceStoped : ObjectGuiElement 
{
    public UILabel text;

    public override void init(ObjectBase obj)
    {
        base.init(obj);
        update_language();
    }

    public override void update_language()
    {
        text.text = LanguageManager.get_key("barrack_production_stopped");
    }

}
