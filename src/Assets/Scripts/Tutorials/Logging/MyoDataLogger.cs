using System.IO;

/// <summary>
/// Appends lines to a file. The file is opened only if logging is enabled at construction, so
/// enabling logging later writes nothing.
/// </summary>
public class MyoDataLogger
{
    private StreamWriter logFile;
    private string logFileName;

    public MyoDataLogger(string fileName, bool enabled)
    {
        this.logFileName = fileName;
        this.loggingEnabled = enabled;

        if (loggingEnabled) logFile = File.AppendText(this.logFileName);
    }

    /// <summary>
    /// Gets or sets a value indicating whether [logging enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [logging enabled]; otherwise, <c>false</c>.
    /// </value>
    public bool loggingEnabled { get; set; }

    /// <summary>
    /// Finalizes an instance of the <see cref="MyoDataLogger"/> class.
    /// </summary>
    ~MyoDataLogger()
    {
        // Releases the file if Close was never called; flush or dispose errors are ignored.
        if (this.logFile != null)
        {
            try { this.logFile.Flush(); this.logFile.Dispose(); }
            catch
            {
            }

            this.logFile = null;
        }
    }

    /// <summary>
    /// Logs the data.
    /// </summary>
    /// <param name="data">The data.</param>
    public void LogData(string data)
    {
        if (loggingEnabled && this.logFile != null) this.logFile.WriteLine(data);
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void Close()
    {
        // logFile is nulled after closing, so calling Close again does nothing.
        if (this.logFile != null)
        {
            try { this.logFile.Flush(); this.logFile.Dispose(); }
            catch
            {
            }

            this.logFile = null;
        }
    }
}
