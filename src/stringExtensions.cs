/*
 * String helpers: pairing an array into a dictionary and converting text to int or bool with a
 * fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class stringExtensions
{
	public static Dictionary< string , string > ToDict( this string[] param )
	{
		Dictionary< string , string > dict = new Dictionary< string , string >();
		if ( param != null && param.Length > 0 )
		{
			// An odd count logs a warning and returns an empty dictionary; {"a","1","b","2"} gives
			// a→1 and b→2. A repeated key makes Add throw.
			if ( param.Length % 2 == 0 )
			{
				for ( int i = 0 ; i < param.Length ; i+=2 )
					dict.Add( param[i] , param[i+1] );
			}
			else
				Debug.LogWarning( "Invalid no of params :" + param.Length );
		}
		return dict;
	}

	public static bool IsNotNullOrEmpty( this string input )
	{
		return !string.IsNullOrEmpty( input );
	}

	public static int ToInt(this string number , int defaultInt )
	{
		int iRes = defaultInt;
		// Any conversion failure, such as "12x" or an out-of-range number, is swallowed and
		// defaultInt returned.
		try {
			if ( !string.IsNullOrEmpty( number ) )
			{
				iRes = Convert.ToInt32( number );
			}
		}
		catch {
		}

		return iRes;
	}

	public static bool ToBool(this string text , bool defaultVal )
	{
		bool bRes = defaultVal;
		// Only "true" or "false" text converts, with case ignored; "1" falls back to defaultVal.
		try {
			if ( !string.IsNullOrEmpty( text ) )
			{
				bRes = Convert.ToBoolean( text );
			}
		}
		catch {
		}
		return bRes;
	}
}
