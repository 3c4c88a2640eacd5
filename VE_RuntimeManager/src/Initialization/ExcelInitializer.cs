/*
 * Offers the Excel initializer by menu name and image. It returns a new visitor on each call,
 * since a visitor carries cursor and workbook state.
 */
using System.Drawing;
using GarveRo.Adapter;

namespace VE_RuntimeManager.Initialization
{
	public class ExcelInitializer : AbstractInitializer
	{
		public override string MenuName
		{
			get
			{
				return "Excel Initializer";
			}
		}

		public override Image Image
		{
			get
			{
				return Resource.ExcelImport;
			}
		}

		public override IModelVisitor GetVisitor()
		{
			return new ExcelInitializationVisitor();
		}
	}
}
