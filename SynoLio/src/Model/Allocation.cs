using System;
using System.Linq;
using MathNet.Numerics.Distributions;

namespace SynoLio.Model
{
    /// <summary>
    /// What the Allocate and Market actions of a running model compute: a quantity shared by priority, and the
    /// price at which a market clears.
    /// </summary>
    public static class Allocation
    {
        /// <summary>
        /// Shares the quantity among the requesters in the order of their priorities: none gets more than it asked
        /// for, and the shares sum to the quantity or to the total asked for, whichever is less. With no spread the
        /// higher priorities are served first, equal ones in proportion to what they ask; with a spread each share
        /// is the request times the normal probability of (priority - p) over the spread, p found so that the shares
        /// sum as they must. Whole numbers keep each share's floor and hand the units left to the largest remainders.
        /// </summary>
        public static double[] ByPriority(double quantity, double[] requests, double[] priorities, double[] spreads, bool wholeNumbers)
        {
            var n = requests.Length;
            var asked = requests.Select(r => Math.Max(0, r)).ToArray();
            var total = Math.Min(Math.Max(0, quantity), asked.Sum());
            var shares = new double[n];
            if (total >= asked.Sum())
                Array.Copy(asked, shares, n);
            else if (spreads.All(s => s <= 0))
            {
                var left = total;
                foreach (var level in Enumerable.Range(0, n).GroupBy(i => priorities[i]).OrderByDescending(g => g.Key))
                {
                    var wanted = level.Sum(i => asked[i]);
                    var part = wanted <= left ? 1 : left / wanted;
                    foreach (var i in level)
                        shares[i] = asked[i] * part;
                    left -= wanted * part;
                }
            }
            else
            {
                double Served(int i, double p) => spreads[i] > 0 ? Normal.CDF(0, spreads[i], priorities[i] - p) : priorities[i] > p ? 1 : 0;
                double Sum(double p) => Enumerable.Range(0, n).Sum(i => asked[i] * Served(i, p));
                double low = priorities.Min() - 40 * spreads.Max(), high = priorities.Max() + 40 * spreads.Max();
                for (var k = 0; k < 200; k++)
                {
                    var middle = (low + high) / 2;
                    if (Sum(middle) > total) low = middle; else high = middle;
                }
                var served = Sum(high);
                for (var i = 0; i < n; i++)
                    shares[i] = served > 0 ? Math.Min(asked[i], asked[i] * Served(i, high) * total / served) : 0;
            }
            if (!wholeNumbers)
                return shares;
            var whole = shares.Select(Math.Floor).ToArray();
            var units = (int)Math.Round(Math.Floor(total + 1e-9) - whole.Sum());
            foreach (var i in Enumerable.Range(0, n).Where(i => whole[i] + 1 <= asked[i] + 1e-9)
                         .OrderByDescending(i => shares[i] - whole[i]).ThenByDescending(i => priorities[i]).Take(units))
                whole[i]++;
            return whole;
        }

        /// <summary>
        /// The price at which the excess of demand over supply, which falls as the price rises, is nil: no price when
        /// supply meets demand at none, else the interval from 0 to a bound doubled until the excess turns negative,
        /// halved until it is closed.
        /// </summary>
        public static double ClearingPrice(Func<double, double> excessDemand)
        {
            if (excessDemand(0) <= 0)
                return 0;
            double low = 0, high = 1;
            for (var k = 0; k < 1000 && excessDemand(high) > 0; k++)
            {
                low = high;
                high *= 2;
            }
            for (var k = 0; k < 200; k++)
            {
                var middle = (low + high) / 2;
                if (excessDemand(middle) > 0) low = middle; else high = middle;
            }
            return (low + high) / 2;
        }
    }
}
