/*
 * Loads eight localized tips, shuffles them, and shows one every ten seconds, reshuffling once all
 * eight have been shown.
 */
using UnityEngine;

public class PreloaderTip : MonoBehaviour
{

	public UILabel text;
	private string[] tips;
	private float _update_interval;
	private int counter = 0;

	public void Start ()
	{
		tips = new string[8];
		for (int i = 1; i <= 8; i++) {
			tips [i - 1] = LanguageManager.get_key ("preloader_tip" + i);
		}
		shuffle (tips);
	}

	private void Update ()
	{
		if (Time.time > _update_interval) {
			text.text = "[ffffff]" + tips [counter];
			_update_interval = Time.time + 10f;
			counter++;
			if (counter >= tips.Length) {
				counter = 0;
				shuffle (tips);
			}
		}
	}
	
	private void shuffle (string[] tips)
	{
		for (int i = 0; i < tips.Length; i++) {
			string temp = tips [i];
			// Each slot swaps with a random slot at or after it, which is a Fisher–Yates shuffle.
			int randomIndex = Random.Range (i, tips.Length);
			tips [i] = tips [randomIndex];
			tips [randomIndex] = temp;
		}
	}
}
