/*
 * Writes each Unity log message to a CSV file in persistent storage as one quoted row holding the
 * time, sender, text and stack trace. The first error, exception or assert whose text contains
 * neither "[EGL]" nor "GLSL" closes the file and opens a localized Android dialog. Choosing YES
 * mails the log and quits the app, and every later message is ignored.
 */
using System;
using System.IO;
using I2.Loc;
using UnityEngine;

public class ErrorLogger : Singleton<ErrorLogger>
{
	private const string quote = "\"";
	private const string separator = "\",\"";
	private const string lineEnding = "<br /> \r\n";
	private const string mailto = "support@studio.example";

	private StreamWriter SW;
	private string sender;
	private bool HasError;
	private bool Sended;

	protected override void InitOnAwake()
	{
		SW = new StreamWriter(Application.persistentDataPath + "/Log.csv");
		// Writes an empty row, then the session header: time, version text, device type, and model
		// with OS. The writer's constructor replaces any earlier file.
		WriteLog(string.Empty, string.Empty, string.Empty, string.Empty);
		WriteLog(DateTime.Now.ToString(),
			(Resources.Load("ZD2/version") as TextAsset).text,
			SystemInfo.deviceType.ToString(),
			SystemInfo.deviceModel + " " + SystemInfo.operatingSystem);
		Application.logMessageReceived += HandleLog;
	}

	private void OnDestroy()
	{
		if (SW != null) SW.Close();
		Application.logMessageReceived -= HandleLog;
	}

	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		if (HasError && Sended) return;

		if (type == LogType.Log || type == LogType.Warning)
		{
			stackTrace = string.Empty;
			// For plain logs and warnings that contain "color", the text before the first space
			// becomes the sender and is cut from the message.
			if (logString.Contains("color"))
			{
				sender = logString.Substring(0, logString.IndexOf(" "));
				logString = logString.Substring(logString.IndexOf(" ") + 1);
			}
			else
				sender = string.Empty;
		}
		else if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
			if (!logString.Contains("[EGL]") && !logString.Contains("GLSL"))
			{
				sender = type.ToString();
				HasError = true;
			}
		WriteLog(DateTime.Now.ToString(), sender, logString, stackTrace);
		if (HasError && !Sended)
		{
			Sended = true;
			// Closing flushes the buffered rows to disk, so SendLog can read the whole file.
			SW.Close();
			string title;
			LocalizationManager.TryGetTermTranslation("Error", out title);
			string message;
			LocalizationManager.TryGetTermTranslation("SendLog", out message);
			string Send;
			LocalizationManager.TryGetTermTranslation("Send", out Send);
			string Cancel;
			LocalizationManager.TryGetTermTranslation("Cancel", out Cancel);

			AndroidDialog dialog = AndroidDialog.Create(title, message, Send, Cancel);
			dialog.ActionComplete += onDialogClose;
		}
	}

	private void onDialogClose(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.YES)
			SendLog();
	}

	public void SendLog()
	{
		var log = File.ReadAllLines(Application.persistentDataPath + "/Log.csv");
		var msg = "I have an Error - see my log below:" + lineEnding + lineEnding;
		foreach (var l in log)
			msg += l + lineEnding;
		AndroidSocialGate.SendMail("Error report", msg, "Error report", mailto);
		Application.Quit();
	}

	private void WriteLog(string a, string b, string c, string d)
	{
		// Each field is wrapped in quotes and the fields are joined by ",":
		// WriteLog("a","b","c","d") gives the row "a","b","c","d".
		SW.WriteLine(quote + a + separator + b + separator + c + separator + d + quote);
	}
}
