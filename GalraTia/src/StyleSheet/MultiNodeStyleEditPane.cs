/*
 * Hosts two node style editors, on the Primary and Ghost tabs, that share one style sheet and each
 * edit their own style.
 */
using System.Windows.Forms;
using GarveRo.DiagramStyles;

namespace GalraTia.StyleSheet
{
	public partial class MultiNodeStyleEditPane : UserControl
	{
		public DiagramStyleSheet StyleSheet
		{
			set
			{
				primaryNodeStyleEditPane.StyleSheet = value;
				ghostNodeStyleEditPane.StyleSheet = value;
			}
		}

		public MultiNodeStyleEditPane()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets the ghost editor's StyleIsForGhost to true and the primary editor's to false on
		/// every call.
		/// </summary>
		public void EditStyles(DiagramNodeStyle primaryStyle, DiagramNodeStyle ghostStyle)
		{
			primaryNodeStyleEditPane.EditedStyle = primaryStyle;
			primaryNodeStyleEditPane.StyleIsForGhost = false;
			ghostNodeStyleEditPane.EditedStyle = ghostStyle;
			ghostNodeStyleEditPane.StyleIsForGhost = true;
		}
	}
}
