using UnityEngine;

public class HydraArms : MonoBehaviour
{
	private void OnEnable()
	{
		// Cached here so the animator is set before Start runs and before any IK pass uses it.
		this.animator = GetComponent<Animator>();
	}

	protected virtual void Start()
	{
		if (this.parentArcher.copyArcher)
		{
			// A copy archer needs a HydraArms somewhere under the player archer; without one, the
			// next line throws.
			HydraArms playerHydraArms = GameManager.PlayerArcher.GetComponentInChildren<HydraArms>();
			this.copyLeftHands = playerHydraArms.leftCopy;
			this.copyRightHands = playerHydraArms.rightCopy;
		}
		this.leftInitialRotation = this.leftHand.localRotation;
		this.rightInitialRotation = this.rightHand.localRotation;
		this.leftInitialPosition = this.leftHand.position;
		this.rightInitialPosition = this.rightHand.position;
	}

	private void LateUpdate()
	{
	}

	private void OnAnimatorIK()
	{
		if (ControlManager.controlMode == ControlManager.ControlMode.Hydra)
		{
			// Only copy archers set this source. The check covers the left source alone, so the
			// right one is taken as set along with it.
			if (this.copyLeftHands)
			{
				this.leftCopy.localPosition = this.copyLeftHands.localPosition;
				this.leftCopy.localRotation = this.copyLeftHands.localRotation;
				this.rightCopy.localPosition = this.copyRightHands.localPosition;
				this.rightCopy.localRotation = this.copyRightHands.localRotation;
			}
			this.animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
			this.animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
			this.animator.SetIKPosition(AvatarIKGoal.LeftHand, this.leftCopy.position);
			this.animator.SetIKRotation(AvatarIKGoal.LeftHand, this.leftCopy.rotation);
			// The right hand gets full weight whenever hard mode is off and no arrow is nocked.
			if (!ControlManager.HardHydraMode && ControlManager.controlMode == ControlManager.ControlMode.Hydra && this.parentArcher.activityState != Archer.ActivityState.ArrowNocked)
			{
				this.animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
				this.animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
				this.animator.SetIKPosition(AvatarIKGoal.RightHand, this.rightCopy.position);
				this.animator.SetIKRotation(AvatarIKGoal.RightHand, this.rightCopy.rotation);
				return;
			}
			if (ControlManager.HardHydraMode && ControlManager.controlMode == ControlManager.ControlMode.Hydra)
			{
				this.animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
				this.animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);
				this.animator.SetIKPosition(AvatarIKGoal.RightHand, this.rightCopy.position);
				this.animator.SetIKRotation(AvatarIKGoal.RightHand, this.rightCopy.rotation);
				return;
			}
			// Reached only outside hard mode with an arrow nocked: zero weights give the right
			// hand back to the animation.
			this.animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0f);
			this.animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0f);
		}
	}

	public Transform leftHand;

	public Transform rightHand;

	public Archer parentArcher;

	protected Animator animator;

	protected bool m_enabled;

	protected Quaternion leftInitialRotation;

	protected Quaternion rightInitialRotation;

	protected Vector3 leftInitialPosition;

	protected Vector3 rightInitialPosition;

	private Vector3 Sensitivity = new Vector3(0.001f, 0.001f, 0.001f);

	protected Vector3 leftBaseControllerPosition;

	protected Vector3 rightBaseControllerPosition;

	protected Vector3 leftHandPosition;

	protected Quaternion leftHandRotation;

	protected Vector3 rightHandPosition;

	protected Quaternion rightHandRotation;

	public Transform leftCopy;

	public Transform rightCopy;

	/// <summary>
	/// Stays null unless Start runs on a copy archer.
	/// </summary>
	private Transform copyLeftHands;

	private Transform copyRightHands;
}
