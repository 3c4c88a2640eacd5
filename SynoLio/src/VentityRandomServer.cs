/*
 * Draws a model's random numbers from one MathNet thread-safe source, seeded either by the caller
 * or with a value drawn at construction, so InitialSeed can replay the sequence. Uniform, normal,
 * Bernoulli and binomial draws check or clamp their inputs. Other distributions pass straight to
 * MathNet samplers, and Poisson counts are computed here using RandomServer.gammln.
 * GetRandomSample and GetRandomWeightedSample pick an index whose ProcessListStatus is Ready or
 * Passed, returning -1 after a few failed tries. Every method advances the same source, so the
 * call order changes the results.
 */
using System;
using MathNet.Numerics.Distributions;
using MathNet.Numerics.Random;

namespace SynoLio
{// Need to use math.net here because the Real type can be set by the user in the Model Settings screen.  The ExtendedArrayMath doesn't use the model's primitives.
    public class VentityRandomServer
    {
        public int InitialSeed { get; }
        private System.Random randomSource;
        /// <summary>
        /// A throwaway, randomly seeded source only draws a non-negative seed. The source is then
        /// rebuilt from that seed so that InitialSeed reproduces this run.
        /// </summary>
        public VentityRandomServer()
        {
            randomSource = new MathNet.Numerics.Random.SystemRandomSource(true);
            InitialSeed = randomSource.Next();
            randomSource = new MathNet.Numerics.Random.SystemRandomSource(InitialSeed, true);
        }

        /// <summary>
        /// Two servers built with the same seed yield the same sequence for the same sequence of
        /// calls.
        /// </summary>
        public VentityRandomServer(int seed)
        {
            randomSource = new MathNet.Numerics.Random.SystemRandomSource(seed, true);
            InitialSeed = seed;
        }

        /// <summary>
        /// A null seed gets a fresh random seed; any value, 0 included, is used as the seed.
        /// </summary>
        public static VentityRandomServer GetRandomServer(int? seed)
        {
            if (seed != null && seed.HasValue)
                return new VentityRandomServer(seed.Value);

            return new VentityRandomServer();
        }

        public double NextDouble()
        {
            return randomSource.NextDouble();
        }

        public int NextInt()
        {
            return randomSource.Next();
        }

        /// <summary>
        /// min is inclusive and max exclusive, as in System.Random.
        /// </summary>
        public int NextInt(int min, int max)
        {
            return randomSource.Next(min, max);
        }

        public double Random()
        {
            return randomSource.NextDouble();
        }

        /// <summary>
        /// NaN inputs or a negative deviation return NaN without drawing, so the source does not
        /// advance. A deviation of 0 goes on to MathNet.
        /// </summary>
        public double Random_Normal(double mean, double stddev)
        {
            if (double.IsNaN(mean) || double.IsNaN(stddev) || stddev < 0)
                return double.NaN;

            return Normal.Sample(randomSource, mean, stddev); 
        }

        public double Random_Normal(double mean, double stddev, double min, double max)
        {
            if (double.IsNaN(mean) || double.IsNaN(stddev) || stddev < 0)
                return double.NaN;

            // Rejection sampling redraws up to 2000 times and keeps the first value inside [min,
            // max], both ends inclusive. A distant window, such as mean 0, deviation 1 and window
            // [10, 11], nearly always uses all 2000 draws.
            var tries = 0;
            while (tries < 2000)
            {
                var value = Normal.Sample(randomSource, mean, stddev);
                if (value >= min && value <= max)
                    return value;
                tries++;
            }

            // A NaN bound makes every comparison above false, so it arrives here after 2000 draws
            // and returns NaN.
            if (double.IsNaN(min) || double.IsNaN(max))
                return double.NaN;

            // Otherwise falls back to a uniform value between min and max, which loses the normal
            // shape.
            return Random_Uniform(min, max);
        }

        /// <summary>
        /// Maps a draw u in [0, 1) onto the range: from 2 and to 6 with u 0.25 gives 3. If to is
        /// below from, the range runs downward; equal bounds return from.
        /// </summary>
        public double Random_Uniform(double from, double to)
        {
            double rand = 0;
            rand = randomSource.NextDouble();
            return from + rand * (to - from);
        }

        /// <summary>
        /// Probabilities are clamped, so -0.2 behaves as 0 and 1.5 as 1. The result is 0 or 1 as a
        /// double.
        /// </summary>
        public double Random_Bernoulli(double prob) 
        {
            if (double.IsNaN(prob))
                return double.NaN;

            if (prob < 0)
                prob = 0;
            else if(prob > 1)
                prob = 1;

            return  Bernoulli.Sample(randomSource, prob);
        }

        public double Random_Binomial(double prob, double trials)
        {
            // Any exception thrown by the sampler inside this block is caught and returned as NaN.
            try
            {
                // Trials are truncated toward zero, so 2.9 runs 2 trials and 0.5 runs none.
                var n = (int)trials;
                // Zero trials return 0 before prob is checked, even when prob is NaN.
                if (n == 0)
                    return 0;
                // A prob outside [0, 1], a NaN prob or negative trials give NaN.
                return prob >= 0 && prob <= 1 && n >= 1
                         ? Binomial.Sample(randomSource, prob, n)
                         : double.NaN;
            }
            catch(Exception ex)
            {
                var message = ex.Message;
                return double.NaN;
            }
        }

        /// <summary>
        /// This sampler and those below pass their parameters to MathNet without checking them
        /// here; x is passed as the exponential rate.
        /// </summary>
        public double Random_Exponential(double x)
        {
            return Exponential.Sample(randomSource, x); 
        }

        /// <summary>
        /// Gamma is parameterised by shape and rate, not scale.
        /// </summary>
        public double Random_Gamma(double shape, double rate)
        {
            return Gamma.Sample(randomSource, shape, rate);
        }

        /// <summary>
        /// MathNet takes lower, upper and then the mode, which is named peak here.
        /// </summary>
        public double Random_Triangular(double lower, double upper, double peak)
        {
            return Triangular.Sample(randomSource, lower, upper, peak);
        }

        public double Random_Beta(double a, double b)
        {
            return Beta.Sample(randomSource, a, b);
        }

        public double Random_Weibull(double shape, double scale)
        {
            return Weibull.Sample(randomSource, shape, scale); 
        }

        /// <summary>
        /// n is passed as MathNet's first parameter and p as its second, the reverse of this
        /// method's order.
        /// </summary>
        public double Random_NegativeBinomial(double p, double n)
        {
            return NegativeBinomial.Sample(randomSource, n, p);
        }

        /// <summary>
        /// Runs the same draw as the one-argument Random_Poisson, repeated up to 2000 times until
        /// the whole-number result lies in [min, max], both ends inclusive.
        /// </summary>
        public double Random_Poisson(double x, double min, double max)
        {
            double em, t, g;
            var tries = 0;
            while (tries < 2000)
            {
                if (x < 12.0)
                {
                    // Use direct method.

                    g = Math.Exp(-x);
                    em = -1;
                    t = 1.0;

                    do
                    {
                        em += 1;
                        t *= randomSource.NextDouble();
                    } while (t > g);
                }
                else
                {
                    // Use Rejection method

                    var sq = Math.Sqrt(2d * x);
                    var alxm = Math.Log(x);
                    g = x * alxm - RandomServer.gammln(x + 1d);

                    while (true)
                    {
                        var y = Math.Tan(Math.PI * randomSource.NextDouble());
                        em = sq * y + x;

                        if (em < 0)
                            continue;

                        // A NaN mean returns NaN at once, without the bounds being used.
                        if (double.IsNaN(em))
                            return double.NaN;

                        em = Math.Floor(em);

                        t = 0.9 * (1d + y * y) * Math.Exp(em * alxm - RandomServer.gammln(em + 1d) - g);

                        if (randomSource.NextDouble() <= t)
                            break;
                    }   
                }
                if (em >= min && em <= max)
                    return em;
                tries++;
            }
            // After 2000 misses, returns a uniform value in [min, max), which need not be a whole
            // number.
            return Random_Uniform(min, max);
        }

        /// <summary>
        /// Computes a Poisson count with mean x. Small means multiply uniforms directly; larger
        /// means use rejection against a Cauchy-shaped comparison curve. The result is a whole
        /// number held in a double.
        /// </summary>
        public double Random_Poisson(double x)
        {
            double em, t, g;
            // Below 12, the count is how many uniforms are multiplied before the product falls to
            // e^-x or below. For x = 2, e^-2 ≈ 0.135, and draws 0.5, 0.4, 0.5 give products 0.5,
            // 0.2, 0.1, so em ends at 2. A mean of 0 or less gives 0 after one draw.
            if (x < 12.0)
            {
                // Use direct method.

                g = Math.Exp(-x);
                em = -1;
                t = 1.0;

                do
                {
                    em += 1;
                    t *= randomSource.NextDouble();
                } while (t > g);
            }
            else
            {
                // Use Rejection method
                double sq = Math.Sqrt(2 * x);
                // The candidate em spreads around x by sqrt(2x) times the tangent of a uniform
                // angle. g holds x·ln x − ln(x!), so the ratio t below compares em's probability
                // with that of the mean.
                double alxm = Math.Log(x);
                g = x*alxm - RandomServer.gammln(x + 1);

                while (true)
                {
                    var y = Math.Tan(Math.PI * randomSource.NextDouble());
                    em = sq*y + x;

                    // Negative candidates are discarded and redrawn, with no limit on the count.
                    if (em < 0)
                        continue;

                    // A NaN x reaches this branch, because NaN < 12 is false, and gives a NaN em,
                    // which is returned instead of looping.
                    if (double.IsNaN(em))
                        return double.NaN;

                    // Floor turns the candidate into a whole count before t is computed. The draw
                    // is kept when a fresh uniform is at most t.
                    em = Math.Floor(em);
                    t = 0.9*(1 + y*y)*Math.Exp(em*alxm - RandomServer.gammln(em + 1) - g);

                    if (randomSource.NextDouble() <= t)
                        break;
                }
            }
           
            return em;
        }

        /// <summary>
        /// Returns the index of a Ready or Passed entry, or -1. An empty array gives -1, a single
        /// entry is checked directly, and longer arrays are tried at random.
        /// </summary>
        public int GetRandomSample(ProcessListStatus[] inputStatuses)
        {
            var sample = -1;
            var length = inputStatuses.Length;
            if(length < 1)
                return -1;
            // A single entry gives 0 or -1 from its status. Any other status falls through to the
            // loop, where the only possible pick is 0 again, and the method ends at -1.
            if (length == 1)
            {
                switch (inputStatuses[0])
                {
                    case ProcessListStatus.Ready:
                    case ProcessListStatus.Passed:
                        return 0; //Just get the first one that is available. 
                    case ProcessListStatus.Failed:
                    case ProcessListStatus.Used:
                        return -1;
                }
            }
            //Here is were a random load sharing scheme is made with a maximum selection of 10 times. 
            var count = 0;
            //Set the iterations to try to find a good candidate. 
            var maxSelectionAttempts = length < 10 ? length : 10;
            // Tries min(length, 10) picks, with repeats allowed: 4 entries get 4 tries and 50
            // entries get 10. So -1 can be returned while a usable entry still exists.
            while (count++ < maxSelectionAttempts)
            {
                // Truncating u·length gives each index an equal chance; u 0.73 with 4 entries
                // picks index 2.
                sample = (int)(randomSource.NextDouble() * length);
                switch (inputStatuses[sample])
                {
                    case ProcessListStatus.Ready:
                    case ProcessListStatus.Passed:
                        return sample; //Picked good random sample. 
                }
            }

            return -1; //Could not find a good random sample.

        }

        /// <summary>
        /// Picks an index with probability proportional to its weight among the first count
        /// entries. cumulativeWeights must be non-decreasing and end at totalWeight. A pick that is
        /// not Ready or Passed is retried, up to min(count, 3) tries, after which -1 is returned.
        /// </summary>
        public int GetRandomWeightedSample(ProcessListStatus[] inputStatuses, double[] cumulativeWeights, double totalWeight, int count)
        {
            //Here is were a random load sharing scheme is made with a maximum selection of 10 times. 
            var loopCount = 0;
            //Set the iterations to try to find a good candidate. 
            var maxSelectionAttempts = count < 3 ? count : 3;
            while (loopCount++ < maxSelectionAttempts)
            {
                // One uniform u sets both the target value, u·totalWeight, and a starting guess,
                // index u·count. The guess is exact when the weights are equal and is walked up or
                // down otherwise.
                var index = randomSource.NextDouble();
                var value = totalWeight*index;  //Random number from 0 to total weight
                var sample = (int)(count*index);

                // Walks down while the entry below still exceeds value, stopping at index 0, so
                // the walk ends on the lowest index whose cumulative weight exceeds value.
                if (cumulativeWeights[sample] > value)
                {
                    // Look below our first pick to see if a cummulative value
                    // is still higher than our goal.   This handles of
                    // cases where we were on the boundry of several weights that
                    // are equal.
                    if (sample > 0)
                    {
                        while (cumulativeWeights[sample - 1] > value)
                        {
                            if (--sample == 0)
                                break;
                        }
                    }
                }
                else
                {
                    // Walks up until the cumulative weight reaches value. With weights 1 and 3,
                    // cumulative [1, 4] and u 0.4, value is 1.6 and the guess is 0; since 1 < 1.6,
                    // index 1 is chosen. Some entry within the array must reach value.
                    while (cumulativeWeights[sample] < value)
                    {
                        sample += 1;
                    }
                }
                // A chosen index that is not Ready or Passed uses up one try.
                switch (inputStatuses[sample])
                {
                    case ProcessListStatus.Ready:
                    case ProcessListStatus.Passed:
                        return sample;
                }
            }

            return -1; //Could not find a good random sample.

        }
    }
}
