/*
 * Defines flow-graph nodes for arithmetic, for holding a value, for null checks and for
 * comparisons, each a SequenceAction subclass. Every node names and types its argument slots in
 * SetupNode. The arithmetic and store nodes keep the chosen data type as a string in slot 0, and
 * SetForType turns it into slot types for the value slots. Results are computed on demand in
 * GetOutputValue and written to output slot 0 before the base method returns it. The comparison
 * and null-check nodes also run as flow steps: StartAction computes the same bool and sends flow
 * down green link 0 for true or red link 1 for false.
 */
using UnityEngine;
using System;

///<summary>Adds two ints, floats, strings or vectors and outputs the result</summary>
[System.Serializable]
public class SeqAct_Add:SequenceAction
{
	/// <summary>
	/// These are the Arg Type names that GetOutputValue and SetForType switch on.
	/// </summary>
	string[] possibleTypes = {"INT", "FLOAT", "STRING", "VECTOR2", "VECTOR3"};

	public SeqAct_Add() {classType = "SeqAct_Add"; type = "Add"; category = "Logic";}

	/// <summary>
	/// With no in or out links the node is never stepped through by flow, and only hands its sum to
	/// whatever reads output slot 0.
	/// </summary>
	public override void SetupNode() {
		numInputs = 0;
		numOutputs = 0;
		numArgOutputs = 1;

		SetDefaultLinkColours();
		boxHeight = 110f;

		ResizeArgArray(3);

		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = false;
		// Only an unset Arg Type is defaulted, so a type chosen earlier is kept when SetupNode
		// runs again.
		if (actionArgs[0].value == null)
			actionArgs[0].value = "FLOAT"; //set default type

		actionArgs[1].name = "Add Val 1";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
		actionArgs[2].name = "Add Val 2";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;

		// Runs after the FLOAT defaults above so the chosen Arg Type overrides them; a name
		// outside the five known ones leaves both value slots as FLOAT.
		SetForType();

		//outputs
		ResizeOutputArgArray(1);
		outputArgs[0].name = "Result";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		actionArgs[0].SetSavedValue();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///output the result of performing the desired operation
	public override object GetOutputValue(int index) {

		// Input values are gathered before any argument is read here, so the sum uses the current
		// inputs.
		GetInputValues();

		// Any null slot, or a slot 0 not typed STRING, yields a null output instead of a sum.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.STRING) {
			outputArgs[0].value = null;
			// Each case converts both values the same way before adding: for VECTOR2, (1,2) and
			// (3,4) give (4,6); for STRING, "ab" and "cd" give "abcd".
			switch (actionArgs[0].ValueAsString()) {
				case "INT" :
					outputArgs[0].value = actionArgs[1].ValueAsInt() + actionArgs[2].ValueAsInt();
					break;
				case "FLOAT" :
					outputArgs[0].value = actionArgs[1].ValueAsFloat() + actionArgs[2].ValueAsFloat();
					break;
				case "STRING" :
					outputArgs[0].value = actionArgs[1].ValueAsString() + actionArgs[2].ValueAsString();
					break;
				case "VECTOR2" :
					outputArgs[0].value = actionArgs[1].ValueAsVector2() + actionArgs[2].ValueAsVector2();
					break;
				case "VECTOR3" :
					outputArgs[0].value = actionArgs[1].ValueAsVector3() + actionArgs[2].ValueAsVector3();
					break;
				// An unrecognised type name falls back to integer addition.
				default:
					outputArgs[0].value = actionArgs[1].ValueAsInt() + actionArgs[2].ValueAsInt();
					break;
			}
		} else {
			outputArgs[0].value = null;
		}

		return base.GetOutputValue(index);
	}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		// Unknown names match no case, so slots 1 and 2 keep whatever type they already had.
		switch (actionArgs[0].ValueAsString()) {
			case "INT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;
			case "FLOAT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
				actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;		
				break;
			case "STRING" :
				actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
				actionArgs[2].attributeType = ObjectAttribute.Type.STRING;		
				break;
			case "VECTOR2" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR2;
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR2;
				break;
			case "VECTOR3" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR3;
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR3;
				break;
		}
	}

}


///<summary>Compares two int, floats, or strings and outputs true or false</summary>
[System.Serializable]
public class SeqAct_BetterValueCompare:SequenceAction
{
	//type of value to do the comparison on
	string[] possibleTypes = {"FLOAT", "STRING"};
	//comparison operators allowed
	string[] possibleCompares = {"==", "!=", ">", "<", ">=", "<="};

	public SeqAct_BetterValueCompare() {classType = "SeqAct_BetterValueCompare"; type = "BetterValueCompare"; category = "Logic";}

	/// <summary>
	/// One in link and two out links; link 0 is coloured green for true and link 1 red for false,
	/// matching the indices StartAction picks.
	/// </summary>
	public override void SetupNode() {
		numInputs = 1;
		numOutputs = 2;

		SetDefaultLinkColours();
		outputLinkColors[0] = Color.green;
		outputLinkColors[1] = Color.red;

		ResizeArgArray(4);
		ResizeOutputArgArray(1);

		// Arg Type here is an int index, 0 for FLOAT and 1 for STRING, unlike the string names the
		// arithmetic nodes use.
		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		actionArgs[0].takesInputAction = false;
		if (actionArgs[0].value == null) {
			actionArgs[0].value = 0; //set default type to Float
		}

		// Comparison Type is an index into possibleCompares and must lie in 0 to 5; for example, 4
		// selects >=.
		actionArgs[1].name = "Comparison Type";
		actionArgs[1].attributeType = ObjectAttribute.Type.INT;
		actionArgs[1].takesInputAction = false;
		if (actionArgs[1].value == null) {
			actionArgs[1].value = 0; //set default comparison to ==
		}

		actionArgs[2].name = "Val 1 (left side)";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;
		actionArgs[3].name = "Val 2 (right side)";
		actionArgs[3].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[3].takesInputAction = true;

		// Runs after the FLOAT defaults so an Arg Type of 1 turns both value slots into STRING.
		SetForType();

		outputArgs[0].name = "Result (BOOL)";
		outputArgs[0].attributeType = ObjectAttribute.Type.BOOL;
	}

	public override void StartAction() {
		base.StartAction();

		// Needs all four slots; with fewer it only logs, leaving the completion flags unset.
		if (actionArgs.Length > 3) { //check for enough attributes
			bool result = Result();

			//set default exit link to first link
			if (result) {
				proceedDownLinkNums[0] = 0;
			} else {
				proceedDownLinkNums[0] = 1;
			}

			// The comparison finishes inside this call, so both completion flags are set here.
			actionComplete = true;
			actionDone = true;

		} else {
			Debug.LogError("Action " + type + " doesn't have enough actionargs");		
		}
	}

	public override void UpdateAction() {
		base.UpdateAction();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		// Types other than 0 and 1 leave slots 2 and 3 as they were.
		switch (actionArgs[0].ValueAsInt()) {
			case 0 : //FLOAT
				actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
				actionArgs[3].attributeType = ObjectAttribute.Type.FLOAT;		
				break;
			case 1 : //STRING
				actionArgs[2].attributeType = ObjectAttribute.Type.STRING;
				actionArgs[3].attributeType = ObjectAttribute.Type.STRING;		
				break;
		}
	}

	///output the result of performing the desired comparison
	public override object GetOutputValue(int index) {

		// Inputs are gathered before Result reads the slots, so the output reflects current
		// values.
		GetInputValues();

		outputArgs[0].value = Result();
		return base.GetOutputValue(index);
	}

	///Return the result of performing the desired comparison
	bool Result() {
		// All four slots must be set and both selector slots typed INT; otherwise it logs and
		// returns false.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[3].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.INT && actionArgs[1].attributeType == ObjectAttribute.Type.INT) {
			outputArgs[0].value = null;
			bool result = false; //can't compare null to anything

			int type = actionArgs[0].ValueAsInt();
			// The comparison index is used directly, so a value outside 0 to 5 throws when
			// indexing possibleCompares.
			string comparison = possibleCompares[actionArgs[1].ValueAsInt()];

			// A type other than 0 or 1 matches neither branch inside any case, so every operator
			// then returns false.
			switch (comparison) {
				case "==" :
					if (type == 0) { //FLOAT
						// Float tests compare the raw values with no tolerance.
						result = (actionArgs[2].ValueAsFloat() == actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						result = (actionArgs[2].ValueAsString() == actionArgs[3].ValueAsString());					
					}
					break;
				case "!=" :
					if (type == 0) { //FLOAT
						result = !(actionArgs[2].ValueAsFloat() == actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						result = (actionArgs[2].ValueAsString() != actionArgs[3].ValueAsString());					
					}
					break;
				case ">" :
					if (type == 0) { //FLOAT
						result = (actionArgs[2].ValueAsFloat() > actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						// Ordering tests are not defined for strings here: they log and leave
						// result false, so StartAction then takes link 1.
						Debug.LogError("Cannot perform " + comparison + " on string");				
					}
					break;
				case "<" :
					if (type == 0) { //FLOAT
						result = (actionArgs[2].ValueAsFloat() < actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						Debug.LogError("Cannot perform " + comparison + " on string");					
					}
					break;
				case ">=" :
					if (type == 0) { //FLOAT
						result = (actionArgs[2].ValueAsFloat() >= actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						Debug.LogError("Cannot perform " + comparison + " on string");					
					}
					break;
				case "<=" :
					if (type == 0) { //FLOAT
						result = (actionArgs[2].ValueAsFloat() <= actionArgs[3].ValueAsFloat());
					} else if (type == 1) { //STRING
						Debug.LogError("Cannot perform " + comparison + " on string");					
					}
					break;
			}

			return result;
		} else {
			outputArgs[0].value = null;
			Debug.LogError("Error in value compare args");
			return false;
		}
	}
}


///<summary>Divides two int or floats and outputs the result</summary>
[System.Serializable]
public class SeqAct_Divide:SequenceAction
{
	//type of values to expect
	string[] possibleTypes = {"INT", "FLOAT"};

	public SeqAct_Divide() {classType = "SeqAct_Divide"; type = "Divide"; category = "Logic";}

	/// <summary>
	/// Like the other arithmetic nodes, it has no flow links and works only through output slot 0.
	/// </summary>
	public override void SetupNode() {
		numInputs = 0;
		numOutputs = 0;
		numArgOutputs = 1;

		SetDefaultLinkColours();
		boxHeight = 110f;

		ResizeArgArray(3);

		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = false;
		if (actionArgs[0].value == null)
			actionArgs[0].value = "FLOAT"; //set default type

		actionArgs[1].name = "Divide Val 1";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
		actionArgs[2].name = "Divide Val 2";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;

		SetForType();

		//outputs
		ResizeOutputArgArray(1);
		outputArgs[0].name = "Result";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		actionArgs[0].SetSavedValue();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///output the result of performing the desired operation
	public override object GetOutputValue(int index) {

		GetInputValues();

		// Any null slot, or a slot 0 not typed STRING, leaves the output null.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.STRING) {
			outputArgs[0].value = null;
			switch (actionArgs[0].ValueAsString()) {
				case "INT" :
					// Integer division by zero is skipped, leaving the output null; otherwise it
					// truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
					if (actionArgs[2].ValueAsInt() != 0)
						outputArgs[0].value = actionArgs[1].ValueAsInt() / actionArgs[2].ValueAsInt();
					break;
				case "FLOAT" :
					// Float division has no zero check: 1 / 0 gives positive infinity and 0 / 0
					// gives NaN, as IEEE floats do.
					outputArgs[0].value = actionArgs[1].ValueAsFloat() / actionArgs[2].ValueAsFloat();
					break;
				// Unknown type names are treated as INT, with the same zero check.
				default:
					if (actionArgs[2].ValueAsInt() != 0)
						outputArgs[0].value = actionArgs[1].ValueAsInt() / actionArgs[2].ValueAsInt();
					break;
			}
		} else {
			outputArgs[0].value = null;
		}

		return base.GetOutputValue(index);
	}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		switch (actionArgs[0].ValueAsString()) {
			case "INT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;
			case "FLOAT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
				actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;		
				break;
			// Here the default case forces INT slots, matching the INT fallback in GetOutputValue.
			default:
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;

		}
	}

}


///<summary>Checks whether an object is null or not</summary>
[System.Serializable]
public class SeqAct_IsNull:SequenceAction
{
	public SeqAct_IsNull() {classType = "SeqAct_IsNull"; type = "IsNull"; category = "Logic";}

	/// <summary>
	/// One in link and two out links, coloured green for the null case and red for the set case.
	/// </summary>
	public override void SetupNode() {
		numInputs = 1;
		numOutputs = 2;

		SetDefaultLinkColours();
		outputLinkColors[0] = Color.green;
		outputLinkColors[1] = Color.red;

		ResizeArgArray(1);
		ResizeOutputArgArray(1);

		actionArgs[0].name = "Object To Check";
		actionArgs[0].attributeType = ObjectAttribute.Type.GAMEOBJECT;
		actionArgs[0].takesInputAction = true;
		if (actionArgs[0].value == null) {
			actionArgs[0].value = 0; //set default type
		}

		outputArgs[0].name = "Result (BOOL)";
		outputArgs[0].attributeType = ObjectAttribute.Type.BOOL;
	}

	public override void StartAction() {
		base.StartAction();

		if (actionArgs.Length > 0) { //check for enough attributes
			bool result = Result();

			//set default exit link to first link
			if (result) {
				proceedDownLinkNums[0] = 0;
			} else {
				proceedDownLinkNums[0] = 1;
			}

			actionComplete = true;
			actionDone = true;

		} else {
			Debug.LogError("Action " + type + " doesn't have enough actionargs");		
		}
	}

	public override void UpdateAction() {
		base.UpdateAction();
	}

	///output the result of performing the desired comparison
	public override object GetOutputValue(int index) {

		// Inputs are gathered first so the check sees the current value; StartAction calls Result
		// without this step.
		GetInputValues();

		outputArgs[0].value = Result();
		return base.GetOutputValue(index);
	}

	///Return the result of performing the desired comparison
	bool Result() {
		// True only when slot 0 holds no value at all.
		return (actionArgs[0].value == null);
	}
}



///<summary>Multiplies two int or floats and outputs the result</summary>
[System.Serializable]
public class SeqAct_Multiply:SequenceAction
{
	//type of values to expect
	string[] possibleTypes = {"INT", "FLOAT"};

	public SeqAct_Multiply() {classType = "SeqAct_Multiply"; type = "Multiply"; category = "Logic";}

	/// <summary>
	/// With no flow links, the product is reached only through output slot 0.
	/// </summary>
	public override void SetupNode() {
		numInputs = 0;
		numOutputs = 0;
		numArgOutputs = 1;

		SetDefaultLinkColours();
		boxHeight = 110f;

		ResizeArgArray(3);

		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = false;
		if (actionArgs[0].value == null)
			actionArgs[0].value = "FLOAT"; //set default type

		actionArgs[1].name = "Multiply Val 1";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
		actionArgs[2].name = "Multiply Val 2";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;

		SetForType();

		//outputs
		ResizeOutputArgArray(1);
		outputArgs[0].name = "Result";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		actionArgs[0].SetSavedValue();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///output the result of performing the desired operation
	public override object GetOutputValue(int index) {

		GetInputValues();

		// Any null slot, or a slot 0 not typed STRING, leaves the output null.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.STRING) {
			outputArgs[0].value = null;
			switch (actionArgs[0].ValueAsString()) {
				case "INT" :
					// INT products use C#'s default unchecked arithmetic, so an overflow wraps:
					// 65536 * 65536 gives 0.
					outputArgs[0].value = actionArgs[1].ValueAsInt() * actionArgs[2].ValueAsInt();
					break;
				case "FLOAT" :
					outputArgs[0].value = actionArgs[1].ValueAsFloat() * actionArgs[2].ValueAsFloat();
					break;
				// Unknown type names fall back to integer multiplication.
				default:
					outputArgs[0].value = actionArgs[1].ValueAsInt() * actionArgs[2].ValueAsInt();
					break;
			}
		} else {
			outputArgs[0].value = null;
		}

		return base.GetOutputValue(index);
	}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		switch (actionArgs[0].ValueAsString()) {
			case "INT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;
			case "FLOAT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
				actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;		
				break;
			// The default case forces INT slots, matching the INT fallback in GetOutputValue.
			default:
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;

		}
	}


}


///<summary>Stores a value of the desired type for later use</summary>
[System.Serializable]
public class SeqAct_Store:SequenceAction
{
	string[] possibleTypes = {"INT", "FLOAT", "STRING", "VECTOR2", "VECTOR3"};

	public SeqAct_Store() {classType = "SeqAct_Store"; type = "Store"; category = "Logic";}

	/// <summary>
	/// One in and one out link plus an output argument, so the node both passes flow through and
	/// exposes the converted value.
	/// </summary>
	public override void SetupNode() {
		numInputs = 1;
		numOutputs = 1;
		numArgOutputs = 1;

		SetDefaultLinkColours();
		boxHeight = 110f;

		// Only two slots: the type name and the value to hold.
		ResizeArgArray(2);

		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = false;
		if (actionArgs[0].value == null)
			actionArgs[0].value = "FLOAT"; //set default type

		actionArgs[1].name = "Store Val";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;

		SetForType();

		//outputs
		ResizeOutputArgArray(1);
		outputArgs[0].name = "Stored Value";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		actionArgs[0].SetSavedValue();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///complete action right away
	public override void StartAction() {
		// No work is done on start; the value is converted only when the output is read.
		base.StartAction();
		actionComplete = true;
	}
	
	///output the stored value as the desired type
	public override object GetOutputValue(int index) {
		// Reads the slots as they stand, without gathering inputs first, then converts Store Val
		// to the chosen type.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.STRING) {
			outputArgs[0].value = null;
			switch (actionArgs[0].ValueAsString()) {
				case "INT" :
					outputArgs[0].value = actionArgs[1].ValueAsInt();
					break;
				case "FLOAT" :
					outputArgs[0].value = actionArgs[1].ValueAsFloat();
					break;
				case "STRING" :
					outputArgs[0].value = actionArgs[1].ValueAsString();
					break;
				case "VECTOR2" :
					outputArgs[0].value = actionArgs[1].ValueAsVector2();
					break;
				case "VECTOR3" :
					outputArgs[0].value = actionArgs[1].ValueAsVector3();
					break;
				// Unknown type names return the value as an int.
				default:
					outputArgs[0].value = actionArgs[1].ValueAsInt();
					break;
			}
		} else {
			outputArgs[0].value = null;
		}

		return base.GetOutputValue(index);
	}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		// Unknown names leave slot 1 as FLOAT, the type SetupNode gave it just before.
		switch (actionArgs[0].ValueAsString()) {
			case "INT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				break;
			case "FLOAT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
				break;
			case "STRING" :
				actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
				break;
			case "VECTOR2" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR2;
				break;
			case "VECTOR3" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR3;
				break;
		}
	}


}


///<summary>Subtracts two int, floats, or vectors and outputs the result</summary>
[System.Serializable]
public class SeqAct_Subtract:SequenceAction
{
	string[] possibleTypes = {"INT", "FLOAT", "STRING", "VECTOR2", "VECTOR3"};

	public SeqAct_Subtract() {classType = "SeqAct_Subtract"; type = "Subtract"; category = "Logic";}

	/// <summary>
	/// With no flow links, the difference is reached only through output slot 0.
	/// </summary>
	public override void SetupNode() {
		numInputs = 0;
		numOutputs = 0;
		numArgOutputs = 1;

		SetDefaultLinkColours();
		boxHeight = 110f;

		ResizeArgArray(3);

		actionArgs[0].name = "Arg Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.STRING;
		actionArgs[0].takesInputAction = false;
		if (actionArgs[0].value == null)
			actionArgs[0].value = "FLOAT"; //set default type

		actionArgs[1].name = "Subtract Val 1";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
		actionArgs[2].name = "Subtract Val 2";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;

		SetForType();

		//outputs
		ResizeOutputArgArray(1);
		outputArgs[0].name = "Result";
		outputArgs[0].attributeType = ObjectAttribute.Type.FLOAT;

		actionArgs[0].SetSavedValue();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///output the result of performing the desired operation
	public override object GetOutputValue(int index) {

		GetInputValues();

		// Any null slot, or a slot 0 not typed STRING, leaves the output null.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.STRING) {
			outputArgs[0].value = null;
			switch (actionArgs[0].ValueAsString()) {
				case "INT" :
					outputArgs[0].value = actionArgs[1].ValueAsInt() - actionArgs[2].ValueAsInt();
					break;
				case "FLOAT" :
					outputArgs[0].value = actionArgs[1].ValueAsFloat() - actionArgs[2].ValueAsFloat();
					break;
				// STRING joins the two strings end to end, the same as Add.
				case "STRING" :
					outputArgs[0].value = actionArgs[1].ValueAsString() + actionArgs[2].ValueAsString();
					break;
				// Vectors subtract component by component: (5,5) minus (1,2) gives (4,3).
				case "VECTOR2" :
					outputArgs[0].value = actionArgs[1].ValueAsVector2() - actionArgs[2].ValueAsVector2();
					break;
				case "VECTOR3" :
					outputArgs[0].value = actionArgs[1].ValueAsVector3() - actionArgs[2].ValueAsVector3();
					break;
				// Unknown type names fall back to integer subtraction.
				default:
					outputArgs[0].value = actionArgs[1].ValueAsInt() - actionArgs[2].ValueAsInt();
					break;
			}
		} else {
			outputArgs[0].value = null;
		}

		return base.GetOutputValue(index);
	}

	///set the attribute types for values to correct types for the data type
	void SetForType() {
		// Unknown names match no case, so slots 1 and 2 keep their previous types.
		switch (actionArgs[0].ValueAsString()) {
			case "INT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.INT;
				actionArgs[2].attributeType = ObjectAttribute.Type.INT;		
				break;
			case "FLOAT" :
				actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
				actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;		
				break;
			case "STRING" :
				actionArgs[1].attributeType = ObjectAttribute.Type.STRING;
				actionArgs[2].attributeType = ObjectAttribute.Type.STRING;		
				break;
			case "VECTOR2" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR2;
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR2;
				break;
			case "VECTOR3" :
				actionArgs[1].attributeType = ObjectAttribute.Type.VECTOR3;
				actionArgs[2].attributeType = ObjectAttribute.Type.VECTOR3;
				break;
		}
	}


}


///<summary>Compares two value and outputs true or false</summary>
[System.Serializable]
public class SeqAct_ValueCompare:SequenceAction
{
	//comparison operators allowed
	string[] possibleCompares = {"==", "!=", ">", "<", ">=", "<="};

	public SeqAct_ValueCompare() {classType = "SeqAct_ValueCompare"; type = "ValueCompare"; category = "Logic";}

	/// <summary>
	/// Three slots: comparison index, left value and right value; there is no type selector, so
	/// both sides are always read as floats.
	/// </summary>
	public override void SetupNode() {
		numInputs = 1;
		numOutputs = 2;

		SetDefaultLinkColours();
		outputLinkColors[0] = Color.green;
		outputLinkColors[1] = Color.red;

		ResizeArgArray(3);
		ResizeOutputArgArray(1);

		actionArgs[0].name = "Comparison Type";
		actionArgs[0].attributeType = ObjectAttribute.Type.INT;
		actionArgs[0].takesInputAction = false;
		// Only an unset comparison is defaulted, so a chosen operator is kept when SetupNode runs
		// again.
		if (actionArgs[0].value == null) {
			actionArgs[0].value = 0; //set default comparison to ==
		}

		actionArgs[1].name = "Val 1 (left side)";
		actionArgs[1].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[1].takesInputAction = true;
		actionArgs[2].name = "Val 2 (right side)";
		actionArgs[2].attributeType = ObjectAttribute.Type.FLOAT;
		actionArgs[2].takesInputAction = true;

		outputArgs[0].name = "Result (BOOL)";
		outputArgs[0].attributeType = ObjectAttribute.Type.BOOL;
	}

	public override void StartAction() {
		base.StartAction();

		// Needs all three slots; with fewer it only logs, leaving the completion flags unset.
		if (actionArgs.Length > 2) { //check for enough attributes
			bool result = Result();

			//set default exit link to first link
			if (result) {
				proceedDownLinkNums[0] = 0;
			} else {
				proceedDownLinkNums[0] = 1;
			}

			actionComplete = true;
			actionDone = true;

		} else {
			Debug.LogError("Action " + type + " doesn't have enough actionargs");		
		}
	}

	public override void UpdateAction() {
		base.UpdateAction();
	}

	public override void RenderArguments(Vector2 offsetPosition, float scale) {}

	///output the result of performing the desired comparison
	public override object GetOutputValue(int index) {

		// Inputs are gathered before Result reads the slots, so the output reflects current
		// values.
		GetInputValues();

		outputArgs[0].value = Result();
		return base.GetOutputValue(index);
	}

	///Return the result of performing the desired comparison
	bool Result() {
		// Slot 0 must be set and typed INT, and both values must be set; otherwise it logs and
		// returns false.
		if (actionArgs[0].value != null && actionArgs[1].value != null && actionArgs[2].value != null && actionArgs[0].attributeType == ObjectAttribute.Type.INT) {
			outputArgs[0].value = null;
			bool result = false; //can't compare null to anything

			// For example, Comparison Type 3 picks <, so left 2 and right 5 give true and flow
			// takes link 0; an index outside 0 to 5 throws here.
			string comparison = possibleCompares[actionArgs[0].ValueAsInt()];

			switch (comparison) {
				case "==" :
					result = (actionArgs[1].ValueAsFloat() == actionArgs[2].ValueAsFloat());
					break;
				case "!=" :
					result = !(actionArgs[1].ValueAsFloat() == actionArgs[2].ValueAsFloat());
					break;
				case ">" :
					result = (actionArgs[1].ValueAsFloat() > actionArgs[2].ValueAsFloat());
					break;
				case "<" :
					result = (actionArgs[1].ValueAsFloat() < actionArgs[2].ValueAsFloat());
					break;
				case ">=" :
					result = (actionArgs[1].ValueAsFloat() >= actionArgs[2].ValueAsFloat());
					break;
				case "<=" :
					result = (actionArgs[1].ValueAsFloat() <= actionArgs[2].ValueAsFloat());
					break;
			}

			return result;
		} else {
			outputArgs[0].value = null;
			// On bad arguments the error names the owning sequence followed by each ancestor up to
			// the root: a sequence Seq under Door under Level is logged as Seq.Door.Level.
			string owner = this.parentSequence.name;
			Transform temp = this.parentSequence.transform;
			// The loop stops at the root transform, whose parent is null.
			while (temp.parent) {
				temp = temp.parent;
				owner = owner + "." + temp.name;
			}
			Debug.LogError("Error in value compare args " + owner);
			return false;
		}
	}
}
