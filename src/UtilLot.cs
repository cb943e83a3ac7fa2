/*
 * Picks a dictionary key at random, weighted by its value; returns 0 for an empty dictionary or a
 * non-positive total.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilLot
{
	public UtilLot ()
	{
	}

	public static int Lot(Dictionary<int, int> targetDict) {
		if (targetDict.Count <= 0) {
			return 0;
		}
		int totalPoint = 0;
		foreach (KeyValuePair<int, int> pair in targetDict) {
			totalPoint += pair.Value;
		}
		if (totalPoint <= 0) {
			return 0;
		}
		// With {1:3, 2:1}, a draw of 0 to 2 returns 1 and a draw of 3 returns 2.
		int lottedPoint = Random.Range (0, totalPoint);
		totalPoint = 0;
		foreach (KeyValuePair<int, int> pair in targetDict) {
			totalPoint += pair.Value;
			if (lottedPoint < totalPoint) {
				return pair.Key; 
			}
		}

		//アウトだったらゼロ（抽選しないID）にして返す
		return 0; 
	}
}
