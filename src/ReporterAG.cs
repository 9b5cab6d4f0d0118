/*
 * Catches Unity log messages for the whole session and shows asserts, errors and exceptions in a
 * report window. Each entry is appended as rich text to logEnd, and that text replaces the
 * window's Text. The first error or exception also makes SendError assemble a report string
 * combining the log, device and game data, and PlayerPrefs values. The other public methods open
 * and close the window, resize its font, clear it, and forward events to an Android Google
 * Analytics singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReporterAG : MonoBehaviour
{
	/// <summary>
	/// colorEnd holds the RGBA hex colour for the current entry's title; logEnd is the accumulated
	/// log text.
	/// </summary>
	string colorEnd,
		   logEnd;
	/// <summary>
	/// This latch is never reset here, so SendError runs for the first error or exception only.
	/// </summary>
	private bool one_send;

	private void OnEnable()
	{
		// Keeps the object, and with it the subscription, alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
		Application.logMessageReceived += HandleLog;
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}
 
	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		// Only Assert, Error and Exception entries pass this filter; each is given the orange
		// title colour.
		if(type != LogType.Warning && type != LogType.Log)
		{
			string typeString;
			switch (type)
			{
				case LogType.Log:
					typeString = "Log";
					colorEnd = "ffffffff";
				break;
				case LogType.Assert:
					typeString = "Assert";
					colorEnd = "ffa500ff";
				break;
				case LogType.Error:
					typeString = "Error";
					colorEnd = "ffa500ff";
				break;
				case LogType.Exception:
					typeString = "Exception";
					colorEnd = "ffa500ff";
				break;
				case LogType.Warning:
					typeString = "Warning";
					colorEnd = "ffff00ff";
				break;
				default:
					typeString = "NULL";
					colorEnd = "ffffffff";
				break;
			}
			
			string story = string.Empty;
			// A stack trace section is added only when the trace is non-empty.
			if(stackTrace.Length > 0)
			story = "\n<b>Описание:</b>"+stackTrace;
			// logEnd grows until CleanText empties it with the shown text.
			logEnd = logEnd+"\n"+"<b>Тип:</b> "+typeString+"\n"+"<color=#"+colorEnd+"><b>Заголовок: "+logString+"</b></color>"+string.Empty+story;
		
			// Assert entries are shown in the window but do not trigger SendError.
			if(type == LogType.Error || type == LogType.Exception)
				if(!one_send)
				{
					one_send = true;
					SendError (logEnd, logString);
				}

			// выводим в окно вылеты
			transform.Find("CanvasReport/Window/ScrollView/Viewport/Content/Text").GetComponent<Text>().text = string.Empty+logEnd;
		}
	}
	
	void SendError (string logEnd, string title)
	{
		// msec and FPS are the last frame's.
		float deltaTime = Time.deltaTime;

		// For example, deltaTime 0.02 gives msec 20 and fps 50.
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		
		// Sections: game name and log, then device and graphics details, frame and session timings
		// with the scene and player count, then player identifiers and run count.
		string device_info = "==System Bug Report Log by Prinotor Games:=="+"\n"+
		"================================"+"\n"+
		"Название игры: "+PlayerPrefs.GetString("GameName")+"\n"+
		logEnd+"\n"+ // вылеты
		"================================"+"\n"+
		"==Об устройстве:=="+"\n"+
		"================================"+"\n"+
		"Модель: "+SystemInfo.deviceModel+"\n"+
		"Тип: "+SystemInfo.deviceType+"\n"+
		"Имя: "+SystemInfo.deviceName+"\n"+
		"UID: "+SystemInfo.deviceUniqueIdentifier+"\n"+
		"IMEI: "+PlayerPrefs.GetString("IMEI")+"\n"+
		"Оперативная память: "+SystemInfo.systemMemorySize+"\n"+
		"Разрешение экрана: "+Screen.width+"x"+Screen.height+"\n"+
		"Модель видеокарты: "+SystemInfo.graphicsDeviceName+"\n"+
		"Тип: "+SystemInfo.graphicsDeviceType+"\n"+
		"Производитель: "+SystemInfo.graphicsDeviceVendor+"\n"+
		"Многопоточность: "+SystemInfo.graphicsMultiThreaded+"\n"+
		"Уровень шейдеров: "+SystemInfo.graphicsShaderLevel+"\n"+
		"Кол-во процессоров: "+SystemInfo.processorCount+"\n"+
		"Тип процессора: "+SystemInfo.processorType+"\n"+
		"Макс. размер текстур: "+SystemInfo.maxTextureSize+"\n"+
		"Тени: "+SystemInfo.supportsShadows+"\n"+
		"Видеопамять: "+SystemInfo.graphicsMemorySize+"\n"+
		"================================"+"\n"+
		"==О игре:=="+"\n"+
		"================================"+"\n"+
		"FPS: "+fps+"\n"+
		"Msec: "+msec+"\n"+
		"Версия игры: "+PlayerPrefs.GetString("versionName")+"\n"+
		"Версия кода игры: "+PlayerPrefs.GetString("versionCode")+"\n"+
		"Название сцены: "+Application.loadedLevelName+"\n"+
		"Длительность сессии карты: "+Time.timeSinceLevelLoad+"\n"+
		"Длительность сессии игры: "+Time.time+"\n"+
		"Кол-во игроков на сервере: "+PhotonNetwork.playerList.Length+"\n"+
		"================================"+"\n"+
		"==О игроке:=="+"\n"+
		"================================"+"\n"+
		"Google имя игрока: "+PlayerPrefs.GetString("GoogleName")+"\n"+
		"Google ID игрока: "+PlayerPrefs.GetString("GoogleID")+"\n"+
		"Количество запусков игры: "+PlayerPrefs.GetInt("count_run")+"\n"+
		"================================"+"\n"+
		"==JSON Prefs:=="+"\n"+
		"================================"+"\n"+
		"=JSON={JSON}=JSON="+"\n"+
		"================================";
	}
	
	public void OpenWindow ()
	{
		// Opening and closing swap the window with its open button, so exactly one of them is
		// visible.
		transform.Find("CanvasReport/Window").gameObject.SetActive(true);
		transform.Find("CanvasReport/ButtonOpen").gameObject.SetActive(false);
	}
	
	public void CloseWindow ()
	{
		transform.Find("CanvasReport/Window").gameObject.SetActive(false);
		transform.Find("CanvasReport/ButtonOpen").gameObject.SetActive(true);
	}
	
	public void FontsChange (string action)
	{
		switch(action)
		{
			case "+":
			// Each call changes the size by 5 points, with no bounds.
			transform.Find("CanvasReport/Window/ScrollView/Viewport/Content/Text").GetComponent<Text>().fontSize += 5;
			break;
			case "-":
			transform.Find("CanvasReport/Window/ScrollView/Viewport/Content/Text").GetComponent<Text>().fontSize -= 5;
			break;
		}
	}
	
	public void CleanText ()
	{
		transform.Find("CanvasReport/Window/ScrollView/Viewport/Content/Text").GetComponent<Text>().text = string.Empty;
		// Clears both the displayed text and the accumulated log. one_send stays set.
		logEnd = string.Empty;
	}
	
	/*Analytics*/
	public void SendEvent (string[] ArrayString)
	{
		// The array needs at least three elements.
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(ArrayString[0], ArrayString[1], ArrayString[2]);
	}
	
	public void SendEventLong (string[] ArrayString)
	{
		// The array needs at least five elements.
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(ArrayString[0], ArrayString[1], ArrayString[2], ArrayString[3], ArrayString[4]);
	}
	
	public void SendView (string appScreen)
	{
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendView(appScreen);
	}
}
