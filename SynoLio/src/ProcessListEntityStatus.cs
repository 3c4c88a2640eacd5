/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace SynoLio
{
    public class ProcessListEntityStatus
    {
        public ProcessListEntityStatus()
        {
            
        }
    }
}
