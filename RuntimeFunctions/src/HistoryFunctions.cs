using SynoLio;

namespace VentityRuntimeFunctions
{
    /// <summary>
    /// Functions that read a variable's saved history. CodeGenerator.VisitFunction does not call
    /// these methods: it rewrites INITIAL(x) to the owning capsule's INITIAL(x_SAVEDINDEX) and
    /// DelayInformation(x, ...) to its DelayInformation(..., x_SAVEDINDEX), and marks x as delayed.
    /// They are declared here so the names are known functions (parser, completion list) and carry
    /// KeywordLag, which makes the calling equation dynamic. The bodies are what a direct call can
    /// know without the history.
    /// </summary>
    public static class HistoryFunctions
    {
        [VentityFuncSpec("INITIAL", "Returns the value the variable had at the initial time.", "INITIAL(variable)", ObjectIdentifierType.KeywordLag, 1, 1)]
        public static double INITIAL(double value)
        {
            // Evaluated at the initial time, the value is its own initial value.
            return value;
        }

        [VentityFuncSpec("DelayInformation", "Returns the value the variable had delayTime time units ago.", "DelayInformation(variable, delayTime)", ObjectIdentifierType.KeywordLag, 2, 2)]
        public static double DelayInformation(double value, double delayTime)
        {
            // Without the saved history only a zero delay has an answer.
            return delayTime <= 0 ? value : double.NaN;
        }
    }
}
