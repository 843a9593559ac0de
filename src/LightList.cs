using System;
using UnityEngine;

// Fast list structure with O(1) for item removal
// Difference from native List is that LightListNode list stored in item (ILightListItem)
// So item return list where it placed from itl item remover
// So item can be in one list only
// Usefull for mass operations with position update and checking item to use spatial hashing
// Required ILightListItem interface for item implementation

public class LightListNode<T> : ILightListNode where T : ILightListItem
{
    public LightListNode<T> Next;
    public LightListNode<T> Previous;
    public T Item;
    LightList<T> _list;

    public LightListNode(T item, LightList<T> list)
    {
        Item = item;
        _list = list;
    }

    /// <summary>
    /// Lets an item remove itself without knowing which list holds it.
    /// </summary>
    public void RemoveNodeFromList()
    {
        _list.Remove(this);
    }
}

public class LightList<T> where T : ILightListItem
{
    public LightListNode<T> First;
    public int Count;

    public LightList()
    {
    }

    /// <summary>
    /// Items drop their node links before the chain is discarded, or they would still point into
    /// this list.
    /// </summary>
    public void Clear()
    {
        this.ClearItemsLinks();
        this.First = null;
        this.Count = 0;
    }

    /// <summary>
    /// Inserts at the head in O(1), so walking from First gives the newest items first. The item
    /// gets its node so it can later remove itself.
    /// </summary>
    public void Add(T item)
    {
        LightListNode<T> node = new LightListNode<T>(item, this);
        item.AddItemToList(node);

        if (this.First != null)
        {
            this.First.Previous = node;
            node.Next = this.First;
        }
        this.First = node;
        this.Count++;
    }

    /// <summary>
    /// Count drops on every call, so each node must be removed only once. The node's own Next and
    /// Previous stay as they were.
    /// </summary>
    public void Remove(LightListNode<T> node)
    {
        if (this.Count <= 0 || node == null) return;

        if (node == this.First) this.First = node.Next;
        else if (node.Next != null)
        {
            node.Previous.Next = node.Next;
            node.Next.Previous = node.Previous;
        }
        else node.Previous.Next = null;

        this.Count--;
    }

    public void ClearItemsLinks()
    {
        if (this.Count <= 0) return;

        for (LightListNode<T> node = this.First; node != null; node = node.Next)
        {
            if (node.Item != null)
            {
                node.Item.RemoveNodeLinkFromItem(node);
            }
        }
    }

    /// <summary>
    /// The finalizer also drops item links, but only when garbage collection runs.
    /// </summary>
    ~LightList()
    {
        this.ClearItemsLinks();
    }
}
