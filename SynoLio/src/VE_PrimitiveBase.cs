/*
 * Static properties hold the current time slice, the slice count, the timestamp and the simulated
 * date, shared process-wide.
 */
using System;

namespace SynoLio
{
    public class VE_PrimitiveBase
    {
        public static int RTModel_CurrentTimeSlice { get; set; }
        public static int RTModel_NumberOfTimeSlices { get; set; }

        public static double RTModel_CurrentTimeStamp { get; set; }

        public static System.DateTime RTModel_CurrentSimDateTime { get; set; }
    }
}
