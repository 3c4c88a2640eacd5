/*
 * Returns whichever of two statuses has the larger underlying integer value, so enum order decides
 * severity.
 */
using System;
using System.Linq;


namespace SynoLio
{
    public static class VErrorStatusUtil
    {
        public static VErrorStatus MaxStatus(VErrorStatus status1, VErrorStatus status2)
        {
            return (VErrorStatus)Math.Max((int)status1, (int)status2);
        }
    }
}
