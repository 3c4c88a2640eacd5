namespace GarveRo.DiagramStyles
{
	/// <summary>
	/// Kind of diagram a style applies to; Other covers anything unlisted.
	/// </summary>
	public enum DiagramTypes
	{
		Entity,
		Collection,
		Action,
		Palette,
		Component,
		Macro,
		Other,
		// Kinds the style sheets give backgrounds to.
		db, Trace, CDD, State, Dynamics, Specification,
		// The backgrounds the link style preview draws on.
		Sketch, StructureSketch
	}
}
