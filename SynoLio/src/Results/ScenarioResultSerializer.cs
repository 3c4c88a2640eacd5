using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace SynoLio.Results
{
    /// <summary>
    /// Saves the result of a run to a file and loads it back, in the binary form of .NET's
    /// serialization of the [Serializable] results classes.
    /// </summary>
    public static class ScenarioResultSerializer
    {
        /// <summary>
        /// Writes the result to filePath; an existing file is replaced only with overwrite, else
        /// the save throws an IOException.
        /// </summary>
        public static void SaveToFileBinary(ScenarioResult result, string filePath, bool overwrite)
        {
            using (var stream = new FileStream(filePath, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                new BinaryFormatter().Serialize(stream, result);
            }
        }

        public static ScenarioResult LoadFromFileBinary(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return (ScenarioResult)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
