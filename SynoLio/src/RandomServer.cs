/*
 * Keeps a DefaultChannel random wrapper that Reset rebuilds from an optional seed, and provides a
 * static log-gamma helper used by Poisson sampling in VentityRandomServer.
 */
using System;

namespace SynoLio
{
    public class RandomServer
    {
        int? m_seed;

        /// <summary>
        /// Private, so only code inside this class can create instances.
        /// </summary>
        private RandomServer()
        {
          
        }
        /// <summary>
        /// DefaultChannel stays null until Reset is first called.
        /// </summary>
        public void Reset(int? seed)
        {
            m_seed = seed;
            DefaultChannel = m_seed == null ? new CaseInsensitiveRandomWrapper() : new CaseInsensitiveRandomWrapper(m_seed.Value);
        }
        public CaseInsensitiveRandomWrapper DefaultChannel { get; private set; }
       
        /// <summary>
        /// Approximates the natural log of the gamma function for xx &gt; 0 with a fixed six-term
        /// series. With xx = em + 1 it gives ln(em!).
        /// </summary>
        public static double gammln(double xx)
        {
            double x, tmp, ser;
            double[] cof = new double[6] {  76.18009173, -86.50532033, 24.01409822,
              -1.231739516, 0.00120858003, -5.36382e-6 };
            x = xx - 1.0;
            tmp = x + 5.5;
            tmp -= (x + 0.5) * Math.Log(tmp);
            ser = 1.0;
            for (int j = 0; j < 6; j++)
            {
                x++;
                ser += cof[j] / x;
            }
            return -tmp + Math.Log(2.50662827465 * ser);
        }
    }
}
