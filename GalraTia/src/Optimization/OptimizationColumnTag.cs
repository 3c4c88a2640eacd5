/*
 * Describes one column: the entity type and report field it belongs to, whether it is a parameter,
 * and its relative and calendar time.
 */
namespace GalraTia.Optimization {
    using System ;
    using SynoLio.Results ;
    internal class OptimizationColumnTag {
        public string EntityType { get; set; }
        public RuntimeTaskReportOptimization.FieldInfo FieldInfo { get; set; }
        public bool IsParameter { get; set; }
        public double Time { get; set; } 
        public DateTime CalendarTime { get; set; } 
    }
}
