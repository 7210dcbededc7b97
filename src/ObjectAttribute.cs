/*
 * Holds one named value of a supported kind and moves it between its live form in `value` and a
 * saved form. Numbers, booleans, strings, vectors and quaternions are saved as text in
 * `valueString`; scene and asset objects are saved as a reference in `valueUnity`.
 * SetValueAppropriate stores a value, picks `attributeType` from its runtime type and saves it at
 * once. GetSavedValue later rebuilds `value` from whichever field that type uses. The typed
 * getters never throw on a type mismatch; they fall back to a zero, identity or null default.
 */
using UnityEngine;
using System.Globalization;

// ATTRIBUTE CLASSES
// These are classes to handle saving and restoring the three different types of Attributes (for Actions,
// Conditions, and Events)

[System.Serializable]
public class ObjectAttribute
{
	/// <summary>
	/// Chooses both the save format and which of `valueString` or `valueUnity` holds the saved
	/// form; SetValueAppropriate never picks SEQUENCE, since a Sequence value matches the Component
	/// test first.
	/// </summary>
	public enum Type
	{
		NONE,
		BOOL,
		INT,
		FLOAT,
		STRING,
		VECTOR2,
		VECTOR3,
		GAMEOBJECT,
		TRANSFORM,
		MATERIAL,
		TEXTURE,
		COMPONENT,
		QUATERNION, 
		SEQUENCE,
	};

	public object value; // Actual value stored
	public string name = string.Empty; // Name of the value (as defined by the Action)
	public UnityEngine.Object valueUnity;
	public string valueString = string.Empty;

	public Type attributeType;
	public bool isSingleEventMapped;
	public bool isTriggerOperationMapped;
	
	public ObjectAttribute ()
	{
	}

	#region Getters
	
	public bool ValueAsBool()
	{
		// Exact type match, so a boxed value of another numeric type yields false, not a
		// conversion.
		if (value != null && value.GetType() == typeof(bool))
			return (bool)value;
		return false;
	}
	
	public int ValueAsInt()
	{
		if (value != null && value.GetType() == typeof(int))
			return (int)value;
		// A bool converts to 1 or 0, so BOOL values can feed integer consumers.
		if (value != null && value.GetType() == typeof(bool))
			return ((bool)value) ? 1 : 0;
		return 0;
	}
	
	public float ValueAsFloat()
	{
		if (value != null)
		{
			// Only float, int and bool convert; for example, an int 3 gives 3.0f and true gives
			// 1.0f, while a string "3" gives 0.
			if (value.GetType() == typeof(float))
				return (float)value;
			else if (value.GetType() == typeof(int))
				return ValueAsInt() * 1.0f;
			else if (value.GetType() == typeof(bool))
				return ValueAsBool() ? 1.0f : 0.0f;
		}
		return 0.0f;
	}
	
	public string ValueAsString()
	{
		if (value != null && value.GetType() == typeof(string))
			return ((string)value);
		// Any other non-null value falls back to its ToString, so a Vector3 gives Unity's "(x, y,
		// z)" text.
		return (value == null) ? string.Empty : value.ToString();
	}
	
	public Vector2 ValueAsVector2()
	{
		if (value != null && value.GetType() == typeof(Vector2))
			return (Vector2)value;
		return Vector2.zero;
	}

	public Vector3 ValueAsVector3()
	{
		if (value != null && value.GetType() == typeof(Vector3))
			return (Vector3)value;
		return Vector3.zero;
	}
	
	public GameObject ValueAsGameObject()
	{
		if (value != null && value.GetType() == typeof(GameObject))
			return (GameObject)value;
		return null;
	}
	
	public Transform ValueAsTransform()
	{
		// Uses `is`, so derived transform types are accepted, and a GameObject yields its own
		// transform.
		if (value is Transform)
			return (Transform)value;
		else if (value != null && value.GetType() == typeof(GameObject))
			return ((GameObject)value).transform;
		return null;
	}
	
	public Material ValueAsMaterial()
	{
		if (value != null && value.GetType() == typeof(Material))
			return (Material)value;
		return null;
	}
	
	public Texture2D ValueAsTexture2D()
	{
		// Exact type test, so other Texture subclasses return null here even though
		// SetSavedValue's TEXTURE case accepts any Texture.
		if (value != null && value.GetType() == typeof(Texture2D))
			return (Texture2D)value;
		return null;
	}
	
	public Component ValueAsComponent()
	{
		// Uses `is`, so any Component subclass, including Transform, is returned.
		if (value is Component)
			return (Component)value;
		return null;
	}

	public Sequence ValueAsSequence()
	{
		if (value != null && value.GetType() == typeof(Sequence))
			return value as Sequence;
		return null;
	}

	public Quaternion ValueAsQuaternion()
	{
		if (value != null && value.GetType() == typeof(Quaternion))
			return (Quaternion)value;
		return Quaternion.identity;
	}
	
	#endregion Getters

	#region ParseValues

	public void SetSavedValue()
	{
		// Names are stored lowercased, so later lookups by name must compare lowercase text.
		name = name.ToLower();
		switch (attributeType)
		{	
		case Type.NONE:
			valueString = string.Empty;
			break;
		case Type.BOOL:
			// Booleans are saved as "1"/"0"; GetSavedValue also accepts "true"/"false".
			valueString = ValueAsBool() ? "1" : "0";
			break;
		case Type.INT:
			valueString = ValueAsInt().ToString();
			break;
		case Type.FLOAT:
			valueString = ValueAsFloat().ToString(CultureInfo.InvariantCulture);
			break;
		case Type.STRING:
			valueString = ValueAsString();
			break;
		case Type.VECTOR2:
			// Invariant culture keeps '.' as the decimal point, so (1.5, -2) is saved as "1.5,-2"
			// on any locale and parses back the same way.
			this.valueString = ValueAsVector2().x.ToString(CultureInfo.InvariantCulture) + "," + ValueAsVector2().y.ToString(CultureInfo.InvariantCulture);
			break;
			
		case Type.VECTOR3:
			this.valueString = ValueAsVector3().x.ToString(CultureInfo.InvariantCulture) + "," + ValueAsVector3().y.ToString(CultureInfo.InvariantCulture) + "," + ValueAsVector3().z.ToString(CultureInfo.InvariantCulture);
			break;
			
		case Type.GAMEOBJECT:
			// Object-reference types save only to valueUnity and leave valueString as it was.
			this.valueUnity = ValueAsGameObject();
			break;
		case Type.TRANSFORM:
			this.valueUnity = ValueAsTransform();
			break;
		case Type.MATERIAL:
			this.valueUnity = ValueAsMaterial();
			break;
		case Type.TEXTURE:
			// Accepts any Texture subclass, unlike ValueAsTexture2D.
			this.valueUnity = value as Texture;
			break;
		case Type.COMPONENT:
			this.valueUnity = ValueAsComponent();
			break;
		case Type.SEQUENCE:
			this.valueUnity = ValueAsSequence();
			break;
		case Type.QUATERNION:
			// Saved as "x,y,z,w"; identity is "0,0,0,1".
			this.valueString = ValueAsQuaternion().x.ToString(CultureInfo.InvariantCulture) + "," + ValueAsQuaternion().y.ToString(CultureInfo.InvariantCulture) + "," + ValueAsQuaternion().z.ToString(CultureInfo.InvariantCulture) + "," + ValueAsQuaternion().w.ToString(CultureInfo.InvariantCulture);
			break;
		default:
			valueString = string.Empty;
			break;
		}
	}
	
	public void GetSavedValue()
	{
		switch (attributeType)
		{	
		case Type.NONE:
			break;

		case Type.BOOL:
			// Defaults to false, so text other than "1" or "true" (case-insensitive, trimmed)
			// reads as false.
			this.value = false;
			if (valueString == "1" || valueString.ToLower().Trim().Equals("true"))
				this.value = true;
			else if (valueString == "0" || valueString.ToLower().Trim().Equals("false"))
				this.value = false;
			break;
			
		case Type.INT:
			int i_value = 0;
			// If parsing fails, value keeps whatever it held before.
			if ( int.TryParse(valueString, out i_value) )
				this.value = i_value;
			break;
			
		case Type.FLOAT:
			float f_value = 0.0f;
			if ( float.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out f_value) )
				this.value = f_value;
			break;
			
		case Type.STRING:
			this.value = valueString;
			break;
			
		case Type.VECTOR2:
			// Stripping a leading '(' and trailing ')' also accepts Unity's "(1.5, -2.0)" text;
			// each part is trimmed before parsing.
			string[] vec2_strarr = valueString.TrimEnd(')').TrimStart('(').Split(',');
			if (vec2_strarr.Length == 2)
			{
				Vector2 vec2 = Vector2.zero;
				float vtmp2 = 0.0f;
				// A part that fails to parse leaves that component at 0.
				if (float.TryParse(vec2_strarr[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vtmp2) )
					vec2.x = vtmp2;
				vtmp2 = 0.0f;
				if (float.TryParse(vec2_strarr[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vtmp2) )
					vec2.y = vtmp2;
				this.value = vec2;
			}
			else
				this.value = Vector3.zero;
			break;
			
		case Type.VECTOR3:
			string[] vec3_strarr = valueString.TrimEnd(')').TrimStart('(').Split(',');
			// Exactly three comma-separated parts are required; "1,2" would not be read as a
			// vector with z = 0.
			if (vec3_strarr.Length == 3)
			{
				Vector3 vec3 = Vector3.zero;
				float vtmp = 0.0f;
				if (float.TryParse(vec3_strarr[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vtmp) )
					vec3.x = vtmp;
				vtmp = 0.0f;
				if (float.TryParse(vec3_strarr[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vtmp) )
					vec3.y = vtmp;
				vtmp = 0.0f;
				if (float.TryParse(vec3_strarr[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out vtmp) )
					vec3.z = vtmp;
				this.value = vec3;
			}
			else
				this.value = Vector3.zero;
			break;
			
		case Type.GAMEOBJECT:
			// The `as` cast yields null if the stored reference is of another type.
			value = valueUnity as GameObject;
			break;
		
		case Type.TRANSFORM:
			value = valueUnity as Transform;
			break;
		
		case Type.MATERIAL:
			value = valueUnity as Material;
			break;
		
		case Type.TEXTURE:
			value = valueUnity as Texture;
			break;
		
		case Type.COMPONENT:
			value = valueUnity as Component;
			break;
		
		case Type.SEQUENCE:
			value = valueUnity as Sequence;
			break;

		case Type.QUATERNION:
			string[] quat_strarr = valueString.TrimEnd(')').TrimStart('(').Split(',');
			// With any count other than four parts, value keeps its previous content.
			if (quat_strarr.Length == 4)
			{
				// Starting from identity means an unparsable part keeps identity's component: 0
				// for x, y, z and 1 for w.
				Quaternion quat = Quaternion.identity;
				float qtmp = 0.0f;
				if (float.TryParse(quat_strarr[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out qtmp) )
					quat.x = qtmp;
				qtmp = 0.0f;
				if (float.TryParse(quat_strarr[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out qtmp) )
					quat.y = qtmp;
				qtmp = 0.0f;
				if (float.TryParse(quat_strarr[2].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out qtmp) )
					quat.z = qtmp;
				qtmp = 0.0f;
				if (float.TryParse(quat_strarr[3].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out qtmp) )
					quat.w = qtmp;
				
				this.value = quat;
			}
			break;
			

		default:
			break;
		}
	}

	#endregion ParseValues


	public void SetValueAppropriate(string propertyName, object value)
	{
		this.value = value;
		name = propertyName;

		// Order matters: Transform is tested before Component, so a Transform gets TRANSFORM, not
		// COMPONENT; unmatched types, including null, become NONE.
		if (value is bool)
			attributeType = ObjectAttribute.Type.BOOL;
		else if (value is int)
			attributeType = ObjectAttribute.Type.INT;
		else if (value is float)
			attributeType = ObjectAttribute.Type.FLOAT;
		else if (value is string)
			attributeType = ObjectAttribute.Type.STRING;
		else if (value is Vector2)
			attributeType = ObjectAttribute.Type.VECTOR2;
		else if (value is Vector3)
			attributeType = ObjectAttribute.Type.VECTOR3;
		else if (value is GameObject)
			attributeType = ObjectAttribute.Type.GAMEOBJECT;
		else if (value is Transform)
			attributeType = ObjectAttribute.Type.TRANSFORM;
		else if (value is Material)
			attributeType = ObjectAttribute.Type.MATERIAL;
		else if (value is Texture)
			attributeType = ObjectAttribute.Type.TEXTURE;
		else if (value is Component)
			attributeType = ObjectAttribute.Type.COMPONENT;
		else if (value is Quaternion)
			attributeType = ObjectAttribute.Type.QUATERNION;
		else
			attributeType = ObjectAttribute.Type.NONE;
		
		// Saving right away keeps valueString/valueUnity in step with the new value.
		SetSavedValue();
	}
}
