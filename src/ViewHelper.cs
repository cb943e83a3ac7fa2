/*
 * Static UI helpers: shift a RectTransform, check for one exact screen size, and format integer
 * times as seconds with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewHelper
{
	public static int IPHONE_X_OFFSET_X = 0;
	public static int IPHONE_X_OFFSET_Y = -25;
	public static int IPHONE_X_TOP_OFFSET_Y = -44;
	public static int IPHONE_X_BOTTOM_OFFSET_Y = 70;

	public static void MoveRectTransform (GameObject obj, float x, float y)
	{
		RectTransform rect = obj.GetComponent<RectTransform> ();
		var basePos = rect.anchoredPosition;
		basePos.x += x;
		basePos.y += y;
		rect.anchoredPosition = basePos;
	}

	public static bool IsMatchedIPhoneXScreenSize(){
		return Screen.width == 1125 && Screen.height == 2436;
	}

	// "((mins * 60) + secs).hundredths"
	public static string FormatRecord(int record){
		// The record is in milliseconds: 12345 gives 12 and 34, shown as "12.34", and the third
		// decimal is dropped.
		return string.Format("{0:D1}.{1:D2}", Mathf.FloorToInt(record / 1000), Mathf.FloorToInt(record % 1000 / 10));
	}

	public static string FormatLeaderboardRecord(long record){
		// The value is in hundredths, so 1234 gives "12.34".
		return string.Format("{0:D1}.{1:D2}", Mathf.FloorToInt(record / 100L), Mathf.FloorToInt(record % 100L));
	}
}
