/*
 * Carries a value, a payoff and an overflow flag, and formats all three as text.
 */
namespace VE_RuntimeManager
{
    internal struct Scalar
    {
        public double Value;
        public double Payoff;
        public bool Overflow;

        public override string ToString()
        {
            // Payoff is labelled "fret", e.g. "Value=1, fret=2, overflow = False".
            return $"Value={Value}, fret=" + Payoff.ToString() +
                ", overflow = " + Overflow.ToString();
        }
    }
}
