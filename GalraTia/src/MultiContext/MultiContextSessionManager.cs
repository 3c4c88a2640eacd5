/*
 * Keeps sessions in a dictionary keyed by a number that starts at 1 and grows with each new
 * session, so a number is not handed out again after RemoveSession. Every other method looks a
 * session up by number and forwards the call to it. An unknown number gives null, false or no
 * action, not an error. The load, run, save and export calls start the session's async work and
 * return without waiting, so callers poll IsModelLoaded or IsModelExecutionComplete and read
 * GetLastError after a failure.
 */
using System.Collections.Generic ;

using SynoLio.Model ;

using GalraTia.Sensitivity ;

using GarveRo ;

namespace GalraTia.MultiContext {
    using SynoLio;
    using SynoLio.ModelInput;
    using VE_RuntimeManager.ModelInput;
    using GarveRo.Adapter;

    public class MultiContextSessionManager {
        public MultiContextSession GetNewSession() {
            // Post-increment: the first session gets 1 and the next gets 2.
            int          sessionNumber   = _nextSessionNumber++ ;
            MultiContextSession mcsession = new ( sessionNumber ) ;
            _sessions.Add ( sessionNumber ,
                            mcsession ) ;

            return mcsession;
        }

        public MultiContextSession GetSession(int sessionnumber) {
            this._sessions.TryGetValue(sessionnumber, out var session);
            return session;
        }

        public string GetLastError(int sessionnumber) {
            var session = GetSession(sessionnumber);
            return session?.LastError;
        }

        public void RemoveSession(int sessionnumber) { _sessions.Remove ( sessionnumber ) ; }

        /// <summary>
        /// Returns 0 whether or not the session exists or the load later succeeds; the outcome
        /// shows only through IsModelLoaded and GetLastError.
        /// </summary>
        public int LoadModel(int sessionnumber, string path) {
            var session = GetSession(sessionnumber);
            session?.LoadModelAsynch(path);
            return 0;
        }

        /// <summary>
        /// False both for an unknown session and for a load that is still running or has failed.
        /// </summary>
        public bool IsModelLoaded(int sessionnumber) {
            var session = GetSession(sessionnumber);
            if ( session?.LoadModelStatus == MultiContextStatus.ModelLoaded ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// If no load has completed, the session's run fails at once and records its error, so
        /// check IsModelLoaded first.
        /// </summary>
        public void RunModel(int sessionnumber) {
            var session = GetSession(sessionnumber);
            session?.RunModelAsynch();
        }

        public bool IsModelExecutionComplete(int sessionnumber) {
            var session = GetSession(sessionnumber);
            if ( session?.RunModelStatus == MultiContextStatus.ModelExecutionComplete ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs a run result on the session; any failure is recorded in the session's SaveStatus
        /// and LastError.
        /// </summary>
        public void SaveResults(int sessionnumber, string filepath) {
            var session = GetSession(sessionnumber);
            session?.SaveResultsAsync ( filepath ) ;
        }

        public void ExportResults(int sessionnumber, string filepath, string outputformat) {
            var session = GetSession(sessionnumber);
            session?.ExportResultsAsync ( filepath ,
                                          outputformat ) ;
        }

        public double[] GetResultsOneVariable(int    sessionnumber , string entitytypename , string entityname ,
                                              string variablename) {
            var session = GetSession(sessionnumber);
            return session?.GetResultsOneVariable(entitytypename, entityname, variablename);
        }

        public string[] GetEntityNamesForEntityType(int sessionnumber, string entitytypename) {
            var session = GetSession(sessionnumber);
            return session?.GetEntityNamesForEntityType(entitytypename);
        }

        public string[] GetVariableNamesForEntityType(int sessionnumber, string entitytypename) {
            var session = GetSession(sessionnumber);
            return session?.GetVariableNamesForEntityType(entitytypename);
        }

        public string[] GetEntityTypeNames(int sessionnumber) {
            var session = GetSession(sessionnumber);
            return session?.GetEntityTypeNames();
        }

        /// <summary>
        /// Queues the value on the session; it applies only at that session's next run.
        /// </summary>
        public void SetVariableValue(int    sessionnumber , string entitytypename , string entityname , string variablename ,
                                     double value) {
            var session = GetSession(sessionnumber);
            session?.SetVariableValue ( entitytypename ,
                                        entityname ,
                                        variablename ,
                                        value ) ;
        }

        public void ResetParameters(int sessionnumber) {
            var session = GetSession(sessionnumber);
            session?.ResetParameters();
        }

        readonly Dictionary <int , MultiContextSession> _sessions = new () ;

        int _nextSessionNumber = 1 ;
    }
}
