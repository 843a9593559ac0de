/*
 * Links a Baseclass to its Transform on the field; add_shadow parents a shadow prefab under that
 * transform, sizes it from the class's _shadow_size and hides it on low quality.
 */
using UnityEngine;

public class CampUnit
{
    public Baseclass baseclass;
	public Transform field_object;
	public GameObject _shadow;

    public CampUnit(Baseclass baseclass, Transform field_object)
    {
        this.baseclass = baseclass;
		this.field_object = field_object;
    }
	
	public void add_shadow()
	{
		_shadow = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/shadow");
        _shadow.transform.parent = field_object.transform;	
        _shadow.transform.localPosition = Vector3.up * 0.1f;
		// Scale on x and z is twice _shadow_size.
		_shadow.transform.localScale = new Vector3(baseclass.get_param<float>("_shadow_size") * 2f, 1f, baseclass.get_param<float>("_shadow_size") * 2f);
		
		if(QualityManager.current_quality == QUALITY.LOW)
		  _shadow.SetActive(false);
	}
}
