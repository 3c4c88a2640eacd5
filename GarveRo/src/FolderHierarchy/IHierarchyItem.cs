/*
 * Models items in a folder tree, each with a name, children, a folder flag and a parent folder.
 */
using System.Collections.Generic;
using VentityGlobals;

namespace GarveRo.FolderHierarchy
{
	/// <summary>
	/// Because this interface is internal, only this assembly can call SetParent, while the public
	/// interface shows Parent read-only.
	/// </summary>
	internal interface IHierarchyItem_Internal<T>
	{
		void SetParent(FolderItem<T> parent);
	}

	public interface IHierarchyItem<T>
	{
		string Name { get; set; }
		IEnumerable<IHierarchyItem<T>> Children { get; }
		int ChildCount { get; }
		bool IsFolder { get; }
		FolderItem<T> Parent { get; }
	}
}
