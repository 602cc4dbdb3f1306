/*
 * Converts any enum value to its underlying number as an int.
 */
using System;
using UnityEngine;

public static class EnumExtensions 
{
	public static int ToInt( this Enum enumValue)
	{
		return Convert.ToInt32 (enumValue);
	}
}
