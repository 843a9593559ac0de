/*
 * Fills a horizontal grid with one shop item per entry of the "content" array given to
 * init_dialog, using a prefab that subclasses supply through get_item_prefab. Start wires the
 * close, back and arrow buttons. init_dialog builds the items and may set scroll_amount so a
 * focused item comes into view. Update then moves the scroll bar toward that target each frame,
 * and the arrow buttons queue one-step scrolls through the same field.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;



public class ShopDialogBase<T>:GenericBaseDialog<T> where T:BaseDialog
{
	public UIButtonMessage	close_btn;
	public UIButtonMessage	back_btn;
	public UISprite back_btn_bg;
	public UILabel	title;

	public 	UILabel  	     gold;
	public 	UILabel  	     money;
	public  UIGrid 		     items_container;
	protected List<ShopDialogItem> _items;

	public 	UIButtonMessage  btn_left;
	public  UIButtonMessage  btn_right;
	public  UIScrollView	 view;
	/// <summary>
	/// Scroll bar fraction for one item step, e.g. 10 items with 4 visible gives 1/6.
	/// </summary>
	protected float 		 scroll_value;
	


	/// <summary>
	/// Scroll distance still to animate; its sign gives the direction, and zero means idle.
	/// </summary>
	protected float 		 scroll_amount;

	protected int content_count;
	private bool _hide_right_scroll;

	private static float scroll_speed=3.0f;

	/// <summary>
	/// Sets both the step size and the thresholds that show or hide the arrows.
	/// </summary>
	public virtual int ItemsVisible 
	{
		get { return 4;}
	}



	public override void Start()
	{		
		base.Start();
		setup_button(close_btn,"close_all");

		// The back button is wired only when another dialog lies beneath this one.
		if (Config.gui_manager.shown_dialog_count >1)
		{
			setup_button(back_btn,"back");
		}
		else if (back_btn_bg)
		{
			back_btn.gameObject.SetActive(false);
			back_btn_bg.gameObject.SetActive(false);
		}

		// Removes any tutorial arrow pointed at an item when the dialog closes.
		on_close += hide_hint_arrow;

		if (btn_left!=null && btn_right!=null)
		{
			setup_button(btn_left,"on_scroll_left");
			setup_button(btn_right,"on_scroll_right");
		}	
	}

	//---<Override>



	public override void init_dialog(Hashtable param)
	{		
		title.text = LanguageManager.get_key("bld_shop_dialog_title");
		
		_items = new List<ShopDialogItem>();

		
		GameObject item_prefab=get_item_prefab();

		if (param.ContainsKey("hide_back"))
		{
			back_btn.gameObject.SetActive(false);
			back_btn_bg.gameObject.SetActive(false);
		}
		
		if (param.ContainsKey("hide_close"))
		{
			close_btn.gameObject.SetActive(false);
		}

		object[] ar=param["content"] as object[];			

		if (ar==null)
		{
			return;
		}		
		if (ar!=null)
		{
			content_count=(param["content"] as object[]).Length;
			scroll_value=1.0f/(float)(content_count-ItemsVisible);

		}

		// The arrows are hidden unless there are more than twice ItemsVisible entries; e.g. 8
		// entries with 4 visible hides them.
		if (content_count*0.5f<=(float)ItemsVisible)
		{
			hide_arrow();
		}
		
		Baseclass focused=null;
		if (param.ContainsKey("focus"))
		{
			focused=param["focus"] as Baseclass;
		}		
		

		foreach (object element in ar) 
		{		
			GameObject itemGO = NGUITools.AddChild(items_container.gameObject, item_prefab);		
			ShopDialogItem item = itemGO.GetComponent<ShopDialogItem>();		
			item.wnd = this;		
			item.init(element);		
			_items.Add(item);
		}
		items_container.Reposition();
		refresh();
		if (focused!=null)
		{
			// ind counts children up to and including the focused one. If none match, it ends at
			// the child count.
			int ind=0;
			foreach (Transform child in items_container.transform)
			{
				ind++;
				ShopDialogItem item = child.GetComponent<ShopDialogItem>();
			
				if (item.isFocused(focused))
				{

					TutorialArraowManager.show_arrow_for(item.gameObject,0.0f,70.0f,-90.0f,2.0f);
					 break;
				}
			}
			float scroll_range=content_count-3;
			if (scroll_range>0)
			{
				// Target scroll fraction; e.g. the 6th of 10 items gives 3/7.
				scroll_amount=Mathf.Max(0,ind-3)/scroll_range;
			}
		}
	}
	//---</Override>

	void hide_hint_arrow(BaseDialog dlg=null)
	{
		TutorialArraowManager.hide_arrow();
	}
	public void  hide_arrow()
	{
		if (btn_left)
		{
			btn_left.gameObject.SetActive(false);
			btn_right.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// The base version returns null, so subclasses provide the item prefab.
	/// </summary>
	protected virtual GameObject get_item_prefab()
	{
		return null;
	}



	void back()
	{
		close();
	}
	
	public override void refresh()
	{
		
		money.text = StringHelper.format_cost(Config.app_user.money, " ");
		gold.text = StringHelper.format_cost(Config.app_user.gold, " ");
		if (_items!=null)
		{
			foreach(ShopDialogItem item in _items)
			{
				item.refresh();
			}		
		}
	}

	protected virtual void Update () 
	{
		if (scroll_amount!=0)
		{
			float val=scroll_speed*scroll_value*Mathf.Sign(scroll_amount)*Time.deltaTime;

			// The last step is clamped to the remaining amount so the scroll does not overshoot.
			if (Mathf.Abs(scroll_amount)-Mathf.Abs(val)<0) val=scroll_amount;
			view.horizontalScrollBar.value+=val;
			
			if ( view.horizontalScrollBar.value==1.0f ||  view.horizontalScrollBar.value==0 )
			{
				scroll_amount=0;
			}
			else
			{
				scroll_amount-=val;
			}
			
			// scroll_check reads real_value, so it is kept equal to value.
			view.horizontalScrollBar.real_value=view.horizontalScrollBar.value;

		}

		if (content_count*0.5f>=(float)ItemsVisible)
			scroll_check();

	}

	protected void scroll_check()
	{
		if (btn_right && btn_left)
		{
			if (view.horizontalScrollBar.real_value>=1.0f ) 
			{
				btn_right.gameObject.SetActive(false);
			}
			else if (view.shouldMoveHorizontally)
			{
				btn_right.gameObject.SetActive(true);
			}
			
			
			if (view.horizontalScrollBar.real_value< 0.01f ) 
			{
				btn_left.gameObject.SetActive(false);
			}
			else
			{
				btn_left.gameObject.SetActive(true);
			}
		}
	}

	public virtual void on_scroll_right()
	{		
		if (scroll_amount==0)
		{
			// rem is the distance past the last step boundary. The scroll goes to the next
			// boundary, or to the one after it when rem exceeds three quarters of a step. With
			// step 0.2 and value 0.35, it moves 0.05 to 0.4.
			float rem=(view.horizontalScrollBar.value%scroll_value);

			scroll_amount+=scroll_value+ ((rem>scroll_value*0.75f)?-rem+scroll_value:-rem);
		}
				
	}

	public virtual void on_scroll_left()
	{
		
		// Ignored while a scroll is running. Moves back to the current boundary, or one step
		// further back when already within a quarter step of it. With step 0.2 and value 0.42, it
		// lands on 0.2.
		if (scroll_amount==0)
		{	
			float rem=view.horizontalScrollBar.value%scroll_value;		
			scroll_amount-=(rem<scroll_value*0.25f)?scroll_value+rem:rem;
		}
	}

	public override bool IsFullScreen 
	{ 
		get { return true;}
	}	
}
