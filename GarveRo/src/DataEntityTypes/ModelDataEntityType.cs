/*
 * Represents a model data entity type identified by a string that StringUtils.CreateGuid produces
 * from its name, together with a model tree node and a list of data set files. Equality, hashing
 * and the == and != operators all go through that Guid string alone.
 */
using System.Collections.Generic;
using SynoLio;
using SynoLio.Utils;
using VenUtils;

namespace GarveRo.DataEntityTypes
{
    public class ModelDataEntityType
    {
        public string Name { get; set; }
        /// <summary>
        /// Set only in the constructors, so assigning Name later leaves the identity unchanged.
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays null until a caller assigns it.
        /// </summary>
        public IModelTreeNode EntityType { get; set; }
        public List<IModelDataSetFile> Files { get; set; }

        public ModelDataEntityType(IEntityTypeFromFile entityTypeFromFile)
        {
            Name = entityTypeFromFile.Name;
            Guid = StringUtils.CreateGuid(entityTypeFromFile.Name);
            Files = new UniqueItemsList<IModelDataSetFile>();
        }

        public ModelDataEntityType(string name)
        {
            Name = name;
            Guid = StringUtils.CreateGuid(name);
            Files = new UniqueItemsList<IModelDataSetFile>();
        }

        public bool Equals(ModelDataEntityType other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Name, EntityType and Files are ignored, and two instances are equal whenever their
            // Guid strings match ordinally.
            return Guid.Equals(other.Guid);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ModelDataEntityType)obj);
        }

        public override int GetHashCode()
        {
            const int base38Number = 31;
            var hash = 1;
            // Uses the same Guid string that Equals compares, so equal instances hash alike.
            // Reassigning Guid after the object is stored in a hash set changes its hash.
            hash = base38Number * hash + Guid.GetHashCode();
            return hash;
        }

        public static bool operator ==(ModelDataEntityType left, ModelDataEntityType right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ModelDataEntityType left, ModelDataEntityType right)
        {
            return !Equals(left, right);
        }
    }
}
