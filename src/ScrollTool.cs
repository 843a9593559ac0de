/*
 * Casts a scroll during an attack. init reads the scroll's target type, safe zone check and skill
 * id. A click that was not a drag spends the scroll and applies its skill through a temporary
 * dummy object at the target or the pressed cell. Mouse down stores the press position and clears
 * the drag flag, and any process_move sets it, so the click that ends a drag is ignored.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScrollTool : BaseTool
{
	/// <summary>
	/// Single needs a valid object under the press; AOE and summon skills accept any cell.
	/// </summary>
	public enum Target
	{
		None = 0,
		Single = 1,
		AOE = 2,
	}
	
	
	
	protected Baseclass scroll;
	protected SkillBase skill;
	protected Target scroll_target;
	
	ObjectBase current_object;
		
	protected float _x;
	protected float _y;
	private bool drag;
	
	#region cursor
	protected Transform _cursor;
	protected Material _cursor_material;
	#endregion
	
	protected bool is_scroll_countless;
	protected bool check_safe_zone;
	protected UserItem _user_item;
	
	
	public override void init (Baseclass sub_tool, Hashtable prms = null)
	{
		scroll = sub_tool;
		
		
		is_scroll_countless = Singleton<ScrollManager>.Instance.is_countless_scroll(scroll);
		
		// prms must hold a "user_item" entry, so init needs a non-null table.
		_user_item = prms["user_item"] as UserItem;
		
	
		// Parsed without regard to case, so "aoe" gives AOE; a missing or empty value means
		// Single.
		string sc = scroll.get_param<string>("_target");
		if (!string.IsNullOrEmpty(sc))
			scroll_target = (Target)Enum.Parse(scroll_target.GetType(), sc, true);
		else
			scroll_target = Target.Single;


		check_safe_zone = scroll.get_param<bool>("_check_safe_zone", false);
		

		int skill_class = scroll.get_param<int>("_skill");
		skill = SkillsList.get_by_id(skill_class).get_new_class_instance() as SkillBase;
		
		if (is_scroll_countless)
		{
			if (Singleton<ScrollManager>.Instance.cooldown_active(scroll.get_param<int>("_static_id")))
				return;
		}

		drag = false;
	}
	

	public override void process_click(float x, float y)
	{
		if (!Config.field.can_place_scroll(x, y))
			return;
		
		if (drag)
		{
			drag = false;
			return;
		}
			
		// A result of 1 means the cell is inside the safe zone, so the cast is refused and the
		// zone fades in.
		if (check_safe_zone && Config.safe_zone_manager.contains((int) x, (int) y) == 1)
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("attack_to_close"));
			Config.safe_zone_manager.start_fade();
			
			return;
		}
		
		// Scrolls are cast only when the player is not on their own base.
		if (!Config.is_player_user())
		{
			
			
			// The lookup uses the press position stored in _x and _y, not the click position;
			// summon skills get no target object.
			ObjectBase obj = skill is SummonSkill ? null : Config.field.get_object_at((int)_x, (int)_y, true);	
			
			if (is_valid_target(obj))
			{
				start_attack();
				
				use_scroll();
					
				use_scroll_skill(obj);
				
				Config.gui_manager.attack_units_panel.refresh();

				MonoSingleton<AttackManager>.Instance.AddAttackScroll(scroll.class_id);
				

			}
		}
	}

	protected void use_scroll_skill(ObjectBase obj)
	{
		DummyObject target_obj = ObjectBase.class_baseclass_from_name("DummyObject").get_new_instance() as DummyObject;
		
		// A Single target with an object uses that object's world position; otherwise the pressed
		// cell is used, or a fixed cell during tutorial Task5.
		if (scroll_target == Target.Single && obj)
			target_obj.set_world_position(obj.object_transform.position.x, obj.object_transform.position.z);
		else
		{
			if (TutorialManager.current_task != null && TutorialManager.current_task is Task5)
				target_obj.set_position(19,24);
			else
				target_obj.set_position(_x, _y);
		}

		target_obj.init();

		Config.field.add_unit_object(target_obj, AddObjectDlag.FORCE_ADD);

		// The duration is parsed from its string form; without it, LifeTime is 3.
		if (scroll.get_param<object>("_duration") != null)
			target_obj.LifeTime = float.Parse(scroll.get_param<object>("_duration").ToString());
		else
			target_obj.LifeTime = 3f;

		target_obj.use_skill(skill.base_class.get_new_class_instance() as SkillBase, obj);
	}

	protected void start_attack()
	{
		MonoSingleton<AttackManager>.Instance.check_attack();
	}

	
	public override void process_mouse_down(float x, float y)
	{
		_x = x;
		_y = y;
		drag = false;
	}
	
	public override void process_move(int x, int y)
	{
		drag = true;
	}
	
	public override void process_float_move(float x, float y)
	{
		if (_cursor)
		{
			
			_cursor.transform.position = new Vector3(x, 0.0f, y);
		}
	}
	
	protected bool is_valid_target(ObjectBase obj)
	{
		// The target type must share at least one bit with the object's mask, e.g. a mask of 2 and
		// a target of 3 give 2 & 3 = 2, which passes.
		return scroll_target == Target.AOE || skill is SummonSkill || (obj != null && !obj.is_dead && ((obj.object_mask(0) & skill.target) > 0));
	}
	
	/// <summary>
	/// False when the scroll has no positive countdown; otherwise true if either queue already
	/// holds remove_scroll_cooldown for this class id.
	/// </summary>
	protected bool ShouldQueueScrollUse
	{
		get
		{
			// Если у страницы нет таймера то не ставим в очередь, используем если возможно
			if (scroll.get_param<float>("_countdown", 0f) <= 0)
			{
				return false;	
			}
			bool result = false;
			
			// Проверяем что команды для данной страницы нет в очередях
			Config.request_queue.with_commands("remove_scroll_cooldown",
				(RequestData command) =>
				{
					int item_id = (int)command.data["item_id"];
					if (item_id == scroll.class_id)
					{
						result = true;
					}
				}
			);
			
			Config.request_queue.with_turbo_commands("remove_scroll_cooldown",
                (RequestData command) =>
                {
					int item_id = (int)command.data["item_id"];
					
					if (item_id == scroll.class_id)
					{
						result = true;
					}
	            }
            );
			
			return result;
		}
	}
	
	protected void use_scroll()
	{
		if (Config.mode == StageMode.MODE_FRIEND_TRAINING)
		{
			// In friend training the item is only marked as used.
			_user_item.fake_used = true;
		}
		
		if (ShouldQueueScrollUse)
		{
			Config.request_queue.add_queued_command("use_item",
	            new Hashtable
	            {
	                {"item_id", scroll.class_id },
	            } 
	        );
		}
		else
		{
			Config.request_queue.add_stackable_command("use_item",
	            new Hashtable
	            {
	                {"item_id", scroll.class_id },
	            } 
	        );
		}
		
       
	}
}
