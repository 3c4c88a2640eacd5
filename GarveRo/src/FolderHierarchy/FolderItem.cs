/*
 * A folder node in a tree of named items, where leaves carry content and folders hold ordered
 * children. Sibling names are kept unique: ValidateChildName runs when a child is added and when
 * an item that has a parent is renamed. Parent links are set only through the internal SetParent,
 * called by AddChild and RemoveChild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GarveRo.FolderHierarchy; 

public class FolderItem<T> : IHierarchyItem<T>, IHierarchyItem_Internal<T> {
    private string _name;
    private FolderItem<T> _parent;
    private List<IHierarchyItem<T>> _children = new();

    public FolderItem(string name) {
        Name = name;
    }
    public string Name {
        get => _name;
        // The check runs only when the item has a parent and the name really changes, so the
        // constructor and same-name assignments never throw.
        set {
            if(Parent != null && value != _name)
                Parent.ValidateChildName(value);

            _name = value;
        }
    }

    public bool IsFolder => true;
    public FolderItem<T> Parent => _parent;

    void IHierarchyItem_Internal<T>.SetParent(FolderItem<T> parent) => _parent = parent;


    public IEnumerable<IHierarchyItem<T>> Children => _children;
    public int ChildCount => _children.Count;

    public IHierarchyItem<T> GetDescendant(IEnumerable<string> path) {
        IHierarchyItem<T> item = this;
        // An empty path returns this folder. If a segment is missing, FirstOrDefault gives null,
        // and the next step fails the FolderItem test and returns null; a missing last segment
        // returns null directly.
        foreach(var part in path) {
            if(item is not FolderItem<T> folderItem) 
                return null;

            item = folderItem.Children.FirstOrDefault(n => n.Name == part);
        }

        return item;
    }

    public IHierarchyItem<T> GetChild(string name) 
        => _children.FirstOrDefault(item => item.Name == name);

    public void AddChild(IHierarchyItem<T> item, int? index = null) {
        // Validation comes before insertion, so a duplicate name throws and leaves the children
        // unchanged.
        ValidateChildName(item.Name);
        if(index != null)
            _children.Insert(index.Value, item);
        else
            _children.Add(item);
        ((IHierarchyItem_Internal<T>)item).SetParent(this);
    }
    internal void ValidateChildName(string name) {
        if(_children.Any(ch => ch.Name == name))
            throw new InvalidOperationException("An item named \"" + name + "\" already exists in this folder");
    }

    public void RemoveChild(string childName) {
        // Does nothing if no child has that name; otherwise it detaches the child and clears its
        // parent link.
        var child = GetChild(childName);
        if(child != null) {
            _children.Remove(child);
            ((IHierarchyItem_Internal<T>)child).SetParent(null);
        }
    }

    /// <summary>
    /// Compares by reference and returns -1 when the item is not a direct child.
    /// </summary>
    public int IndexOf(IHierarchyItem<T> item) {
        foreach(var i in Enumerable.Range(0, _children.Count))
            if(_children[i] == item)
                return i;

        return -1;
    }
}
