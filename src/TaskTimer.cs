/*
 * MonoBehaviour that fires three optional callbacks at quarter-, half- and whole-second intervals
 * from Update, and can run one callback after a delay through a coroutine. Start zeroes the
 * deadlines, so every callback fires on the first frame. Each next deadline counts from the
 * current Time.time, so a slow frame delays later ticks rather than firing missed ones.
 */
using UnityEngine;
using System.Collections;

public class TaskTimer: MonoBehaviour {
    public SimpleDelegate on_quater_second;
    public SimpleDelegate on_half_second;
    public SimpleDelegate on_full_second;

    private float _quater_timer;
    private float _half_timer;
    private float _full_timer;
    private float _corountime_timer;

	void Start () {
        _quater_timer = _half_timer = _full_timer = 0;
    }
	
	void Update () {
	    if(_quater_timer <= Time.time ){
            if( on_quater_second != null )
                on_quater_second();
            _quater_timer = Time.time + 0.25f;
        }
        if( _half_timer <= Time.time ) {
            if( on_half_second != null )
                on_half_second();
            _half_timer = Time.time + 0.5f;
        }
        if( _full_timer <= Time.time ) {
            if( on_full_second != null )
                on_full_second();
            _full_timer = Time.time + 1f;
        }
	}

    public void call_after( SimpleDelegate callback, float timeout ) {
        // The coroutine reads this field before its first yield, so each call waits its own
        // timeout.
        _corountime_timer = timeout;
        StartCoroutine( "corountine_call", callback );
    }

    IEnumerator corountine_call( SimpleDelegate callback ) {
        yield return new WaitForSeconds( _corountime_timer );
        callback();
    }
}
