/*
 * Wraps System.Random, either unseeded or with a fixed seed, and exposes uniform doubles in [0, 1)
 * and integers with min inclusive and max exclusive.
 */
using System;

namespace SynoLio
{
    public class CaseInsensitiveRandomWrapper
    {
        private readonly Random _random;

        public CaseInsensitiveRandomWrapper()
        {
            _random = new Random();
        }

        public CaseInsensitiveRandomWrapper(int seed)
        {
            _random = new Random(seed);
        }

        public double NextDouble()
        {
            return  _random.NextDouble();
        }

        public int NextInt(int min, int max)
        {
            return _random.Next(min, max);
        }
    }
}
