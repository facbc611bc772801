/*
 * Keeps one shared event log, built on the first read of logger: a MyoDataLogger CSV in the data
 * folder's Logs directory, begun with a Time,Event header and a Sync row. Log adds rows stamped
 * with seconds since startup to three decimals; setting logger to null makes the next read open a
 * new file.
 */
using UnityEngine;
using System.IO;

public class GlobalLogger
{
	private static GlobalLogger _logger;
	private MyoDataLogger _dataLogger;
	 
	public static GlobalLogger logger
	{
		get
		{
			if (_logger == null)
			{
				//attempt to create global logger
				_logger = new GlobalLogger();
			}
			return _logger;
		}
		set
		{
			_logger = value;
		}
	}
	
	public GlobalLogger()
	{
		string logPath = Application.dataPath + "/Logs/";
		try { Directory.CreateDirectory(logPath); }
		catch
		{
		}

		// The name follows yyyyMMdd-HHmmss-Events.csv in local time.
		string logFileName = System.DateTime.Now.Year.ToString("D4") + System.DateTime.Now.Month.ToString("D2") + System.DateTime.Now.Day.ToString("D2") + "-" + System.DateTime.Now.Hour.ToString("D2") + System.DateTime.Now.Minute.ToString("D2") + System.DateTime.Now.Second.ToString("D2") + "-" + "Events" + ".csv";
		
		_dataLogger = new MyoDataLogger(logPath + logFileName, true);
		_dataLogger.LogData("Time,Event");
		_dataLogger.LogData(Time.realtimeSinceStartup.ToString("F3") + "," + "Sync");
	}
	
	public void Log(string logEvent)
	{
		_dataLogger.LogData(Time.realtimeSinceStartup.ToString("F3") + "," + logEvent);
	}
	
	public void Close()
	{
		_dataLogger.Close();
	}
}
