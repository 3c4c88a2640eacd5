/*
 * Holds a unit name that may be a synonym for another unit or defined by a compound expression;
 * IsSynonym and IsCompound test whether those strings are non-empty.
 */
namespace GarveRo
{
    public class VUnit
    {
        public string Name { get; set; }
        public string SynonymForName { get; set;}

        public string CompoundExpression { get; set; }

        public bool IsSynonym => !string.IsNullOrEmpty(SynonymForName); 
        
        public bool IsCompound => !string.IsNullOrEmpty(CompoundExpression);

        /// <summary>
        /// A synonym yields the name it points to, otherwise its own Name.
        /// </summary>
        public string BaseUnit => IsSynonym ? SynonymForName : Name;

      
        public VUnit(string name)
        {
            Name= name;
        }

        public VUnit(string name, string synonymforName, string compoundExpression) {

            Name= name;
            SynonymForName = synonymforName;
            CompoundExpression = compoundExpression;

        }

        public void MakeSynonym(string basename)
        {
            SynonymForName = basename;
        }
    }
   
}
