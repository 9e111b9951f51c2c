/*
 * Sends a single start event: Init gathers screen size, time zone and Android build properties
 * into a JSON body, posts it, and only logs on error. On other platforms the Android fields come
 * out empty.
 */
using UnityEngine;
using System.Collections;
using System;
using Prime31;

public class StatisticsCollector{

	/// <summary>
	/// Reads a static string field of a Java class; returns an empty string off Android and
	/// "unknown" if the lookup throws.
	/// </summary>
	private static string getVal(string pPlace, string pVal) {
		if (Application.platform!=RuntimePlatform.Android)
			return string.Empty;
		string ret = "unknown";
		try {
			AndroidJavaObject javaObject = new AndroidJavaObject(pPlace);
			ret =  javaObject.GetStatic<string>(pVal);
		} catch {
			Debug.Log("err while get "+pPlace+" "+pVal);
		}
		return ret;
	}

	/// <summary>
	/// Works like getVal but reads a long field and returns it as decimal text.
	/// </summary>
	private static string getInt(string pPlace, string pVal) {
		if (Application.platform!=RuntimePlatform.Android)
			return string.Empty;
		long val = 0;
		try {
			AndroidJavaObject javaObject = new AndroidJavaObject(pPlace);
			val =  javaObject.GetStatic<long>(pVal);
			return "" + val;
		} catch {
			Debug.Log("err while get "+pPlace+" "+pVal);

			return "unknown";
		}
	}

	private static string getVersion() {
		// Takes the text before the first '/' and returns its first space-separated token made
		// only of digits and dots (codes 48-57 and 46), so "Android OS 4.4.2 / API-19" gives
		// "4.4.2".
		string[] data =  SystemInfo.operatingSystem.Split('/');
		if (data.Length>0) {
			string[] localData = data[0].Split(' ');
			foreach(string subStr in localData) {
				bool numbers = true;
				foreach(char c in subStr) {
					if ( (c>=48 && c<=57) || c == 46) {
						continue;
					} else {
						numbers = false;
					}
				}
				if (numbers) {
					return subStr;
				}
			}
			return "unknown";
		} else {
			return SystemInfo.operatingSystem;
		}
	}

	private static string getNumVersion() {
		// Finds a space-separated token of the form API-n and returns n, so "API-19" yields "19".
		string[] data =  SystemInfo.operatingSystem.Split(' ');
		foreach(string subLine in data) {
			string[] subData = subLine.Split('-');
			if (subData.Length==2 &&  subData[0] == "API")
				return subData[1];
		}
		return "unknown";
	}

	/// <summary>
	/// Coroutine that must be run with StartCoroutine; it resumes after the request finishes.
	/// </summary>
	public static IEnumerator Init(string pAppName) {
		JsonObject device = new JsonObject();
		device.Add("orientation","landscape");
		device.Add("fingerprint",getVal("android.os.Build", "FINGERPRINT"));
		device.Add("timezone",System.DateTime.Now.ToString("zzz"));
		device.Add("bootLoader",getVal("android.os.Build", "BOOTLOADER"));
		device.Add("height",Screen.height.ToString());
		device.Add("width",Screen.width.ToString());
		device.Add("buildTime",getInt("android.os.Build", "TIME"));
		device.Add("androidId", SystemInfo.deviceUniqueIdentifier);
		device.Add("densityDpi",Screen.dpi.ToString());
		device.Add("radio", getVal("android.os.Build", "RADIO"));
		device.Add("serial",getVal("android.os.Build", "SERIAL"));
		device.Add("version",getVersion());
		device.Add("sdkVersion",getNumVersion());

		JsonObject data = new JsonObject();
		data.Add("device",device);

		// Seconds since the Unix epoch, formatted with the invariant culture so the decimal
		// separator is always a dot.
		data.Add("timestamp", System.DateTime.UtcNow.Subtract(new System.DateTime(1970,1,1,0,0,0,DateTimeKind.Utc)).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
		data.Add("appId",pAppName);
		data.Add("action", "start");

		string dataString = Json.encode(data);

		WWWForm form = new WWWForm();
		Hashtable postHeader = new Hashtable();
		
		System.Text.UTF8Encoding encoding =  new System.Text.UTF8Encoding();
		postHeader.Add("Content-Type", "text/json");
		postHeader.Add("Content-Length",  dataString.Length);
		WWW www = new WWW ("http://adv.branefen.example/getb.php", encoding.GetBytes(dataString), postHeader);
		yield return www;

		
		// A failed request is only logged; nothing is retried or returned.
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(www.error);
		}
	}
}
