/*
 * Extension helpers that climb Parent links (path, root, index among siblings) or descend Children
 * (all descendants) for any hierarchy item.
 */
namespace GarveRo.FolderHierarchy; 

public static class HierarchyItemExt {
    /// <summary>
    /// Example: root "R" with folder "A" holding "b" gives ["A","b"] for b, or ["R","A","b"] with
    /// includeRoot; an item with no parent gives an empty list unless includeRoot is set.
    /// </summary>
    public static IEnumerable<string> GetPath<T>(this IHierarchyItem<T> item, bool includeRoot = false) {
        List<string> path = new();
        var i = item;
        while(i.Parent != null) {
            path.Insert(0, i.Name);
            i = i.Parent;
        }
        if(includeRoot)
            path.Insert(0, i.Name);

        return path;
    }

    public static IHierarchyItem<T> GetRoot<T>(this IHierarchyItem<T> item) {
        while(item.Parent != null)
            item = item.Parent;

        return item;
    }

    /// <summary>
    /// Depth-first and pre-order, lazily yielded; the starting item itself is not included.
    /// </summary>
    public static IEnumerable<IHierarchyItem<T>> AllDescendants<T>(this IHierarchyItem<T> item) {
        foreach(var child in item.Children) {
            yield return child;
            foreach(var d in child.AllDescendants())
                yield return d;
        }
    }

    public static int GetIndex<T>(this IHierarchyItem<T> item) {
        var parent = item.Parent;
        // A root has no position among siblings, so asking for its index throws.
        if(parent == null)
            throw new InvalidOperationException("This item has no parent, and thus no index");
        var siblings = parent.Children.ToArray();
        foreach(var i in Enumerable.Range(0, siblings.Length))
            if(siblings[i] == item)
                return i;

        throw new InvalidOperationException("The item is somehow not a child of its parent!");
    }
}
