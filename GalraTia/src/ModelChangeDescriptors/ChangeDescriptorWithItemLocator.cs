using System;
using GarveRo;

namespace GalraTia.ModelChangeDescriptors
{
	/// <summary>
	/// Describes a change to the model, for possible post-processing, such
	/// as creating a default visualization for a (new or undeleted) data item.
	/// </summary>
	public class ChangeDescriptorWithItemLocator : ModelChangeDescriptor
	{
		/// <summary>For model-item-creation changes, the resulting item locator.</summary>
		public ModelItemLocator ItemLocator { get; }

		#region Constructor
		/// <summary>
		/// Only item-creation kinds carry a locator; any other kind throws ArgumentException, so
		/// each instance always has one of those two kinds.
		/// </summary>
		public ChangeDescriptorWithItemLocator(ModelChangeType kind, ModelItemLocator itemLoc) : base(kind)
		{
			switch (kind)
			{
				case ModelChangeType.ModelItemCreated:
				case ModelChangeType.UndoModelItemCreated:
					ItemLocator = itemLoc;
					break;

				default:
					// The message includes the rejected kind's name to identify the caller's
					// mistake.
					throw new ArgumentException($"{kind} is not a supported change type for this class");
			}
		}
        #endregion
    }
}
