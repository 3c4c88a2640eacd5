using JetBrains.Annotations;
using System;
using System.IO;
using SynoLio;
using VenUtils;

namespace GarveRo {
    /// <summary>
    /// Stores the name of a Excel or csv file to load the stored entity
    /// properties
    /// </summary>
    [Serializable, PublicAPI]
    public class ExternalDataSetFile : IModelDataSetFile, ICloneable {
        /// <summary>
        /// The unique id representing the file, this is used to find data in the correct entity type
        /// </summary>
        [CanBeNull]
        public string UniqueID { get; set; }

        /// <summary>
        /// Only the file name part is shown, so files with the same name in different folders
        /// display identically.
        /// </summary>
        [NotNull]
        public string DisplayName => "File: " + Path.GetFileName(Name);

        #region properties

        /// <summary>
        /// Gets or sets the name of the external data set file.
        /// </summary>
        /// <value>
        /// The name of the external data set file.
        /// </value>
        [NotNull]
        public string Name { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the list of column mapping definitions
        /// </summary>
        [CanBeNull]
        public IModelDataFileMapping Mapping { get; set; }


        #endregion

        #region methods

        /// <summary>
        /// Only Name and UniqueID are copied, so the clone has IsActive false and Mapping null. The
        /// initializer overwrites the UniqueID computed by the parameterless constructor.
        /// </summary>
        public object Clone() {
            return new ExternalDataSetFile { Name = Name, UniqueID = UniqueID };
        }

        /// <summary>
        /// Name is not yet assigned here, so CreateGuid receives null.
        /// </summary>
        public ExternalDataSetFile() {
            UniqueID = StringUtils.CreateGuid(Name);
        }

        public ExternalDataSetFile([NotNull] string filename, [NotNull] string modelStorageDir) {
            // Name is stored relative to the model storage directory, and UniqueID is derived from
            // that relative name after Name is set.
            Name = FileUtils.GetRelativePath(filename, modelStorageDir);
            UniqueID = StringUtils.CreateGuid(Name);
        }

        public bool Equals(ExternalDataSetFile other) {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;

            // Identity rests on UniqueID alone; Name, IsActive and Mapping are ignored.
            return UniqueID.Equals(other.UniqueID);
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;

            return Equals((ExternalDataSetFile)obj);
        }

        public override int GetHashCode() {
            unchecked {
                int hashCode = 31;
                // Multiplying by 1 leaves the result at 31 plus the UniqueID hash, consistent with
                // UniqueID-only equality.
                hashCode = hashCode * 1 + UniqueID.GetHashCode();
                return (hashCode);
            }
        }

        public static bool operator ==(ExternalDataSetFile left, ExternalDataSetFile right) {
            // object.Equals handles null on either side before calling the override.
            return object.Equals(left, right);
        }

        public static bool operator !=(ExternalDataSetFile left, ExternalDataSetFile right) {
            return !object.Equals(left, right);
        }
        #endregion


    }
}
