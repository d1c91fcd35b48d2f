/*
 * Reports whether a JSONObject has the named field with the given JSON type; a missing field or
 * one of another type gives false.
 */
using System;
namespace MelriRia
{
	public static class JSONObjectExtensions 
	{
		public static bool hasFieldOfType(this JSONObject jsonObject, string fieldName, JSONObject.Type fieldType)
		{
			if (jsonObject.HasField(fieldName) && jsonObject.GetField(fieldName).type == fieldType)
			{
				return true;
			}
			return false;
		}
	}
}
