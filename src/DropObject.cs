/*
 * A dropped item holding a Baseclass and quantity set by init: drop_from lifts it two units above
 * a point, attaches a GUI and throws it up and sideways, and one second later Update calls pick,
 * which calls the GUI's fly_to_inventory and destroys the object.
 */
using UnityEngine;

public class DropObject : MonoBehaviour
{
	Transform _cached_transform;
	Baseclass _baseclass;
	int _quantity;

	DropObjectGui _drop_gui;

	float _auto_pick_timer;
	
	void OnEnable()
	{
		_cached_transform = transform;
		// MaxValue keeps Update from picking before drop_from sets a real deadline.
		_auto_pick_timer = float.MaxValue;
	}

	void Update()
	{
		if (_auto_pick_timer < Time.time)
			pick();
	}

	public void drop_from(Vector3 position)
	{
		_cached_transform.position = position + Vector3.up * 2;

		_drop_gui = Config.gui_manager.add_object_gui(transform, "UIItems/Drop/default") as DropObjectGui;
		_drop_gui.obj = this;

		rigidbody.velocity = Vector3.up * 50 + (Vector3.right + Vector3.back).normalized * Random.Range(-15f, 15f);

		_auto_pick_timer = Time.time + 1;
	}

	public void init(Baseclass baseclass, int quantity)
	{
		_quantity = quantity;
		_baseclass = baseclass;
	}

	public Baseclass baseclass
	{
		get { return _baseclass; }
	}
	
	public int quantity
	{
		get { return _quantity; }
	}

	public void pick()
	{
		_drop_gui.fly_to_inventory();
		Destroy(gameObject);
		
	}
}
