/*
 * Wraps the attached TextMesh as a UI component and holds static formatting helpers. Durations in
 * milliseconds become day/hour/minute/second strings with grey unit letters, integers become G/M/K
 * groups, and a UTC time becomes a local clock string. text, color and fontSize read and write the
 * TextMesh on every access, while textEx goes through a cached TextMeshEx.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class UILabel : UIComponent {

	public UILabel () : base(){ }
	
	public string text{
		get{
			return GetComponent <TextMesh>().text;
		}
		
		set{
			GetComponent <TextMesh>().text = value;
		}
	}
	
	public override Color color{
		get{
			return GetComponent <TextMesh>().color;
		}
		
		set{
			GetComponent <TextMesh>().color = value;
		}
	}
	
	public int fontSize{
		get{
			return GetComponent <TextMesh>().fontSize;
		}
		
		set{
			GetComponent <TextMesh>().fontSize = value;
		}
	}
	
	private TextMeshEx _textMeshEx;
	/// <summary>
	/// The TextMeshEx is looked up on first use and then cached; the setter does nothing when none
	/// is attached.
	/// </summary>
	public string textEx {
		get{
			if(_textMeshEx == null){
				_textMeshEx = GetComponent <TextMeshEx>();
			}
			return _textMeshEx.text;
		}

		set{
			if(_textMeshEx == null){
				_textMeshEx = GetComponent <TextMeshEx>();
			}
			if(_textMeshEx != null){
				_textMeshEx.setText(value);
			}
		}
	}
	
	/// <summary>
	/// ms × 10000 gives ticks. Each unit letter in format enables that unit, and each emitted unit
	/// is subtracted before the next one. 90061000 ms gives 1D1H1M1S, while "HM" gives 25H1M
	/// because the days stay in the hours. Units below 1 are left out, so less than a second
	/// returns an empty string.
	/// </summary>
	public static string getTimeCostString(long ms, string format = "DHMS" ){
		TimeSpan ts = new TimeSpan(ms * 10000);

		string result = string.Empty;
		if(format.Contains("D") && ts.TotalDays >= 1){
			int day = Mathf.FloorToInt((float)ts.TotalDays);
			result += day.ToString() + "<color=#808080ff>D</color>";
			ts = ts.Subtract(new TimeSpan(day, 0, 0, 0));
		}
		
		if(format.Contains("H") && ts.TotalHours >= 1){
			int hour = Mathf.FloorToInt((float)ts.TotalHours);
			result += hour.ToString() + "<color=#808080ff>H</color>";
			ts = ts.Subtract(new TimeSpan(hour, 0, 0));
		}
		
		if(format.Contains("M") && ts.TotalMinutes >= 1){
			int minute = Mathf.FloorToInt((float)ts.TotalMinutes);
			result += minute.ToString() + "<color=#808080ff>M</color>";
			ts = ts.Subtract(new TimeSpan(0, minute, 0));
		}
		
		if(format.Contains("S") && ts.TotalSeconds >= 1){
			int second = Mathf.FloorToInt((float)ts.TotalSeconds);
			result += second.ToString() + "<color=#808080ff>S</color>";
		}
		
		return result;
	}
	
	/// <summary>
	/// More than one day shows whole days, and under one minute shows "&lt;1M". Anything else shows
	/// hours and minutes, so exactly 86400000 ms gives 24H.
	/// </summary>
	public static string getTimePastString(long ms){
		TimeSpan ts = new TimeSpan(ms * 10000);

		string result = string.Empty;
		if(ts.TotalDays > 1){
			result = Mathf.FloorToInt((float)ts.TotalDays).ToString() + "<color=#808080ff>D</color>";
		} else if(ts.TotalMinutes < 1){
			result = "<1<color=#808080ff>M</color>";
		} else {
			result = getTimeCostString(ms, "HM");
		}

		return result + " AGO";
	}
	
	/// <summary>
	/// Hours are not wrapped at 24: 90000000 ms gives 25:00:00, and 3723000 ms gives 1:02:03.
	/// </summary>
	public static string getTimeLeftString(long ms){
		if (ms <= 0) {
			return "-:--:--";
		}

		TimeSpan ts = new TimeSpan(ms * 10000);
		return string.Format ("{0}:{1:00}:{2:00}", Mathf.FloorToInt ((float)ts.TotalHours), ts.Minutes, ts.Seconds);
	}
	
	/// <summary>
	/// Places the icon, then the gap, then the label from left to right, with the whole pair
	/// centred on center. Label width 1, icon 0.5 and gap 0.08 give a total of 1.58. The icon
	/// centre lands at −0.54 and the label centre at +0.29 from center.
	/// </summary>
	public static void centerWithIcon (UIIcon icon, UILabel label, Vector3 center, float gap = 0.08f){
		float labelWidth = label.renderer.bounds.size.x;// get label width
		float iconWidth = icon.renderer.bounds.size.x;// get icon width
		float width = labelWidth + gap + iconWidth;
		
		icon.transform.position = center + Vector3.right * (-width/2f + iconWidth/2f);
		label.transform.position = icon.transform.position + Vector3.right * (iconWidth/2f + gap + labelWidth/2f);
	}

	
	/// <summary>
	/// Letters in format enable groups, and a group appears only when the number reaches it.
	/// 1234567 gives 1M234K567. With "M1" it gives 1M234567, because the thousands stay in the
	/// remainder.
	/// </summary>
	public static string getGMK1formatedNumber(int number, string format = "GMK1"){
		string result = string.Empty;
		if(format.Contains("G") && number >= 1000000000){
			int digit = number / 1000000000;
			result += digit.ToString() + "G";
			number -= digit * 1000000000;
		}

		if(format.Contains("M") && number >= 1000000){
			int digit = number / 1000000;
			result += digit.ToString() + "M";
			number -= digit * 1000000;
		}

		if(format.Contains("K") && number >= 1000){
			int digit = number / 1000;
			result += digit.ToString() + "K";
			number -= digit * 1000;
		}
		
		if(format.Contains("1")){
			result += number;
		}
		return result;
	}
	
	/// <summary>
	/// Uses the digit count: 999 gives "1", 1000 gives "K", and 2500000 gives "M".
	/// </summary>
	public static string getMagnitudeOrder(int number){
		int order = Mathf.FloorToInt (Mathf.Log10(number));

		string result = "1";

		if(order >= 3 && order < 6){
			result = "K";
		} else if (order >= 6 && order < 9){
			result = "M";
		} else if (order >= 9){
			result = "G";
		}

		return result;
	}
	
	/// <summary>
	/// Only the whole hours of the current local offset are applied and printed. 10:30 UTC at +8
	/// gives 18:30(GMT+8).
	/// </summary>
	public static string getLocalTimeZone (DateTime utcTime, bool withDayOfWeek = true){
		TimeSpan tz = new DateTimeOffset(DateTime.Now).Offset;
		DateTime d = utcTime.AddHours (tz.Hours);
		string dayOfWeek = string.Empty;
		if (withDayOfWeek) {
			dayOfWeek = DatabaseManager.getRuntime().localeString (
				new object [] {"timeFormat", d.DayOfWeek.ToString()}) + " ";
		}
	
		return dayOfWeek +
			d.ToString ("HH:mm") + "(GMT" + (tz.Hours >= 0?"+":"-") + Mathf.Abs( tz.Hours) + ")";
	}
}
