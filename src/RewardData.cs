/*
 * Maps action names to RewardAction entries that hold arrays of rolls. get_action returns null for
 * an unknown name or for a value that is not a RewardAction.
 */
using System.Collections;

public class RewardAction
{
    public RewardRoll[] rolls;

    public RewardAction(RewardRoll[] i_rolls)
    {
	rolls = i_rolls;
    }
}

public class RewardData
{
    private Hashtable _actions;
    
    public RewardData(Hashtable actions)
    {
		_actions = actions;
    }
    
    public RewardAction get_action(string action)
    {	
	if (!_actions.ContainsKey(action))
	    return null;
        else
	    return _actions[action] as RewardAction;
    }
}
