/*
 * Moves a kinematic rigidbody along the spline named PathName using GoKit tweens updated in
 * FixedUpdate. SetupTween puts the path tween, set to int.MaxValue iterations, in a chain that
 * first waits StartDelay. Controller events play the chain at gameplay start, pause it at results,
 * and rewind it with the position on level reset.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ED_Path : MonoBehaviour {
	
	public GoEaseType EaseType;
	public GoLoopType LoopType;
	public float Duration = 5;
	public float StartDelay=0;
	
	public string PathName = "Change To Unique Name";
	
	[HideInInspector]
	public bool UseStraightLines=false;
	
	GoTween m_Tween;
	GoTweenChain m_Chain;
	GoTweenChain m_ChainPath;
	
	Vector3 m_StartPos;
	
	/// <summary>
	/// The tween writes this property through its name string, so renaming it breaks the path. The
	/// setter uses MovePosition so the interpolated kinematic body moves within physics steps.
	/// </summary>
	public Vector3 RigidbodyMovePosition{
		get{
			return rigidbody.position;
		} set{
			rigidbody.MovePosition(value);
		}
	}
	
	void Awake(){
		rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
		rigidbody.isKinematic = true;
		
		
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;
		ED_Controller.Instance.StartResultEvent += StartResultHandler;
	}
	
	void Start() {
		//move to start execution so the rigidbody position is set before generating the path
		m_StartPos = transform.position;
		SetupTween();
	}

	void SetupTween(){
		GoSpline path = new GoSpline(PathName,UseStraightLines);
		GoTweenConfig config = new GoTweenConfig().vector3PathProp("RigidbodyMovePosition", path, true).setEaseType(EaseType);
		config.loopType = LoopType;
		config.setIterations(int.MaxValue);
		config.setUpdateType(GoUpdateType.FixedUpdate);
		m_Tween = new GoTween(this, Duration, config);
        GoTweenCollectionConfig chainConfig = new GoTweenCollectionConfig();
        chainConfig.setUpdateType(GoUpdateType.FixedUpdate);
        m_ChainPath = new GoTweenChain(chainConfig);
		m_ChainPath.appendDelay(StartDelay);
		m_ChainPath.append(m_Tween);
	}
	
	void ResetLevelHandler () {
		if (m_ChainPath != null){
			m_ChainPath.rewind();
			transform.position = m_StartPos;
		}
	}
	
	void StartGameplayHandler () {
		m_ChainPath.play();
	}
	
	void StartResultHandler () {
		m_ChainPath.pause();
	}
}
