/*
 * Callbacks a host application gives the runtime: task progress, iteration start, storage folder
 * and whether to overwrite results.
 */
namespace VE_RuntimeManager;

public interface IRuntimeAccessibleApp
{
    void RuntimeTaskFinished(object task, object result);
    void RuntimeTaskCreated(object task);
    void IterationStarted();
    string GetModelStorageDirPath();
    bool ShouldOverWriteResults();
}
