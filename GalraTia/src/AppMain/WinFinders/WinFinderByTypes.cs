#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace GalraTia.AppMain.WinFinders;

/// <summary>
/// Matches a pane when it is an instance of any listed type, so subclasses of a listed type also
/// match.
/// </summary>
internal class WinFinderByTypes : WinFinder
{
    private IEnumerable<Type>_winTypes;
    private bool _findsViews;
    private bool _findsPalettes;

    /// <summary> Uses stored value. </summary>
    public override bool FindsViews {
        get { return _findsViews; }
    }

    /// <summary> Uses stored value. </summary>
    public override bool FindsPalettes {
        get { return _findsPalettes; }
    }

    /// <summary> Creates a finder that matches panes of the given types.
    /// </summary>
    /// <param name="closeIfNotFound"> If set to <c>true</c> [finds views] (the name the callers use). </param>
    /// <param name="displayPanesOnly"> If set to <c>true</c> [finds palettes]. </param>
    /// <param name="paneTypes"> The window types to match. </param>
    public WinFinderByTypes(bool closeIfNotFound, bool displayPanesOnly, params Type[] paneTypes)
    {
        // Copies the params array into a list so later changes by the caller to that array do not
        // change what this finder matches. An empty type list makes both tests return false for
        // every pane.
        this._winTypes = new List<Type>(paneTypes);
        this._findsViews = closeIfNotFound;
        this._findsPalettes = displayPanesOnly;
    }

    /// <summary> Test method. </summary>
    /// <param name="pane"> The pane. </param>
    /// <returns> <c>true</c> if the pane is an instance of one of the types, <c>false</c> otherwise. </returns>
    public override bool TestViewPane(Control pane)
    {
        // Any returns false for a null pane as well, because IsInstanceOfType is false for null.
        return _winTypes.Any(type => type.IsInstanceOfType(pane));
    }

    /// <summary> Test method. </summary>
    /// <param name="pane"> The pane. </param>
    /// <returns> <c>true</c> if the pane is an instance of one of the types, <c>false</c> otherwise. </returns>
    public override bool TestPalettePane(Control pane)
    {
        // Uses the same type test as view panes; the FindsViews and FindsPalettes flags decide
        // which of the two tests the caller consults.
        return _winTypes.Any(type => type.IsInstanceOfType(pane));
    }
}
