/*
 * Status values for a context, covering the loading, running and saving stages as well as OK,
 * Failed, None and Ready.
 */
namespace GalraTia.MultiContext;

public enum MultiContextStatus
{
    OK                     = 0,
    Failed                 = 1,
    LoadingModel           = 2,
    ModelLoaded            = 3,
    RunningModel           = 4,
    ModelExecutionComplete = 5,
    None                   = 6,
    Ready                  = 7,
    Saving                 = 8,
}
