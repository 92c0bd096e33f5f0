using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Class to handle Twiggy's bone joints.
/// </summary>
[AddComponentMenu("Custom/BE/Twiggy/Animations")]
public class BE_TwiggyAnimations : MonoBehaviour
{
	#region Joint Definitions
	
	/// <summary>
	/// The path to the propeller joint from the mesh parent.
	/// </summary>
	public string PathPropeller;

	/// <summary>
	/// The path to the gear joint from the mesh parent.
	/// </summary>
	public string PathGear;
	
	/// <summary>
	/// The path to the plate 1 joint from the mesh parent.
	/// </summary>
	public string PathPlate1;

	/// <summary>
	/// The path to the plate 2 joint from the mesh parent.
	/// </summary>
	public string PathPlate2;
	
	/// <summary>
	/// The path to the eye joint from the mesh parent.
	/// </summary>
	public string PathEye;

	/// <summary>
	/// The path to the eyelid up joint from the mesh parent.
	/// </summary>
	public string PathEyelidUp;

	/// <summary>
	/// The path to the eyelid down joint from the mesh parent.
	/// </summary>
	public string PathEyelidDown;

	#endregion

	#region Member fields

	/// <summary>
	/// The authored value for PropellerRotationBoost.
	/// </summary>
	public float PropellerRotationBoost = 40f;

	/// <summary>
	/// The authored value for PropellerMultiplier.
	/// </summary>
	public float PropellerMultiplier = 140f;

	/// <summary>
	/// The authored value for EyeLimit.
	/// </summary>
	public float EyeLimit = 20f;
	
	/// <summary>
	/// The authored value for AnimPropellerStopDelay.
	/// </summary>
	public float AnimPropellerStopDelay = 2.5f;

	/// <summary>
	/// The authored value for AnimPropellerSlowDownRate.
	/// </summary>
	public float AnimPropellerSlowDownRate = 2f;
	
	/// <summary>
	/// Bone pointer toward the propeller.
	/// </summary>
	private Transform m_BonePropeller;

	/// <summary>
	/// Bone pointer toward the gear.
	/// </summary>
	private Transform m_BoneGear;
	
	/// <summary>
	/// Bone pointer toward the plate 1.
	/// </summary>
	private Transform m_BonePlate1;
	
	/// <summary>
	/// Bone pointer toward the plate 2.
	/// </summary>
	private Transform m_BonePlate2;
	
	/// <summary>
	/// Bone pointer toward the eye.
	/// </summary>
	private Transform m_BoneEye;

	/// <summary>
	/// Bone pointer toward the eyelid up.
	/// </summary>
	private Transform m_BoneEyelidUp;

	/// <summary>
	/// Bone pointer toward the eyelid down.
	/// </summary>
	private Transform m_BoneEyelidDown;

	/// <summary>
	/// Transform of Twiggy's mesh.
	/// </summary>
	private Transform m_Mesh;

	/// <summary>
	/// Photocel controlled propeller rotation value.
	/// </summary>
	private float m_PropellerRotationBase;

	/// <summary>
	/// Addition fields for the base propeller rotation value.
	/// Stacks on top of the base rotation and dissolves afterwards.
	/// </summary>
	private float m_PropellerRotationAdd;

	/// <summary>
	/// Current update handler.
	/// </summary>
	private Action m_UpdateHandler;
	
	/// <summary>
	/// Current fixed update handler.
	/// </summary>
	private Action m_FixedUpdateHandler;
	
	#endregion
	
	#region Properties

	/// <summary>
	/// Sets the value of the base propeller rotation value.
	/// </summary>
	public float PropellerRotationBase { set { m_PropellerRotationBase = value; } }
	
	#endregion
	
	#region MonoBehaviour Implementation

	/// <summary>
	/// Called when the script is loaded
	/// </summary>
	private void Awake()
	{
		// Cached section
		FindMesh();
		// Every bone path resolves against the mesh, so FindMesh must run before LinkJoints. The
		// result of LinkJoints is ignored here, so a missing bone only surfaces later as a null
		// reference.
		LinkJoints();
		
		// Animate physics for the eyes.
		if (!m_Mesh.animation.animatePhysics)
			m_Mesh.animation.animatePhysics = true;
	}
	
	/// <summary>
	/// Called right before the first frame is rendered.
	/// </summary>
	private void Start()
	{
		// Twiggy's mesh asset has embeded animations
		m_Mesh.animation.Stop();
		
		// Base animation settings
		m_Mesh.animation["fly"].wrapMode = WrapMode.Loop;
		// Layers run from 0 to 4 and a higher layer takes weight first. That lets hit, pick and
		// ending play over the looping fly on layer 0.
		m_Mesh.animation["fly"].layer = 0;
		m_Mesh.animation.Play("fly");

		// Hit settings
		m_Mesh.animation["hit"].wrapMode = WrapMode.Once;
		m_Mesh.animation["hit"].layer = 1;

		// Pickup settings
		m_Mesh.animation["pick"].wrapMode = WrapMode.Once;
		m_Mesh.animation["pick"].layer = 2;
		
		// Ending settings
		m_Mesh.animation["ending"].wrapMode = WrapMode.Once;
		m_Mesh.animation["ending"].layer = 3;
		
		// Legs settings
		m_Mesh.animation["legs"].wrapMode = WrapMode.ClampForever;
		// Legs is enabled rather than played and is driven by setting normalizedTime each fixed
		// step. ClampForever keeps the pose from wrapping when the time reaches 1.
		m_Mesh.animation["legs"].enabled = true;
		m_Mesh.animation["legs"].weight = 0.5f;
		m_Mesh.animation["legs"].layer = 4;

		// Initialize handler to default scene
		m_FixedUpdateHandler = OnFixedUpdateInGame;
		// This starts as an empty handler so that Update can call it without a null check. Update
		// may run before Start has assigned it.
		m_UpdateHandler = () => { };
	}

	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void Update()
	{
		m_UpdateHandler();
	}
	
	/// <summary>
	/// Method used to slow the propeller down over time.
	/// </summary>
	private void OnUpdateSlowDownPropeller()
	{
		// The base rate falls linearly. For example, a base of 5 with a rate of 2 reaches 0 after
		// 2.5 seconds.
		m_PropellerRotationBase -= Time.deltaTime * AnimPropellerSlowDownRate;
		
		if (m_PropellerRotationBase < 0f)
		{
			// Clamping at zero and clearing the handler stops the slowdown once the rate is 0, so
			// the base never goes negative.
			m_PropellerRotationBase = 0f;
			m_UpdateHandler = () => { };
		}
	}

	/// <summary>
	/// Called with the preset framerate for rigidbody manipulation.
	/// </summary>
	private void FixedUpdate()
	{
		m_FixedUpdateHandler();
	}

	/// <summary>
	/// FixedUpdate used when playing in game.
	/// </summary>
	private void OnFixedUpdateInGame()
	{
		// Set the same normalized time as the physics engine for the twiggie legs.
		m_Mesh.animation["legs"].normalizedTime = BE_Twiggy.Instance.TiltAmount;
	}

	/// <summary>
	/// FixedUpdate used when cutscenes.
	/// </summary>
	private void OnFixedUpdateCutscene()
	{
		// Force the Twiggy joints to a fixed rotation to prevent joints from wriggling.
		m_Mesh.animation["legs"].normalizedTime = 0.5f;
	}
									
	#endregion
	
	#region Joint Retrieval

	/// <summary>
	/// Finds the mesh of Twiggy from Twiggy himself.
	/// </summary>
	public void FindMesh()
	{
		// This throws if "TS" or "Mesh_Twiggy" is absent, because FindChild returns null and the
		// next call is made on it.
		m_Mesh = transform.FindChild("TS").FindChild("Mesh_Twiggy");
	}
	
	/// <summary>
	/// Links all the transform bones of Twiggy for easy access.
	/// </summary>
	public bool LinkJoints()
	{
		bool result = true;
		
		// Using &= rather than && means every joint is looked up and asserted even after an
		// earlier one fails.
		result &= FindJoint(out m_BonePropeller, PathPropeller);
		result &= FindJoint(out m_BoneGear, PathGear);
		result &= FindJoint(out m_BonePlate1, PathPlate1);
		result &= FindJoint(out m_BonePlate2, PathPlate2);
		result &= FindJoint(out m_BoneEye, PathEye);
		result &= FindJoint(out m_BoneEyelidUp, PathEyelidUp);
		result &= FindJoint(out m_BoneEyelidDown, PathEyelidDown);
		
		return result;
	}
	
	/// <summary>
	/// Finds the joint by using the given path.
	/// This method also asserts that a joint has been found.
	/// </summary>
	/// <param name="target">
	/// A link to the target <see cref="Transform"/> to store the joint in. 
	/// </param>
	/// <param name="path">
	/// The string path to the target joint by using the hierarchy.
	/// The path starts from the mesh that is a child of Twiggy.
	/// </param>
	/// <returns>
	/// True if the joint is found, otherwise false.
	/// </returns>
	private bool FindJoint(out Transform target, string path)
	{
		target = m_Mesh.FindChild(path);
		DebugUtils.Assert(target != null, "Bone not found: " + path);
		
		return target != null;
	}
	
	#endregion
	
	#region Tilt Sway

	/// <summary>
	/// Sets the plate bone rotation by a fixed rotation based on the tiltAngle.
	/// </summary>
	/// <param name="tiltAngle">
	/// The current tilt angle.
	/// </param>
	public void UpdateBonePlatesHanging(float tiltAngle)
	{
		// The plates swing opposite to the tilt and the angle is capped at 28 degrees. For
		// example, a tilt of 40 gives -28 and a tilt of -10 gives 10.
		float result = (-1f * Mathf.Sign(tiltAngle)) * Mathf.Min(Mathf.Abs(tiltAngle), 28f); 

		// The rotation is reset to identity before rotating so the angle is absolute, not added on
		// top of last frame's rotation.
		m_BonePlate1.localRotation = Quaternion.identity;
		m_BonePlate1.Rotate(0f, 0f, result, Space.Self);

		m_BonePlate2.localRotation = Quaternion.identity;
		m_BonePlate2.Rotate(0f, 0f, result, Space.Self);
	}

	#endregion

	#region Propeller Update

	/// <summary>
	/// Updates the propeller and bone movement
	/// </summary>
	public void UpdatePropeller()
	{	
		// Rotation addition slowsdown over time.
		if (m_PropellerRotationAdd > 0f)
		{
			// The boost decays at PropellerRotationBoost per second, so a full boost always lasts
			// one second whatever the value is. For example, 40 drops to 0 in 1 second.
			m_PropellerRotationAdd -= PropellerRotationBoost * Time.deltaTime;
			m_PropellerRotationAdd = Mathf.Max(0f, m_PropellerRotationAdd);
		}
		
		// Calculate the new rotation value, based on base and add rotation.
		float propellerRotation = (m_PropellerRotationBase + m_PropellerRotationAdd)
			* PropellerMultiplier
			* Time.deltaTime;
	    
		// The engine pitch gets the base and the add separately instead of their sum.
		BE_AudioManager.Instance.SetEnginePitch(m_PropellerRotationBase, m_PropellerRotationAdd);
		
		// Apply rotation on the gears.
		m_BonePropeller.Rotate(Vector3.up, propellerRotation, Space.Self);
		// Both bones use the same angle so the propeller and the gear turn in step.
		m_BoneGear.Rotate(Vector3.right, propellerRotation, Space.Self);
	}

	/// <summary>
	/// Updates the propeller rotation and applies a spin-up boost.
	/// </summary>
	public void StartPropellerBoost()
	{
		// Pickup, so the propeller spins up fast.
		m_PropellerRotationAdd = PropellerRotationBoost;
	}

	#endregion
	
	#region Animation
	
	/// <summary>
	/// Playes the hit animation.
	/// </summary>
	public void PlayHit()
	{
		// CrossFade with default settings fades out the other animations in the same layer only,
		// so fly keeps playing underneath.
		m_Mesh.animation.CrossFade("hit");
	}

	/// <summary>
	/// Playes the pickup animation.
	/// </summary>
	public void PlayPickup(int combo)
	{
		m_Mesh.animation.CrossFade("pick");

		// A combo equal to the maximum also crossfades to "RotateHappy". That clip is not
		// configured in Start, so it keeps its imported wrap mode and layer.
		if (combo == BE_PickupManager.Instance.MaxScoreCombo)
			m_Mesh.animation.CrossFade("RotateHappy");
	}

	/// <summary>
	/// Playes the ending animation.
	/// </summary>
	public void PlayLanding()
	{
		m_Mesh.animation.CrossFade("ending");
		// Alter Fixed Update
		m_FixedUpdateHandler = OnFixedUpdateCutscene;
		
		// The coroutine is started by name so StopCoroutine with the same name could cancel it.
		StartCoroutine("WaitAndSlowDownPropeller");
	}

	/// <summary>
	/// Waits a few seconds and slows down the propeller.
	/// </summary>
	private IEnumerator WaitAndSlowDownPropeller()
	{
		yield return new WaitForSeconds(AnimPropellerStopDelay);
		
		// The slowdown runs through Update, so it advances once per frame after the delay.
		m_UpdateHandler = OnUpdateSlowDownPropeller;
	}
	
	#endregion
	
	#region Eye Logic

	/// <summary>
	/// Lets Twiggy look at the specified target.
	/// </summary>
	/// <param name="target">
	/// The target in world coordinates.
	/// </param>
	public void LookAtTarget(Vector3 target)
	{
		// Don't animate eyes when in hit animation
		if (m_Mesh.animation.IsPlaying("hit"))
			return;

		// Set overall eyelid rotations
		m_BoneEyelidUp.localRotation = Quaternion.Euler(-25f, 0f, 0f);
		// The eyelids are forced open each call. They stay at these angles until
		// StopLookingAtTarget runs.
		m_BoneEyelidDown.localRotation = Quaternion.Euler(25f, 0f, 0f);

		// Look at the given position
		m_BoneEye.LookAt(target, Vector3.up);
		
		// Get the current rotation and convert it to eulerangles.
		// Limit the euler angles which represent the rotation of the cross product.
		float rotX = MathHelper.ClampAngleAroundOrigin(m_BoneEye.localRotation.eulerAngles.x, -EyeLimit, EyeLimit);
		// Euler angles come back in the range 0 to 360. ClampAngleAroundOrigin is given a range
		// symmetric about 0, so for example 350 is meant as -10, not 350.
		float rotY = MathHelper.ClampAngleAroundOrigin(m_BoneEye.localRotation.eulerAngles.y, -EyeLimit, EyeLimit);
		
		// Convert euler angles to quaternion and assign to the eye.
		m_BoneEye.localRotation = Quaternion.Euler(rotX, rotY, m_BoneEye.localRotation.eulerAngles.z);
	}

	/// <summary>
	/// Resets the eyes to the default with no rotation.
	/// </summary>
	public void StopLookingAtTarget()
	{
		// Reset eyes.
		m_BoneEyelidUp.localRotation = Quaternion.identity;
		m_BoneEyelidDown.localRotation = Quaternion.identity;
		m_BoneEye.localRotation = Quaternion.identity;
	}
	
	#endregion
}
