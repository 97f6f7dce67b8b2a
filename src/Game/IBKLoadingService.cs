/*
 * Loading tracker: ReportProgress<T> takes a percentage01 value, and events announce progress
 * updates and completion.
 */
using System;

namespace BoardKings.Game {
  public interface IBKLoadingService {
    event Action ProgressComplete;
    event Action<float> ProgressUpdated;

    bool IsLoaded { get; }

    void ReportProgress<T>(float percentage01);
  }
}
