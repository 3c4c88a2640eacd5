/*
 * Turns new records of an optimization report into chart points and table rows, one batch at a
 * time. Each GetRecords call takes only the records appended since the previous call. Every new
 * record goes into the full lists and improvements also go into the improvement lists. The "New"
 * lists get all new records or only improvements, depending on showAll. Its cursors assume earlier
 * records were already delivered, so it belongs with one report.
 */
using System ;
using System.Collections.Generic ;
using System.Linq ;

using DevExpress.XtraCharts ;

using SynoLio.Results ;

namespace GalraTia.Optimization ;

internal class RecordAdapter {
    private readonly RuntimeTaskReportOptimization _report ;
    private          int                           _lastIndex ;
    private          int                           _lastImprIndex ;
    public           int                           PayoffNameStartIndex => _report.PayoffNameStartIndex ;

    public RecordAdapter ( RuntimeTaskReportOptimization report ) { _report = report ; }

    internal void GetRecords ( List <SeriesPoint>            points         ,
                               List <SeriesPoint>            imprPoints     ,
                               List <Tuple <object [], bool>> rows           ,
                               List <Tuple <object [], bool>> imprRows       ,
                               List <SeriesPoint>            pointsNew      ,
                               List <Tuple <object [], bool>> rowsNew        ,
                               bool                          showAll          ) {
        int records      = _report.Records.Count ;
        int imprv        = _report.ImprRecords.Count ;
        // For example, if 10 records were read before and 13 exist now, GetRange(10, 3) runs and
        // the cursor moves to 13. With nothing new the lists stay untouched.
        int deltaRecords = records - _lastIndex ;

        if ( deltaRecords < 1 ) { return ; }

        // This cursor only follows the ImprRecords count; which records count as improvements
        // comes from each record's IsImprovement flag.
        int deltaImpr = imprv - _lastImprIndex ;
        List <RuntimeTaskReportOptimization.Record> recs = _report.Records.GetRange ( _lastIndex ,
                                                                                      deltaRecords ) ;

        _lastIndex     += deltaRecords ;
        _lastImprIndex += deltaImpr ;

        foreach ( RuntimeTaskReportOptimization.Record record in recs ) {
            SeriesPoint point = new( record.Iteration ,
                                     record.Payoff ) { Tag = record.IsImprovement } ;
            points.Add ( point ) ;

            if ( record.IsImprovement ) { imprPoints.Add ( point ) ; }

            if ( showAll || record.IsImprovement ) { pointsNew.Add ( point ) ; }

            // Row layout is iteration, payoff, the record's field values, then seed. The same
            // point and row objects are shared by every list they are added to.
            List <object> values             = new() { record.Iteration , record.Payoff } ;
            IEnumerable <object> fieldValues = record.FieldValues.Cast <object> () ;
            values.AddRange ( fieldValues ) ;
            values.Add ( record.Seed ) ;
            Tuple <object [] , bool> row = Tuple.Create ( values.ToArray () ,
                                                          record.IsImprovement ) ;
            rows.Add ( row ) ;

            if ( record.IsImprovement ) { imprRows.Add ( row ) ; }

            if ( showAll || record.IsImprovement ) { rowsNew.Add ( row ) ; }
        }
    }
}
