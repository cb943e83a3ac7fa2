/*
 * Axis and snap-unit enums, with helpers that mask vector components by axis and give each unit's
 * length as a factor of one meter.
 */
using UnityEngine;

namespace ProGrids {

	public enum Axis
	{
		X,
		Y,
		Z,
		NegX,
		NegY,
		NegZ
	}

	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}

	/**
	 * Helpers for Axis and SnapUnit values.
	 */
	public static class pg_Enum
	{
		/// <summary>
		/// Zeroes the component along the axis and keeps the other two. Negative axes mask the same
		/// component as positive ones, so (2,3,4) with NegY gives (2,0,4).
		/// </summary>
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(0, 1, 1));
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1, 0, 1));
				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(1, 1, 0));
			}
			return v;
		}

		/// <summary>
		/// Keeps only the component along the axis, so (2,3,4) with Z gives (0,0,4). A value
		/// outside the enum returns v unchanged.
		/// </summary>
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(1, 0, 0));
				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(0, 1, 0));
				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(0, 0, 1));
			}
			return v;
		}

		public static float SnapUnitValue(SnapUnit su)
		{
			switch(su)
			{
				case SnapUnit.Meter:		return 1f;
				case SnapUnit.Centimeter:	return .01f;
				case SnapUnit.Millimeter:	return .001f;
				case SnapUnit.Inch:			return .025399987f;
				case SnapUnit.Foot:			return .30479999346328f;
				case SnapUnit.Yard:			return .9144f;
				case SnapUnit.Parsec:		return 5f;
			}

			// Values not in the enum fall back to a factor of one.
			return 1f;
		}
	}
}
