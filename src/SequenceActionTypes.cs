/*
 * Keeps a static map from action type name to category. Registering a name again replaces its
 * category.
 */
using System.Collections.Generic;

using UnityEngine;

public static class SequenceActionTypes
{
   public static Dictionary<string,string> actionTypes;

   static SequenceActionTypes () {
      actionTypes = new Dictionary<string, string>();
   }

   public static void RegisterActionType (string category, string typeName) {
      actionTypes [typeName] = category;
   }

   public static void FindAllSequenceActions()
	{
	}
}
