/*
 * Each method takes s_lock and passes its arguments unchanged to the method of the same name on
 * s_server, then returns that result as it is. The last two numbers in each VentityFuncSpec
 * attribute match the fewest and the most arguments the method accepts. For example, they are 2
 * and 4 for Random_Normal with its optional bounds, and 0 and 0 for Random.
 */
using SynoLio;

namespace VentityRuntimeFunctions
{
    /// <summary>
    /// Random draws. CodeGenerator.VisitFunction replaces "VentityRuntimeFunctions.RandomFunctions"
    /// in the compilable name with "MyVentityRandomServer", so generated code calls the method of
    /// the same name on the model's own SynoLio.VentityRandomServer (seeded per run). The type name
    /// and the method names must therefore stay exactly those of VentityRandomServer. The static
    /// bodies draw from one shared unseeded server, for direct calls. KeywordRandom marks the
    /// calling equation as random and dynamic (ParseResults).
    /// </summary>
    public static class RandomFunctions
    {
        /// <summary>
        /// Created once for the whole process. Every direct call advances this one sequence, so
        /// each value depends on every draw made before it from anywhere in the process.
        /// </summary>
        private static readonly VentityRandomServer s_server = new VentityRandomServer();
        /// <summary>
        /// Guards s_server. Every method holds it for the whole draw, including both branches of
        /// the bounded overloads.
        /// </summary>
        private static readonly object s_lock = new object();

        [VentityFuncSpec("Random", "Returns a uniform random number in [0, 1).", "Random()", ObjectIdentifierType.KeywordRandom, 0, 0)]
        public static double Random()
        {
            // Because the draw happens inside the lock, two direct calls never run inside s_server
            // at the same time.
            lock (s_lock) return s_server.Random();
        }

        [VentityFuncSpec("Random_Uniform", "Returns a uniform random number in [from, to).", "Random_Uniform(from, to)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_Uniform(double from, double to)
        {
            lock (s_lock) return s_server.Random_Uniform(from, to);
        }

        [VentityFuncSpec("Random_Normal", "Returns a normally distributed random number; with min and max, redrawn until it lies in [min, max].", "Random_Normal(mean, stddev, min, max)", ObjectIdentifierType.KeywordRandom, 2, 4)]
        public static double Random_Normal(double mean, double stddev, double min = double.NegativeInfinity, double max = double.PositiveInfinity)
        {
            lock (s_lock)
            {
                // Infinite defaults mean no bounds were passed, so the unbounded overload runs. If
                // only one bound is given, as in Random_Normal(0, 1, 0), max stays +∞ and the
                // bounded overload still runs with the range [0, +∞).
                if (double.IsNegativeInfinity(min) && double.IsPositiveInfinity(max))
                    return s_server.Random_Normal(mean, stddev);
                return s_server.Random_Normal(mean, stddev, min, max);
            }
        }

        [VentityFuncSpec("Random_Bernoulli", "Returns 1 with probability prob, otherwise 0.", "Random_Bernoulli(prob)", ObjectIdentifierType.KeywordRandom, 1, 1)]
        public static double Random_Bernoulli(double prob)
        {
            lock (s_lock) return s_server.Random_Bernoulli(prob);
        }

        [VentityFuncSpec("Random_Binomial", "Returns the number of successes in trials draws with success probability prob.", "Random_Binomial(prob, trials)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_Binomial(double prob, double trials)
        {
            lock (s_lock) return s_server.Random_Binomial(prob, trials);
        }

        [VentityFuncSpec("Random_Exponential", "Returns an exponentially distributed random number with the given rate.", "Random_Exponential(rate)", ObjectIdentifierType.KeywordRandom, 1, 1)]
        public static double Random_Exponential(double rate)
        {
            lock (s_lock) return s_server.Random_Exponential(rate);
        }

        [VentityFuncSpec("Random_Gamma", "Returns a gamma distributed random number with the given shape and rate.", "Random_Gamma(shape, rate)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_Gamma(double shape, double rate)
        {
            lock (s_lock) return s_server.Random_Gamma(shape, rate);
        }

        [VentityFuncSpec("Random_Triangular", "Returns a triangular distributed random number between lower and upper with its mode at peak.", "Random_Triangular(lower, upper, peak)", ObjectIdentifierType.KeywordRandom, 3, 3)]
        public static double Random_Triangular(double lower, double upper, double peak)
        {
            lock (s_lock) return s_server.Random_Triangular(lower, upper, peak);
        }

        [VentityFuncSpec("Random_Beta", "Returns a beta distributed random number with shape parameters a and b.", "Random_Beta(a, b)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_Beta(double a, double b)
        {
            lock (s_lock) return s_server.Random_Beta(a, b);
        }

        [VentityFuncSpec("Random_Weibull", "Returns a Weibull distributed random number with the given shape and scale.", "Random_Weibull(shape, scale)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_Weibull(double shape, double scale)
        {
            lock (s_lock) return s_server.Random_Weibull(shape, scale);
        }

        [VentityFuncSpec("Random_NegativeBinomial", "Returns a negative binomial distributed random number with success probability p and n successes.", "Random_NegativeBinomial(p, n)", ObjectIdentifierType.KeywordRandom, 2, 2)]
        public static double Random_NegativeBinomial(double p, double n)
        {
            lock (s_lock) return s_server.Random_NegativeBinomial(p, n);
        }

        /// <summary>
        /// Takes a mean x and optional bounds, which allows one to three arguments, as the
        /// attribute states.
        /// </summary>
        [VentityFuncSpec("Random_Poisson", "Returns a Poisson distributed random number with mean x; with min and max, redrawn until it lies in [min, max].", "Random_Poisson(x, min, max)", ObjectIdentifierType.KeywordRandom, 1, 3)]
        public static double Random_Poisson(double x, double min = double.NegativeInfinity, double max = double.PositiveInfinity)
        {
            lock (s_lock)
            {
                // Same rule as Random_Normal: the bounded overload runs whenever either bound is
                // finite. With x = 4 and only max = 10, the bounds passed on are (-∞, 10].
                if (double.IsNegativeInfinity(min) && double.IsPositiveInfinity(max))
                    return s_server.Random_Poisson(x);
                return s_server.Random_Poisson(x, min, max);
            }
        }
    }
}
