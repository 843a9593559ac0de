using UnityEngine;

public class BaseGuiPanel : BaseGuiElement {    
    
    
    /**
     * @see BaseGuiElement.Start()
     */
    public sealed override void Start() {
        base.Start();
    }

    /**
     * Called after instantiating prefab. 
     * Inherited classes can override this method and set variables values.
     */
    public virtual void init_panel() {
    }
}
