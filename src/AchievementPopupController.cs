/*
 * Queues quest popups and plays them one at a time. A static entry point looks up the quest by id
 * and enqueues it, then a three-phase tween sequence slides the container in, reveals stars for
 * the quest's position in its group, and slides the container out again. The _animating flag keeps
 * a second sequence from starting, so later quests wait in the queue. When phase three completes
 * it clears the flag and pulls the next quest, and an empty queue hides the object. Phase one
 * retries every second while Config.is_player_user() is false or a dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class AchievementPopupController :  BaseGuiElement 
{
	public Transform container;
	/// <summary>
	/// Assigned in Start, so show does nothing until this component has started.
	/// </summary>
	public static AchievementPopupController instance;
	
	public UILabel title;
	public UISprite star1;
	public UISprite star2;
	public UISprite star3;
    
    public GameObject star1_back;
    public GameObject star3_back;
    
    private static Vector3 OPENED_POSITION = new Vector3(0, 0, -5);
    private static Vector3 CLOSED_POSITION = new Vector3(-400, 0, -5);
    
    
    private QuestBase[]  _current_quest_group;
    private QuestBase _current_quest;
    
    private 
    Queue _queue;
    /// <summary>
    /// Set from dequeue until the slide-out tween completes; while it is set, try_start_next only
    /// leaves new quests in the queue.
    /// </summary>
    bool _animating;
	
	public override void Start () 
	{
		_queue = new Queue();
		instance = this;
        container.localPosition = CLOSED_POSITION;
        gameObject.SetActive(false);
	}

	public static void show(int quest_id)
	{
		// Calls made before Start assigns instance are dropped, not queued.
		if(instance)
			instance.internal_show(quest_id);
	}
	
	void internal_show(int quest_id)
	{
		QuestBase quest = QuestManager.get_quest_by_id(quest_id);
		if(quest == null)
		{
			Debug.LogWarning("Something goes wrong");
			return;
		}
		_queue.Enqueue(quest);
		try_start_next();
	}
	
	private void try_start_next()
	{
		if(_animating)
			return;
			
		if(_queue.Count == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		
		_animating = true;
		_current_quest		= _queue.Dequeue() as QuestBase;
		_current_quest_group 	= QuestManager.get_quests_by_group(_current_quest.group);
		
		// On a missing or empty group the flag is cleared without calling try_start_next again, so
		// any remaining queued quests wait for the next show call.
		if(_current_quest_group == null || _current_quest_group.Length == 0)
		{
			_animating = false;
			Debug.LogWarning("Something goes wrong");
			return;
		}
		
		title.text = LanguageManager.get_key(_current_quest.base_class.name);
		
		gameObject.SetActive(true);
		show_phase1();
		
		
	}

    void show_phase1()
    {
        if(!Config.is_player_user() || Config.gui_manager.get_current_dialog() != null)
        {
            // Invoke by method name retries after one second; _animating stays set meanwhile, so
            // new quests keep queuing behind this one.
            Invoke("show_phase1", 1);
            return;            
        }
        // A quest that is alone in its group shows only the middle star and hides the side star
        // backgrounds.
        if(_current_quest_group.Length == 1)
        {
            star1_back.SetActive(false);
            star3_back.SetActive(false);
        }
        else
        {
            star1_back.SetActive(true);
            star3_back.SetActive(true);
        }
        star1.cachedGameObject.SetActive(false);
        star2.cachedGameObject.SetActive(false);
        star3.cachedGameObject.SetActive(false);
        
        
        // Resets to the off-screen position before each slide-in, since a retried or repeated
        // popup may start from elsewhere.
        container.localPosition = CLOSED_POSITION;
		
		HOTween.To(container,0.5f,
					new TweenParms()
					.Ease(EaseType.EaseOutQuint)
					.NewProp("localPosition",OPENED_POSITION)
					.OnComplete(on_show_phase1_complete)
					);		
	}
	
	void on_show_phase1_complete()
	{
		show_phase2();
	}

    void play_star_animation(UISprite star, float delay = 0)
    {
        star.cachedTransform.localScale = Vector3.one * 2;
        star.alpha = 0;
        star.cachedGameObject.SetActive(true);

        HOTween.To(star.cachedTransform, 0.3f,
            new TweenParms()
            .Ease(EaseType.EaseInQuint)
            .NewProp("localScale", Vector3.one)
            .Delay(delay)
            );

        HOTween.To(star, 0.2f,
            new TweenParms()
            .Ease(EaseType.EaseInQuint)
            .NewProp("alpha", 1)
            .Delay(delay)
            );
    }
	
	void show_phase2()
	{
        if (_current_quest_group.Length == 1)
        {
            play_star_animation(star2);
        }
        else
        {
            UISprite[] stars = new UISprite[] { star1, star2, star3 };

            // Stars light in group order up to and including the current quest, each 0.2 s after
            // the previous one; the third quest of a three-quest group lights star1 at 0, star2 at
            // 0.2 and star3 at 0.4 s.
            for (int i = 0; i < _current_quest_group.Length; ++i)
            {
                play_star_animation(stars[i], 0.2f * i);
                if (_current_quest_group[i] == _current_quest)
                    break;
            }
        }

		// Phase three starts at once rather than after the star tweens; its 1 s delay covers them,
		// since the longest star finishes at 0.4 + 0.3 = 0.7 s.
		show_phase3();
	}
	
	void show_phase3()
	{
		HOTween.To(container,0.4f,
					new TweenParms()
					.Ease(EaseType.EaseOutQuint)
					.NewProp("localPosition",CLOSED_POSITION)
					.OnComplete(on_show_phase3_complete)
                    .Delay(1.0f)
					);		
	}
	void on_show_phase3_complete()
	{
		_animating = false;
		try_start_next();
	}
}
