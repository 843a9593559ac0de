/*
 * Base class for tutorial steps: subclasses override start and optionally prepare, and keep their
 * hint in current_dialog for hide_current_dialog to close and clear. A lock flag starts set.
 */
using UnityEngine;

public class TutorialTask {
    protected BaseDialog current_dialog;
    protected bool is_locked = true;
    
    public TutorialTask() { }

    public virtual void start() { }

    public virtual void prepare(){}
    
    protected void hide_current_dialog(){
        if( (bool)current_dialog )
            current_dialog.close();
        current_dialog = null;
    }

    public override bool Equals( object obj ) {
        if( obj == null ) {
            return false;
        }
        if( this.GetType() != obj.GetType() ) {
            return false;
        }
        TutorialTask t = obj as TutorialTask;
        if( t==null )
            return false;
        // With the default ToString, which returns the type name, any two instances of the same
        // task class compare equal.
        return t.GetHashCode()== this.GetHashCode();
    }

    public override int GetHashCode() {
        return this.ToString().GetHashCode();
    }

    protected void Lock() {
        is_locked = true;
    }

    protected void Unlock() {
        is_locked = false;
    }

    public bool IsLocked{get{return is_locked;}}
}
