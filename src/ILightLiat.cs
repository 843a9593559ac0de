/// <summary>
/// List nodes remove themselves; items link to nodes and unlink from one node or all.
/// </summary>
public interface ILightListNode
{
    void RemoveNodeFromList();
};

public interface ILightListItem
{
    void AddItemToList(ILightListNode node);
    void RemoveItemFromAllLists();
    void RemoveNodeLinkFromItem(ILightListNode node);
};
