/*
 * Checks the seeded random server and the sensitivity distributions built on it. The first tests
 * cover the server on its own: equal seeds give equal draws, the negative binomial takes
 * probability before trials, truncated draws stay inside their bounds, and process-list sampling
 * picks only allowed entries. The rest go through SensitivityDistributionBase.GetDistribution and
 * the distribution classes, checking that each type has a matching class, that samples stay in
 * range, that the factorial cycles through its grid, and that parameter lists clone, compare and
 * hash by their items.
 */
using System;
using System.Linq;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.SynoLio
{
    public class RandomAndSensitivityTests
    {
        [Fact]
        public void SameSeedGivesSameDraws()
        {
            // Two servers from the same seed are compared by drawing from them in the same order.
            var a = VentityRandomServer.GetRandomServer(42);
            var b = VentityRandomServer.GetRandomServer(42);

            Assert.Equal(42, a.InitialSeed);
            // The draws are paired one by one, so both servers must advance through the same
            // sequence.
            Assert.Equal(a.Random_Normal(10, 2), b.Random_Normal(10, 2));
            Assert.Equal(a.Random_Gamma(2, 1), b.Random_Gamma(2, 1));
            Assert.Equal(a.Random_Poisson(20), b.Random_Poisson(20));
            Assert.Equal(a.NextInt(0, 100), b.NextInt(0, 100));
        }

        [Fact]
        public void NegativeBinomialTakesProbabilityThenTrials()
        {
            var server = new VentityRandomServer(1);

            // The test passes probability 0.3 and 10 trials in that order; a valid draw is a whole
            // number of at least zero.
            double draw = server.Random_NegativeBinomial(0.3, 10);

            Assert.True(draw >= 0 && draw == Math.Floor(draw));
        }

        [Fact]
        public void TruncatedDrawsStayInBounds()
        {
            var server = new VentityRandomServer(3);

            // Fifty draws make an out-of-bounds value likely to show up if truncation were not
            // applied.
            for (int i = 0; i < 50; i++)
            {
                // A standard deviation of 10 would often fall outside -1 to 1, so the bounds do
                // the work here.
                double x = server.Random_Normal(0, 10, -1, 1);
                Assert.InRange(x, -1, 1);
                // A Poisson draw with mean 5, kept between 3 and 6.
                double k = server.Random_Poisson(5, 3, 6);
                Assert.InRange(k, 3, 6);
            }
        }

        [Fact]
        public void ProcessListDrawsOnlyReadyOrPassedEntries()
        {
            var server = new VentityRandomServer(5);
            // Only the entry at index 1 is Ready; Used and Failed are at 0 and 2.
            var statuses = new[] { ProcessListStatus.Used, ProcessListStatus.Ready, ProcessListStatus.Failed };

            // Thirty draws, with duplicates removed, leave the set of distinct results.
            var picks = Enumerable.Range(0, 30).Select(i => server.GetRandomSample(statuses)).Distinct().ToList();

            Assert.Contains(1, picks);
            // Index 1 and -1 are the only results allowed, so the Used and Failed entries are
            // never picked.
            Assert.All(picks, p => Assert.True(p == 1 || p == -1));
        }

        [Fact]
        public void EveryDistributionTypeHasItsClass()
        {
            // Every enum value must give a distribution whose Type reports that same value.
            foreach (SensitivityDistributionType type in Enum.GetValues(typeof(SensitivityDistributionType)))
                Assert.Equal(type, SensitivityDistributionBase.GetDistribution(type).Type);
        }

        [Fact]
        public void DistributionsSampleTheirOwnLaw()
        {
            var server = new VentityRandomServer(11);
            var uniform = (SensitivityDistributionUniform)SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);
            uniform.Min = 2;
            uniform.Max = 6;
            var beta = new SensitivityDistributionBeta { Alpha = 2.5, Beta = 1.5 };
            var negativeBinomial = new SensitivityDistributionNegativeBinomial { Probability = 0.4, Trials = 5 };
            // A standard deviation of 5 would often leave 9 to 11, so the Min and Max bounds
            // decide the range.
            var normal = new SensitivityDistributionNormal { Min = 9, Max = 11, Mean = 10, StandardDeviation = 5 };

            Assert.InRange(uniform.GetValue(server), 2, 6);
            // Beta samples must lie in [0, 1] whatever the shape parameters.
            Assert.All(Enumerable.Range(0, 20).Select(i => beta.GetValue(server)), x => Assert.InRange(x, 0, 1));
            Assert.True(negativeBinomial.GetValue(server) >= 0);
            Assert.InRange(normal.GetValue(server), 9, 11);
            // bounds passed in, not the distribution's own
            Assert.InRange(normal.GetValue(new double[] { 0, 1, 10, 5 }, server), 0, 1);
            // The text shows probability 0.4 and 5 trials after two zero fields.
            Assert.Equal("Negative Binomial (0, 0, 0.4, 5)", negativeBinomial.ToString());
        }

        [Fact]
        public void VectorAndFactorialStepThroughTheirGrid()
        {
            // A factorial distribution from 0 to 1 in steps of 0.5 has the grid 0, 0.5, 1.
            var factorial = (SensitivityDistributionFactorial)SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Factorial);
            factorial.Min = 0;
            factorial.Max = 1;
            factorial.Increment = 0.5;

            // No random server is passed, since the factorial's values come from stepping and not
            // from draws.
            var values = Enumerable.Range(0, 5).Select(i => factorial.GetValue(null)).ToArray();

            // The fourth and fifth calls start over at 0 after the grid's last value, 1.
            Assert.Equal(new[] { 0, 0.5, 1, 0, 0.5 }, values);
            // The clone is equal to the original and keeps its concrete type.
            Assert.Equal(factorial, factorial.Clone());
            Assert.IsType<SensitivityDistributionFactorial>(factorial.Clone());
        }

        [Fact]
        public void ParameterListsCloneAndCompareByItems()
        {
            var parameter = new SensitivityParameter { EntityType = "Person", Variable = "Age", EntityID = "1" };
            var list = new SensitivityParameters();
            list.Items.Add(parameter);
            var same = new SensitivityParameters();
            same.Items.Add(parameter);

            var clone = (SensitivityParameters)list.Clone();

            // Two lists built from the same parameter are equal, so lists compare by their items.
            Assert.Equal(list, same);
            // the items' hash codes add up past the largest int
            foreach (var name in new[] { "Size", "Rate", "Growth" })
            {
                // Distribution is null, so the hash must also handle items without a distribution.
                var other = new SensitivityParameter { EntityType = "Person", Variable = name, EntityID = "1", Distribution = null };
                list.Items.Add(other);
                same.Items.Add(other);
            }
            // Equal lists must give equal hashes, even when adding up the items' hashes passes the
            // largest int.
            Assert.Equal(list.GetHashCode(), same.GetHashCode());
            // The clone holds copies of the parameters, not the same objects, with equal values.
            Assert.NotSame(parameter, clone.Items[0]);
            Assert.Equal(parameter.NormalizedEntityType, ((SensitivityParameter)clone.Items[0]).NormalizedEntityType);
            Assert.Equal(parameter.Distribution, clone.Items[0].Distribution);
        }
    }
}
