/*
 * Lays out daily quest chain items in a row to the right of a title label and draws the sprites
 * that join them: a chain link between neighbours, vertical separator lines and a top border
 * running from the title. add_chain_item parents each item to the grid. build_grid then positions
 * the items and creates the sprites, so it must run after all items are added. Every call adds new
 * link, line and border sprites to this object. refresh updates the title count and asks each item
 * to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyQuestsGrid : BaseGuiElement
{
    public UILabel title;
    private List<DailyQuestChainItem> items = new List<DailyQuestChainItem>();

    public void build_grid()
    {
        update_title();

        // Right edge of the title in grid space; the border width below is measured from it.
        var title_x = Mathf.FloorToInt(title.cachedTransform.localPosition.x) + title.width;
        var left_margin = 20;
        var gap = 44;
        // Starts at the margin minus the title's right edge, so after the loop it equals the last
        // link's x minus title_x. Example: a title at x -100 that is 80 wide gives title_x -20 and
        // width 40. Two 100-wide items put the link at 142 and end with width 40 + 144 - 22 = 162,
        // so the border starting at x -18 reaches 144.
        var width = left_margin - title_x;

        var start_x = left_margin;
        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];
            // Items are centred, so each item's left edge lands on start_x.
            item.cachedTransform.localPosition = new Vector3(start_x + (item.width / 2), 0);
            start_x += item.width + gap;

            if (i < items.Count - 1)
            {
                // The link sits in the middle of the 44-unit gap after each item except the last.
                create_chain_link(start_x - gap / 2, 0);
                width += item.width + gap;
            }

            // This depends on the configured chain order length, not on items.Count; with four
            // chains, lines follow only items 0 and 1.
            if (i < SharedConfig.quest_chains_order.Length - 2)
                create_vertical_line(start_x - gap / 2, (int)title.cachedTransform.localPosition.y, 46);
        }
        width -= gap / 2;

        create_top_border_line(width, 46);
    }

    public void add_chain_item(DailyQuestChainItem item)
    {
        items.Add(item);
        item.cachedTransform.parent = cachedTransform;
        item.cachedTransform.localScale = Vector3.one;
    }

    public void create_top_border_line(int width, int height)
    {
        var top_border = NGUITools.AddSprite(gameObject, Config.gui_manager.gui_atlas, border_corner_sprite);
        top_border.pivot = UIWidget.Pivot.TopLeft;
        top_border.SetRect(
            title.cachedTransform.localPosition.x + title.width + 2,
            title.cachedTransform.localPosition.y - height,
            width,
            height
        );
        top_border.flip = UISprite.Flip.Horizontally;
    }

    public void create_vertical_line(int x, int y, int height)
    {
        var line = NGUITools.AddSprite(gameObject, Config.gui_manager.gui_atlas, border_line_sprite);
        line.pivot = UIWidget.Pivot.TopLeft;
        line.SetRect(x, y - height, 4, height);
    }

    public void create_chain_link(int x, int y)
    {
        var line = NGUITools.AddSprite(gameObject, Config.gui_manager.gui_atlas, border_link_sprite);
        line.MakePixelPerfect();
        line.cachedTransform.localPosition = new Vector3(x, y);
    }

    private string border_line_sprite { get { return "quests_chain_border_line"; } }
    private string border_corner_sprite { get { return "quests_chain_border_corner_rounded"; } }
    private string border_link_sprite { get { return "quests_chain_link"; } }

    public void refresh()
    {
        update_title();
        for (int i = 0; i < items.Count; i++)
            items[i].refresh();
    }

    private void update_title()
    {
        var count = QuestManager.get_quests_count(QuestManager.QuestType.DailyQuest);
        var max_count = QuestManager.max_daily_quests_number;
        title.text = LanguageManager.get_key("daily_quests_dialog_grid_title", count, max_count);
    }
}
