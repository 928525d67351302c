namespace PeltaLin.UIKit
{
  /// <summary>
  /// Contract for a background task that is identified by Id and can be started and stopped;
  /// IsRunning reports whether it is currently running.
  /// </summary>
  internal interface ITask
  {
    /// <summary>
    /// Gets a value indicating whether this instance is running.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is running; otherwise, <c>false</c>.
    /// </value>
    bool IsRunning { get; }

    /// <summary>
    /// Gets the id.
    /// </summary>
    /// <value>
    /// The id.
    /// </value>
    string Id { get; }

    /// <summary>
    /// Runs this task.
    /// </summary>
    void Run();

    /// <summary>
    /// Stops this task.
    /// </summary>
    void Stop();
  }
}
