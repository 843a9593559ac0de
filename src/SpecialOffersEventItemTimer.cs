/*
 * Shows the countdown of the soonest-ending action, checking every half second. The timer is
 * hidden when nothing is running or when the end is a week (604800 s) or more away.
 */
using UnityEngine;

public class SpecialOffersEventItemTimer : MonoBehaviour
{
    public UILabel label;
    public GameObject timer_container;
    float _update_timer = 0;

    private void Update()
    {
        if (_update_timer < Time.time)
        {
            int temp = Singleton<ActionsManager>.Instance.action_min_end_time_in_sec();
            if (temp > 0 && temp < 604800)
            {
                timer_container.SetActive(true);
                label.text = StringHelper.seconds_to_time(temp, 3, true);
            }
            else
                timer_container.SetActive(false);

            _update_timer = Time.time + 0.5f;
        }
    }
}
