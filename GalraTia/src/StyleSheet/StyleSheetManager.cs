/*
 * Keeps a registry of diagram style sheets, each saved as an XML file in a StyleSheets folder
 * under the application data path, mapping each sheet's name to its file path. The constructor
 * creates the folder and scans it: each file that parses is registered under the name stored
 * inside it, not under its file name. It then rebuilds the two built-in sheets in code and writes
 * them back to disk, replacing any copy already registered under the same name. GetStyleSheet
 * reads the file again on every call, and for sheets that are not built in it applies the Basic
 * sheet through SyncFrom before returning. Add writes or overwrites a sheet's file, and Remove
 * deletes the file before dropping the entry.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Northwoods.Go;
using VentityGlobals;
using GarveRo;
using GarveRo.DiagramStyles;
using GarveRo.Serial;
using VenUtils;

namespace GalraTia.StyleSheet
{
	/// <summary>
	/// One instance owns one name-to-path map built at construction. Files added to or deleted from
	/// the folder by other means are not picked up until a new instance is created.
	/// </summary>
	public class StyleSheetManager
	{
		#region Static Data Members

		/// <summary>
		/// The two built-in names are used both to build the sheets and to decide in GetStyleSheet
		/// which sheets skip syncing from Basic. Renaming one of these changes the name it is saved
		/// under and looked up by.
		/// </summary>
		private static readonly string BASIC_SSNAME = "Basic";
		private static readonly string BLACK_AND_WHITE_SSNAME = "Black And White";
		/// <summary>
		/// Both the BuiltInStyleSheetNames property and the check in GetStyleSheet read this same
		/// array.
		/// </summary>
		private static readonly string[] BUILT_IN_SSNAMES = new string[] { BASIC_SSNAME, BLACK_AND_WHITE_SSNAME };

		/// <summary>
		/// Color.FromArgb with three arguments gives a fully opaque color (alpha 255). Several
		/// literal FromArgb values in the builders repeat these exact RGB triples rather than
		/// naming the constant, so changing a constant does not change those literals.
		/// </summary>
		public static readonly Color VColor_VeryDarkBluishGray = Color.FromArgb(8, 8, 38);
		public static readonly Color VColor_StockBlue = Color.FromArgb(206, 221, 244);
		public static readonly Color VColor_StockBlueMid = Color.FromArgb(240, 245, 250);
		public static readonly Color VColor_PaleSkyBlue = Color.FromArgb(242, 255, 255);
		public static readonly Color VColor_InfoGray = Color.FromArgb(166, 166, 166);
		public static readonly Color VColor_PaleRed = Color.FromArgb(250, 246, 246);
		public static readonly Color VColor_YellowTan = Color.FromArgb(255, 252, 245);
		public static readonly Color VColor_NoteYellow = Color.FromArgb(253, 255, 179);
		public static readonly Color VColor_NoteDarkYellow = Color.FromArgb(242, 242, 0);
		public static readonly Color VColor_SectorFill = Color.FromArgb(250, 251, 245);

		#endregion Static Data Members

		#region Instance Data Members

		// dictionary contains name of style sheet mapped to name of file in which it exists
		Dictionary<string, string> _styleSheetFilesByName;

		#endregion Instance Data Members

		#region constructor

		/// <summary>
		/// The order matters here: the folder must exist before PopulateSheetNamesDictFromFiles
		/// runs, because it enumerates the folder and then calls Add, which writes into it. The
		/// dictionary must also be created before population fills it.
		/// </summary>
		public StyleSheetManager()
        {
			// CreateDirectory does nothing if the folder already exists, so repeated construction
			// is harmless.
			Directory.CreateDirectory(STYLESHEETS_DIRPATH);
			_styleSheetFilesByName = new System.Collections.Generic.Dictionary<string, string>();
			PopulateSheetNamesDictFromFiles();
        }

		#endregion constructor

		#region Private Functions

		/// <summary>
		/// Rebuilds the map from disk in two passes. The first pass registers every parseable saved
		/// sheet. The second pass overwrites the built-ins so that they always match the current
		/// code.
		/// </summary>
		private void PopulateSheetNamesDictFromFiles()
		{
			// Clearing first means a second call rebuilds the map instead of merging stale entries
			// into it.
			_styleSheetFilesByName.Clear();

			// Reads the static path, which is initialized before any instance constructor can run.
			DirectoryInfo userDirInfo = new DirectoryInfo(StyleSheetManager.STYLESHEETS_DIRPATH);
			
			// test each serialized sheet to see if it's valid, and if so add its name and file to the dictionary
			foreach (FileInfo fileInfo in userDirInfo.EnumerateFiles($"*.{StyleSheetSerializer.STYLE_SHEET_EXT}"))
			{
				// Only XmlException is caught, so a malformed file is skipped. Any other exception
				// from loading or from MakeStyleSheetFromElement propagates out of the
				// constructor.
				try
				{
					XElement ssElem = XElement.Load(fileInfo.FullName);
					DiagramStyleSheet ss = StyleSheetSerializer.MakeStyleSheetFromElement(ssElem);
					// The key is the name read from the file's content. If two files hold the same
					// name, the one enumerated later replaces the earlier entry, and enumeration
					// order is whatever the file system returns.
					_styleSheetFilesByName[ss.Name] = fileInfo.FullName;
				}
				catch (XmlException)
				{
					// A skipped file stays on disk but is absent from the map, so Remove can never
					// delete it.
					continue;
				}
			}

			// built-ins are not stored in the serialized file, so we need to add them in code if they're not already there
			foreach(DiagramStyleSheet ss in new DiagramStyleSheet[] { MakeBasicStyleSheet(), MakeBlackAndWhiteStyleSheet() })
			{
				// Remove deletes whatever file is currently registered under this name before Add
				// writes the fresh copy. For example, a saved file named Mine whose internal name
				// is Basic would be deleted here and replaced by the file Add writes for Basic.
				Remove(ss.Name);		// remove style sheet that is going to be added so as to make sure it is updated with latest built-in (if it is a built-in)
				this.Add(ss);
			}
		}

		#endregion Private Functions

		#region Properties

		/// <summary>
		/// Returns the static array itself, in the order Basic, then Black And White.
		/// </summary>
		static public IEnumerable<string> BuiltInStyleSheetNames { get { return BUILT_IN_SSNAMES; } }

		/// <summary>
		/// This is a live view of the dictionary keys, so it reflects later Add and Remove calls.
		/// Enumerating it while one of those runs throws.
		/// </summary>
		public IEnumerable<string> StyleSheetNames { get { return _styleSheetFilesByName.Keys; } }

		#endregion Properties

		#region Public Functions

		/// <summary>
		/// Uses a backslash separator, the same style Add uses to build file paths.
		/// </summary>
		static readonly string STYLESHEETS_DIRPATH = $"{AppInfo.AppDataDirPath}\\StyleSheets";

		/// <summary>
		/// Saves the sheet and then points the map at the file. Save replaces an existing file at
		/// the same path. If two different sheet names are reduced to the same valid file name,
		/// they share one file, and the last sheet added wins for both entries. Built-in names are
		/// not refused, so adding a sheet called Basic replaces the Basic file until the next
		/// construction rewrites it.
		/// </summary>
		public void Add(DiagramStyleSheet styleSheet)
		{
			// First serialize the Diagram Style Sheet
			XElement serializedStyleSheet = StyleSheetSerializer.StyleSheetToElement(styleSheet);

			// Define path in which we wish to save the file
			string filepath = $"{STYLESHEETS_DIRPATH}\\{FileUtils.StringToValidFileName(styleSheet.Name)}.{StyleSheetSerializer.STYLE_SHEET_EXT}";

			// Save the Diagram Style Sheet at the path specified
			serializedStyleSheet.Save(filepath);

			// Update stylesheet names-by-file dictionary
			_styleSheetFilesByName[styleSheet.Name] = filepath;
		}

		/// <summary>
		/// Returns null for an unregistered name. Otherwise it loads and parses the file on each
		/// call, so an error while reading or parsing propagates to the caller. For a non-built-in
		/// name the method calls itself once for Basic. Because Basic is built in, that inner call
		/// does not recurse again. The null-forgiving operator relies on Basic being registered,
		/// which the constructor ensures unless Remove(Basic) has been called since.
		/// </summary>
		public DiagramStyleSheet? GetStyleSheet(string name)
		{
			if (!_styleSheetFilesByName.ContainsKey(name))
				return null;
			XElement ssElem = XElement.Load(_styleSheetFilesByName[name]);
			// Each call returns a fresh object parsed from disk, so a caller's changes to it are
			// not saved until that sheet is passed to Add.
			DiagramStyleSheet ss = StyleSheetSerializer.MakeStyleSheetFromElement(ssElem);

			// Serialized style sheets will only be a subset list of the primary & ghost styles a full style sheet like Basic contains (since we have decided that
			//	names do not need to be serialized).  So in the case of a serialized style sheet, we take the desired building-block stylesheet (Basic) and apply this
			//	stylesheet as a subset over it.
			if(!BUILT_IN_SSNAMES.Contains(name))
				ss.SyncFrom(GetStyleSheet(BASIC_SSNAME)!);

			return ss;					// note CONCERN that 'get' function involves file i/o.  happening frequently could be slow but it's just local file dir
		}

		/// <summary>
		/// Does nothing for an unknown name. The file is deleted before the entry is removed, so if
		/// File.Delete throws, the map still lists the name. Removing a built-in is allowed, but
		/// the next construction restores it.
		/// </summary>
		public void Remove(string name)
        {
			if (_styleSheetFilesByName.ContainsKey(name))
            {
				File.Delete(_styleSheetFilesByName[name]);						// remove the stylesheet file first
				_styleSheetFilesByName.Remove(name);							// then remove its entry in the dict
            }
		}

		/// <summary>
		/// This only checks the in-memory map, without touching the disk.
		/// </summary>
		public bool ContainsNamedStyleSheet(string name)
        {
			return _styleSheetFilesByName.ContainsKey(name);
        }

		/// <summary>
		/// Builds a new Basic sheet on every call. GetStyleSheet does not use this method; it
		/// relies on the copy the constructor saved. Non-built-in sheets are synced from that saved
		/// copy, so values set here act as the base for every user sheet.
		/// </summary>
		static public DiagramStyleSheet MakeBasicStyleSheet()
		{
			DiagramStyleSheet ss = new DiagramStyleSheet(BASIC_SSNAME);
			// This one template feeds ToNodeStyle for nine primary node types: ProcEntryExit,
			// JoinPseudostate, NoteNode, DOp, BranchPseudostate, Hierarchy, Attribute, TransPoint
			// and PaoPr. Changing its arguments changes all of them, except where a later line
			// overrides a property.
			NodeStyleBrush brushStyle = new NodeStyleBrush(GoBrushStyle.MiddleGradientVertical, VColor_StockBlue, VColor_StockBlueMid, VColor_StockBlue, VColor_StockBlue, VColor_VeryDarkBluishGray);

			// Background styles -------

			DiagramBackgroundStyle backgroundStyle;

			// Business Rules background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.db);
			// Same RGB as VColor_YellowTan, written as a literal.
			backgroundStyle.BackgroundColor = Color.FromArgb(255, 252, 245);
			ss.AddBackgroundStyle(backgroundStyle);

			// Traces background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Trace);
			backgroundStyle.BackgroundColor = Color.FromArgb(255, 240, 255);
			ss.AddBackgroundStyle(backgroundStyle);

			// CD Degrees background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.CDD);
			// Same RGB as VColor_PaleRed. The Statecharts and Dynamics backgrounds below likewise
			// match VColor_SectorFill and VColor_PaleSkyBlue. The Specification color has no named
			// constant.
			backgroundStyle.BackgroundColor = Color.FromArgb(250, 246, 246);
			ss.AddBackgroundStyle(backgroundStyle);

			// Statecharts background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.State);
			backgroundStyle.BackgroundColor = Color.FromArgb(250, 251, 245);
			ss.AddBackgroundStyle(backgroundStyle);

			// Dynamics background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Dynamics);
			backgroundStyle.BackgroundColor = Color.FromArgb(242, 255, 255);
			ss.AddBackgroundStyle(backgroundStyle);

			// Specification background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Specification);
			backgroundStyle.BackgroundColor = Color.FromArgb(232, 255, 232);
			ss.AddBackgroundStyle(backgroundStyle);

			// Generic link styles -------

			DiagramLinkStyle linkStyle;

			// business rule operation invocation
			linkStyle = new DiagramLinkStyle(LinkTypes.RuleInvocation);

			linkStyle.PenColor = VColor_StockBlue;
			// This width of 6 is the widest pen in Basic. The arrowhead width of 12 is set
			// alongside it.
			linkStyle.PenWidth = 6;
			linkStyle.ToArrowWidth = 12;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = true;
			// Stroke styles are stored as the enum member's name string, so any code reading them
			// back must match GoStrokeStyle names exactly.
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;

			ss.AddLinkStyle(linkStyle);

			// instance of object
			linkStyle = new DiagramLinkStyle(LinkTypes.AssociationNameMulti);

			linkStyle.PenColor = VColor_InfoGray;
			linkStyle.PenWidth = 2;
			linkStyle.ToArrowWidth = 8;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;

			ss.AddLinkStyle(linkStyle);

            // Parent/Child
            linkStyle = new DiagramLinkStyle(LinkTypes.ParentChildMulti);

            linkStyle.PenColor = Color.Black;
            linkStyle.PenWidth = 1;
            linkStyle.ToArrowWidth = 8;
            linkStyle.UseCompoundArray = false;
            linkStyle.Orthogonal = false;
            linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
            linkStyle.Curviness = 20;

            ss.AddLinkStyle(linkStyle);

			// trace link
			linkStyle = new DiagramLinkStyle(LinkTypes.Trace);

			// Same RGB as VColor_InfoGray.
			linkStyle.PenColor = Color.FromArgb(166, 166, 166);
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 12;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.RoundedLineWithJumpGaps.ToString();
			linkStyle.Curviness = 10;

			ss.AddLinkStyle(linkStyle);

            // This CDMemberPoint link has no descriptive label above it, but it uses the same
            // settings as the parent/child link above.
            linkStyle = new DiagramLinkStyle(LinkTypes.CDMemberPoint);

			linkStyle.PenColor = Color.Black;
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 8;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;

			ss.AddLinkStyle(linkStyle);

            linkStyle = new DiagramLinkStyle(LinkTypes.SpecifierRelation);

			linkStyle.PenColor = Color.FromArgb(90, 90, 90);
			linkStyle.PenWidth = 1;
			// This is the only Basic link that sets ToArrow, and it turns the arrow off. The other
			// links keep the DiagramLinkStyle default for ToArrow.
			linkStyle.ToArrowWidth = 0;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = true;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.RoundedLineWithJumpGaps.ToString();
			linkStyle.Curviness = 10;
			linkStyle.ToArrow = false;

            ss.AddLinkStyle(linkStyle);


			// Primary node styles -------

			DiagramNodeStyle nodeStyle;

            // Primary node styles come from the shared template for the types created through
            // ToNodeStyle, and from explicit property settings for the rest. In total Basic
            // defines 16 primary node types.
            nodeStyle = brushStyle.ToNodeStyle(NodeTypes.ProcEntryExit);
			ss.AddPrimaryNodeStyle(nodeStyle);
			nodeStyle = brushStyle.ToNodeStyle(NodeTypes.JoinPseudostate);
			ss.AddPrimaryNodeStyle(nodeStyle);
            nodeStyle = brushStyle.ToNodeStyle(NodeTypes.NoteNode);
			ss.AddPrimaryNodeStyle(nodeStyle);
            nodeStyle = brushStyle.ToNodeStyle(NodeTypes.DOp);
			ss.AddPrimaryNodeStyle(nodeStyle);

			// association name
			nodeStyle = new DiagramNodeStyle(NodeTypes.AssociationName);

			nodeStyle.ShapeIsVisible = false;
			// Same RGB as VColor_VeryDarkBluishGray. The Proc, COp and CSubtype styles below
			// repeat it.
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.White;

			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD
			nodeStyle = new DiagramNodeStyle(NodeTypes.CD);

			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = VColor_StockBlue;
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = VColor_StockBlueMid;
			nodeStyle.BrushMidColor = VColor_StockBlueMid;
			nodeStyle.LabelTextColor = VColor_VeryDarkBluishGray;
			nodeStyle.BrushForeColor = VColor_StockBlue;
			// This is set through the enum's ToString, unlike the Black And White builder, which
			// writes brush names as literal strings.
			nodeStyle.BrushStyleName = GoBrushStyle.ShapeSimpleGradient.ToString();

			ss.AddPrimaryNodeStyle(nodeStyle);

			// Proc
			nodeStyle = new DiagramNodeStyle(NodeTypes.Proc);

			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.White;

			ss.AddPrimaryNodeStyle(nodeStyle);

			nodeStyle = brushStyle.ToNodeStyle(NodeTypes.BranchPseudostate);
			ss.AddPrimaryNodeStyle(nodeStyle);

			// common operation
			nodeStyle = new DiagramNodeStyle(NodeTypes.COp);

			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.White;
			// COp differs from Proc only by the underlined label. CSubtype below differs by italic
			// instead.
			nodeStyle.LabelTextIsUnderlined = true;

			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD sub type
			nodeStyle = new DiagramNodeStyle(NodeTypes.CSubtype);

			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.White;
			nodeStyle.LabelTextIsItalic = true;

			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD package
			nodeStyle = brushStyle.ToNodeStyle(NodeTypes.Hierarchy);
			ss.AddPrimaryNodeStyle(nodeStyle);

			// attribute
			nodeStyle = brushStyle.ToNodeStyle(NodeTypes.Attribute);
			ss.AddPrimaryNodeStyle(nodeStyle);

            // transition point
            nodeStyle = brushStyle.ToNodeStyle(NodeTypes.TransPoint);
			// This overrides the brush the template supplied, and it is set before the style is
			// added.
			nodeStyle.BrushStyleName = GoBrushStyle.None.ToString();
            ss.AddPrimaryNodeStyle(nodeStyle);

			// CD point
			nodeStyle = brushStyle.ToNodeStyle(NodeTypes.PaoPr);
			// This is the only template-derived style whose pen compound setting is changed after
			// ToNodeStyle.
			nodeStyle.PenIsCompound = false;
			ss.AddPrimaryNodeStyle(nodeStyle);

			// image node style
            nodeStyle = new DiagramNodeStyle(NodeTypes.ImageNode);

			// Only visibility is set here, so every other ImageNode property keeps its constructor
			// default.
			nodeStyle.ShapeIsVisible = false;

			ss.AddPrimaryNodeStyle(nodeStyle);

			// transition activity node
            nodeStyle = new DiagramNodeStyle(NodeTypes.TransActivityMessage);

			nodeStyle.BrushColor = VColor_NoteYellow;
            nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = VColor_NoteDarkYellow;
			nodeStyle.PenIsCompound = false;					// since this link will absolutely always have an arrowhead we don't need to make it compound
			nodeStyle.BrushStyleName = GoBrushStyle.Solid.ToString();

			ss.AddPrimaryNodeStyle(nodeStyle);




			// Ghost node styles -----

			DiagramNodeStyle ghostNodeStyle = new DiagramNodeStyle(NodeTypes.ProcEntryExit);

			// Ghost styles exist for eight types: ProcEntryExit, AssociationName, Proc, COp,
			// CSubtype, Hierarchy, Attribute and TransPoint. Types with no ghost entry here, such
			// as CD, get none from Basic.
			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.LightGray;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;
			
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.AssociationName);

			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.Green;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Proc);

			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.Green;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.COp);

			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.Green;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;
			ghostNodeStyle.LabelTextIsUnderlined = true;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.CSubtype);

			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.Green;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;
			ghostNodeStyle.LabelTextIsItalic = true;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Hierarchy);

			ghostNodeStyle.ShapeIsVisible = false;
			// Unlike the other ghosts, Hierarchy uses a black pen and leaves LabelTextColor at its
			// default.
			ghostNodeStyle.PenColor = Color.Black;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Attribute);

			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.LightGray;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;

			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.TransPoint);

			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.LightGray;
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.LightGray;
			ghostNodeStyle.LabelTextColor = Color.Green;
			// This matches the primary TransPoint override, so the ghost also draws with no brush.
			ghostNodeStyle.BrushStyleName = GoBrushStyle.None.ToString();

			ss.AddGhostNodeStyle(ghostNodeStyle);

			return ss;
		}

		/// <summary>
		/// Builds Black And White with almost every property written out as a literal color and
		/// flag rather than taken from a template. Because its name is in BUILT_IN_SSNAMES,
		/// GetStyleSheet returns it without syncing from Basic. That means any type or property it
		/// leaves out, such as the JoinPseudostate, NoteNode and DOp primary styles, is not filled
		/// in from Basic.
		/// </summary>
		private static DiagramStyleSheet MakeBlackAndWhiteStyleSheet()
		{
			DiagramStyleSheet ss = new DiagramStyleSheet(BLACK_AND_WHITE_SSNAME);

			// Background styles -------
			DiagramBackgroundStyle backgroundStyle;

			// CD Degrees background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.CDD);
			// The background colors here match Basic's, only in a different order of addition.
			backgroundStyle.BackgroundColor = Color.FromArgb(250, 246, 246);
			ss.AddBackgroundStyle(backgroundStyle);

			// Traces background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Trace);
			backgroundStyle.BackgroundColor = Color.FromArgb(255, 240, 255);
			ss.AddBackgroundStyle(backgroundStyle);

			// Business Rules background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.db);
			backgroundStyle.BackgroundColor = Color.FromArgb(255, 252, 245);
			ss.AddBackgroundStyle(backgroundStyle);

			// Statecharts background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.State);
			backgroundStyle.BackgroundColor = Color.FromArgb(250, 251, 245);
			ss.AddBackgroundStyle(backgroundStyle);

			// Dynamics background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Dynamics);
			backgroundStyle.BackgroundColor = Color.FromArgb(242, 255, 255);
			ss.AddBackgroundStyle(backgroundStyle);

			// Specification background
			backgroundStyle = new DiagramBackgroundStyle(DiagramTypes.Specification);
			backgroundStyle.BackgroundColor = Color.FromArgb(232, 255, 232);
			ss.AddBackgroundStyle(backgroundStyle);

			// Generic link styles -------
			DiagramLinkStyle linkStyle;

			// business rule operation invocation
			linkStyle = new DiagramLinkStyle(LinkTypes.RuleInvocation);
			// The pen color is black, and unlike Basic, UseCompoundArray is true.
			linkStyle.PenColor = Color.FromArgb(0, 0, 0);
			linkStyle.PenWidth = 6;
			linkStyle.ToArrowWidth = 12;
			linkStyle.UseCompoundArray = true;
			linkStyle.Orthogonal = true;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;
			// Every link in this sheet sets ToArrow, ArrowheadColor and ToArrowFilled explicitly
			// instead of relying on defaults.
			linkStyle.ToArrow = true;
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);

			// instance of object
			linkStyle = new DiagramLinkStyle(LinkTypes.AssociationNameMulti);

			linkStyle.PenColor = Color.FromArgb(166, 166, 166);
			linkStyle.PenWidth = 2;
			linkStyle.ToArrowWidth = 8;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;
			linkStyle.ToArrow = true;
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);

			// parent/child
			linkStyle = new DiagramLinkStyle(LinkTypes.ParentChildMulti);
			linkStyle.PenColor = Color.FromArgb(0, 0, 0);
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 8;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;
			linkStyle.ToArrow = true;
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);

			// trace link
			linkStyle = new DiagramLinkStyle(LinkTypes.Trace);
			linkStyle.PenColor = Color.FromArgb(166, 166, 166);
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 12;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.RoundedLineWithJumpGaps.ToString();
			linkStyle.Curviness = 10;
			linkStyle.ToArrow = true;
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);

			// specifier link
			linkStyle = new DiagramLinkStyle(LinkTypes.SpecifierRelation);
			linkStyle.PenColor = Color.FromArgb(90, 90, 90);
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 0;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = true;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.RoundedLineWithJumpGaps.ToString();
			linkStyle.Curviness = 10;
			linkStyle.ToArrow = false;
			// The arrowhead color and fill are set even though ToArrow is false, keeping the
			// properties uniform with the other links.
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);

			// CD member point
			linkStyle = new DiagramLinkStyle(LinkTypes.CDMemberPoint);
			linkStyle.PenColor = Color.FromArgb(0, 0, 0);
			linkStyle.PenWidth = 1;
			linkStyle.ToArrowWidth = 8;
			linkStyle.UseCompoundArray = false;
			linkStyle.Orthogonal = false;
			linkStyle.GoStrokeStyleType = GoStrokeStyle.Bezier.ToString();
			linkStyle.Curviness = 20;
			linkStyle.ToArrow = true;
			linkStyle.ArrowheadColor = Color.FromArgb(0, 0, 0);
			linkStyle.ToArrowFilled = true;
			ss.AddLinkStyle(linkStyle);


			// Primary node styles -------
			DiagramNodeStyle nodeStyle;

			// common operation
			nodeStyle = new DiagramNodeStyle(NodeTypes.COp);
			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = true;
			// The brush style is a literal string, so it must spell an existing GoBrushStyle name
			// exactly. The same applies to MiddleGradientVertical and None further down.
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// attribute
            nodeStyle = new DiagramNodeStyle(NodeTypes.Attribute);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			// The fore and mid colors equal VColor_StockBlue and VColor_StockBlueMid, but with a
			// Solid brush style and a white BrushColor.
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// association name
			nodeStyle = new DiagramNodeStyle(NodeTypes.AssociationName);
			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD
            nodeStyle = new DiagramNodeStyle(NodeTypes.CD);
			nodeStyle.ShapeIsVisible = true;
			// The CD outline is a mid gray, while most other black and white nodes use black or
			// the dark bluish gray.
			nodeStyle.PenColor = Color.FromArgb(128, 128, 128);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD sub type
			nodeStyle = new DiagramNodeStyle(NodeTypes.CSubtype);
			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = true;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// Proc
            nodeStyle = new DiagramNodeStyle(NodeTypes.Proc);
			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(8, 8, 38);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD point
            nodeStyle = new DiagramNodeStyle(NodeTypes.PaoPr);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// image node style
			nodeStyle = new DiagramNodeStyle(NodeTypes.ImageNode);
			nodeStyle.ShapeIsVisible = false;
			nodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// transition activity node
			nodeStyle = new DiagramNodeStyle(NodeTypes.TransActivityMessage);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(242, 242, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(253, 255, 179);
			nodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			nodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// CD package
			nodeStyle = new DiagramNodeStyle(NodeTypes.Hierarchy);
			nodeStyle.ShapeIsVisible = true;
			// Hierarchy keeps Basic's blue gradient, with pen, brush and fore color all set to the
			// VColor_StockBlue values. It is the one primary style in this sheet that is not Solid
			// or None.
			nodeStyle.PenColor = Color.FromArgb(206, 221, 244);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "MiddleGradientVertical";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// Proc Entry/Exit
            nodeStyle = new DiagramNodeStyle(NodeTypes.ProcEntryExit);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);

			// Transition point
			nodeStyle = new DiagramNodeStyle(NodeTypes.TransPoint);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(127, 127, 127);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "None";
			ss.AddPrimaryNodeStyle(nodeStyle);
			// The BranchPseudostate style follows without a separating comment. It uses the same
			// settings as ProcEntryExit.
			nodeStyle = new DiagramNodeStyle(NodeTypes.BranchPseudostate);
			nodeStyle.ShapeIsVisible = true;
			nodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			nodeStyle.PenIsCompound = false;
			nodeStyle.BrushColor = Color.FromArgb(255, 255, 255);
			nodeStyle.BrushForeColor = Color.FromArgb(206, 221, 244);
			nodeStyle.BrushMidColor = Color.FromArgb(240, 245, 250);
			nodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			nodeStyle.LabelTextIsBold = false;
			nodeStyle.LabelTextIsItalic = false;
			nodeStyle.LabelTextIsUnderlined = false;
			nodeStyle.BrushStyleName = "Solid";
			ss.AddPrimaryNodeStyle(nodeStyle);




			// Ghost node styles -----
			DiagramNodeStyle ghostNodeStyle;

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.COp);
			ghostNodeStyle.ShapeIsVisible = false;
			// (0, 128, 0) and (211, 211, 211) have the same RGB as Color.Green and
			// Color.LightGray, which the Basic ghosts use by name.
			ghostNodeStyle.PenColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = true;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Attribute);
			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.AssociationName);
			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.CSubtype);
			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = true;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Proc);
			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.Hierarchy);
			ghostNodeStyle.ShapeIsVisible = false;
			ghostNodeStyle.PenColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			// Unlike Basic's Hierarchy ghost, this sets a label color, the same dark bluish gray
			// the primary styles use.
			ghostNodeStyle.LabelTextColor = Color.FromArgb(8, 8, 38);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.ProcEntryExit);
			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			ghostNodeStyle.BrushStyleName = "Solid";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			ghostNodeStyle = new DiagramNodeStyle(NodeTypes.TransPoint);
			ghostNodeStyle.ShapeIsVisible = true;
			ghostNodeStyle.PenColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.PenIsCompound = false;
			ghostNodeStyle.BrushColor = Color.FromArgb(211, 211, 211);
			ghostNodeStyle.BrushForeColor = Color.FromArgb(0, 0, 0);
			ghostNodeStyle.BrushMidColor = Color.FromArgb(255, 255, 255);
			ghostNodeStyle.LabelTextColor = Color.FromArgb(0, 128, 0);
			ghostNodeStyle.LabelTextIsBold = false;
			ghostNodeStyle.LabelTextIsItalic = false;
			ghostNodeStyle.LabelTextIsUnderlined = false;
			// The TransPoint ghost again uses no brush, as its primary style does.
			ghostNodeStyle.BrushStyleName = "None";
			ss.AddGhostNodeStyle(ghostNodeStyle);

			// The caller receives a new sheet, and the constructor saves it through Add.
			return ss;
		}

		#endregion Public Functions
	}
}
