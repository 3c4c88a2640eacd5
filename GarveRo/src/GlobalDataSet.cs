/*
 * A data set that always reports itself as global and is named with the model's global data set
 * name.
 */
namespace GarveRo
{
    public class GlobalDataSet : ModelDataSet
    {
        public override bool IsActive { get; set; }

        public override bool IsGlobalDataSet
        {
            get { return true; }
        }

        public GlobalDataSet()
            : base(GarveRo.Model.GLOBAL_DATA_SET_NAME)
        {
        }
    }
}
