/*
 * Serializes a System.Drawing.Size as Height and Width XML attributes, converting from a Size by
 * constructor and back with ToSize.
 */
using System.Xml.Serialization;
using System.Drawing;

namespace GarveRo.Serial
{
	public struct XmlSize
	{
		[XmlAttribute]
		public int Height;

		[XmlAttribute]
		public int Width;

		public XmlSize(Size size)
		{
			Height = size.Height;
			Width = size.Width;
		}

		public XmlSize(XmlSize size)
		{
			Height = size.Height;
			Width = size.Width;
		}

		public XmlSize Copy()
		{
			return new XmlSize
			{
				Height = this.Height,
				Width = this.Width
			};
		}

		/// <summary>
		/// The Size constructor takes width before height.
		/// </summary>
		public Size ToSize() => new Size(this.Width, this.Height);
	}
}
