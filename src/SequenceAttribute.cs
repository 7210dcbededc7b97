/*
 * Extends ObjectAttribute with flags for how an action argument takes linked values.
 */
using UnityEngine;

[System.Serializable]
public class SequenceAttribute : ObjectAttribute
{
   public SequenceAttribute inputAction;
   public bool isReference;
   /// <summary>
   /// GetInputValues pulls linked values only into slots with this set.
   /// </summary>
   public bool takesInputAction = true;

   public void RenderAppropriate(UnityEngine.Rect rect)
   {
	}
	
	/// <summary>
	/// Copies fields one by one, so inputAction and value refer to the same objects as the
	/// original.
	/// </summary>
	public SequenceAttribute Clone() {
		SequenceAttribute clone = new SequenceAttribute ();
		clone.attributeType = this.attributeType;
		clone.inputAction = this.inputAction;
		clone.isReference = this.isReference;	
		clone.isSingleEventMapped = this.isSingleEventMapped;
		clone.isTriggerOperationMapped = this.isTriggerOperationMapped;
		clone.name = this.name;
		clone.takesInputAction = this.takesInputAction;
		clone.value = this.value;
	    clone.valueString = this.valueString;
	    clone.valueUnity = this.valueUnity;		
		return clone;
	}
}
