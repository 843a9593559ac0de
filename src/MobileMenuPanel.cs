/*
 * Dialog that deactivates itself on non-mobile platforms and starts normally only on mobile.
 */
using UnityEngine;

public class MobileMenuPanel : GenericBaseDialog<MobileMenuPanel>
{
    public override void Start()
    {
        if (!Config.is_mobile)
        {
            gameObject.SetActive(false);
        }
        else
        {
            base.Start();
        }
    }

}
