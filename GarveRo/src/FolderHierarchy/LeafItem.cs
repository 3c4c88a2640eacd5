/*
 * A leaf node of the named tree: it carries a fixed Content value, never has children, and follows
 * the same sibling-name rule as folders when renamed.
 */
using System.Collections.Generic;
using System.Linq;

namespace GarveRo.FolderHierarchy; 

public class LeafItem<T> : IHierarchyItem<T>, IHierarchyItem_Internal<T> {
    public T Content { get; }

    private string _name;
    private FolderItem<T> _parent;

    public bool IsFolder => false;

    public LeafItem(string name, T content) {
        Name = name;
        Content = content;
    }

    public string Name {
        get => _name;
        set {
            // As with folders, uniqueness is checked against siblings only once the leaf is
            // attached to a parent.
            if(Parent != null && value != _name)
                Parent.ValidateChildName(value);

            _name = value;
        }
    }

    public FolderItem<T> Parent => _parent;

    void IHierarchyItem_Internal<T>.SetParent(FolderItem<T> parent) => _parent = parent;


    public IEnumerable<IHierarchyItem<T>> Children => Enumerable.Empty<IHierarchyItem<T>>();
    public int ChildCount => 0;
}
