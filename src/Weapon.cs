using UnityEngine;

public abstract class Weapon :MonoBehaviour
{
	public float drawSpeed = 1.0f;
	
	[System.NonSerialized]
	public Archer parentArcher = null; //cached at instantiation, as well as others below
	
	[System.NonSerialized]
	public bool playSound = true;
	
	[System.NonSerialized]
	public Transform rightArm = null;
	
	public float shotForce = 50.0f; //arbitrary starting value for arrow force multiplier
	
	[System.NonSerialized]
	public float drawStrength = 0;
	[System.NonSerialized]
	public bool nocked = false; //boolean to determine if arrow is currently nocked
	
	[System.NonSerialized]
	public float previousDrawStrength = 0;
	
	[System.NonSerialized]
	public float actualDrawStrength = 0;	// The draw strength given by controls, independent of artificial adjustments to drawStrength
	
	public abstract void Setup();
	
	public abstract bool StartDraw();
	
	public abstract void ReleaseDraw();
	
	public abstract void Fire();
	
	public abstract bool ApplyDrawChange(float inputAmount);
	
	public abstract bool SetDraw(float drawAmount);
	
	public abstract bool SetDraw(float drawAmount, float actualDrawAmount);
	
	public abstract void SetDrawFromProjectedPoint(Vector3 point);
}
