/*
 * Draws a progress bar by mapping a fraction to a sprite width from 20 to 119, and shows a time
 * label beside it.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class ObjectProgress : ObjectGuiElement {

	public UISprite progress;	
	public UILabel  time;

    private static int PROGRESS_MIN = 20;
    private static int PROGRESS_MAX = 119;

    public void update_progress(float percents, string time_text) {
        if (percents < 0) percents = 0;

        // Example: 0.5 gives 20 + 99*0.5 = 69.5, which rounds to 70. Negative input is raised to
        // 0, giving 20.
        this.progress.width = Mathf.RoundToInt(PROGRESS_MIN + (PROGRESS_MAX - PROGRESS_MIN) * percents);
		
		this.time.text = time_text;
	}
}
