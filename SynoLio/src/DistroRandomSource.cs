/*
 * Holds a MathNet thread-safe random source that Reset replaces, seeded with the given value or
 * unseeded when null.
 */
using System;
using MathNet.Numerics.Random;

namespace SynoLio
{
  public class DistroRandomSource
  {
    int? m_seed;

    public Random StandardSource;

    public void Reset(int? seed)
    {
      m_seed = seed;

      StandardSource = m_seed == null
        ? new SystemRandomSource(true)
        : new SystemRandomSource(m_seed.Value, true);
    }
  }
}
