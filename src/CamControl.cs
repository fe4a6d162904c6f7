/*
 * Drives an orbit camera around Target in the garage and hands control to the vehicle camera
 * controller in the race view. Start must run first: it sets the starting yaw and pitch and takes
 * Target from core.GarageCarSpawn at core.GarageSelected. Each Update, FreeCam places the camera
 * from rotx, roty and the current view's distance. It then turns keys, one-finger drags and
 * two-finger pinches into new values, which Update clamps per view. GarageMode forwards mouse
 * clicks on colliders to core.RayCastPart, and ExitCamera returns to the body view on
 * Core.TempCarInst.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using EVP;
public class CamControl : MonoBehaviour {
	public Core core;
	public enum Camtype
	{
		BodyView,
		EngineView,
		WheelView,
		RaceView,
		RearView,
		RaceFreeCam,
	}
	public Camtype camtype=Camtype.BodyView;
	public GameObject[] ExitButtons;
	
	public Transform Target;
	private Camera Cam;	
	private EVP.VehicleCameraController VCam;
	
	public Vector3 LookForwardFocus=new Vector3 (2,0,0);
	private float TouchTimer;
	
	/// <summary>
	/// Orbit yaw in degrees. It is clamped to 90..270 in EngineView and to minrotx..maxrotx in
	/// WheelView, and is left unclamped in BodyView.
	/// </summary>
	public float rotx;
	public float minrotx=0;
	public float maxrotx;
	[Range (4f,10)]
	public float RaceCamResetSpeed=4;
	public float roty;
	float RotAngle;
	private float WantedRot;
	float Dist1;
	float VelX, VelZ;		
	
	public float MinBodyCamDistance=3;
	public float MaxBodyCamDistance=5;
	public float BodyCamDistance=5;
	
	public float MinEngineCamDistance=1;
	public float MaxEngineCamDistance=3;
	public float EngineCamDistance=2;
	
	public float MinWheelCamDistance=1;
	public float MaxWheelCamDistance=2;
	public float WheelCamDistance=2;
	
	public float RaceViewCamDistance=5;	
	public float RearViewHeight=0.8f;
  public float RearViewRotationY=1f;		
 
	public float MouseSpeed=0.4f;
	public float KeySpeed=1;
	public float ZoomSpeed=0.6f;	
	private Ray ray;
	private RaycastHit hit;
	private GameObject Objecthit;
	
	// Use this for initialization
	
	void Start () {
		
		Cam=GetComponent<Camera>();	
		rotx=175;
		roty=15;
	
		VCam=GetComponent<EVP.VehicleCameraController>();
		
		Target=core.GarageCarSpawn[core.GarageSelected];
		
	}
	

	void Update ()

	{
	// Target is null when the selected garage spawn slot is empty, and nothing runs until it is
	// set.
	if(Target==null)return;
		
		
		// Outside RaceView the vehicle camera controller is disabled every frame, which leaves the
		// transform to FreeCam.
		if(camtype!= Camtype.RaceView)
			VCam.enabled=false;
		
		if(Input.GetKey (KeyCode.Escape)){core.QuitUI.SetActive (true);}
		
		//garage mode		
		if(Core.TempCarInst==null) 
		{
			BodyCamDistance=FreeCam(BodyCamDistance);
			BodyCamDistance=Mathf.Clamp(BodyCamDistance,MinBodyCamDistance,MaxBodyCamDistance);
			roty=Mathf.Clamp(roty,5,75);
			return;
		}	
		
		switch(camtype)
		{
			
			case Camtype.BodyView:	
		
				// FreeCam places the camera before it reads input, so the new distance and angles
				// are clamped here before any frame uses them.
				BodyCamDistance=FreeCam(BodyCamDistance);
				GarageMode();
				BodyCamDistance=Mathf.Clamp(BodyCamDistance,MinBodyCamDistance,MaxBodyCamDistance);
				roty=Mathf.Clamp(roty,5,75);			
			break;
		
			case Camtype.EngineView:
			
				EngineCamDistance=FreeCam(EngineCamDistance);
				GarageMode();
				rotx=Mathf.Clamp(rotx,90,270);
				roty=Mathf.Clamp(roty,5,75);					
				EngineCamDistance=Mathf.Clamp(EngineCamDistance,MinEngineCamDistance,MaxEngineCamDistance);
			break;
		
			case Camtype.WheelView:
		
				WheelCamDistance=FreeCam(WheelCamDistance);
				GarageMode();
				rotx=Mathf.Clamp(rotx,minrotx,maxrotx);				
				roty=Mathf.Clamp(roty,5,75);
				WheelCamDistance=Mathf.Clamp(WheelCamDistance,MinWheelCamDistance,MaxWheelCamDistance);
			break;
		
			case Camtype.RaceView:
		
				VCam.enabled=true;
				VCam.target=Target;
			break;
		}
	}
	
float FreeCam (float CamDistance)	{
		// Slerp with Time.deltaTime as the factor eases the camera toward the target angles
		// instead of snapping. At 60 fps each frame closes about 1/60 of the remaining gap.
		transform.rotation=Quaternion.Slerp(transform.rotation,Quaternion.Euler(roty,rotx,0),Time.deltaTime);
		// The camera sits CamDistance behind Target along its own forward axis, so it always faces
		// Target.
		transform.position=Target.position+transform.rotation*new Vector3(0,0,-CamDistance);
		
		if(Input.GetKey(KeyCode.PageDown)) CamDistance=CamDistance+KeySpeed;			
		if(Input.GetKey(KeyCode.PageUp)) CamDistance=CamDistance-KeySpeed;
		// A and D turn yaw by twice KeySpeed per frame, which is 2 degrees at the default of 1.
		// PageUp and PageDown change the distance by KeySpeed per frame.
		if(Input.GetKey(KeyCode.D)) rotx=rotx-KeySpeed*2;
		if(Input.GetKey(KeyCode.A)) rotx=rotx+KeySpeed*2;
		if(Input.GetKey(KeyCode.W)) roty=roty+KeySpeed;
		if(Input.GetKey(KeyCode.S)) roty=roty-KeySpeed;
		
		
		
		// Touch input is skipped whenever the UI raycast at the pointer position hits anything.
		if(Input.touchCount>0 && !IsPointerOverUIObject())
			
			{

				Touch touchZero = Input.GetTouch(0);			
				rotx=rotx+touchZero.deltaPosition.x*MouseSpeed;
				roty=roty-touchZero.deltaPosition.y*MouseSpeed;
				
				if(Input.touchCount>1)
				{
					Touch touchOne = Input.GetTouch(1);
				
					float prevMagnitude, CurentMag;
				
    			// Pinch zoom compares finger spacing last frame with spacing now. A spacing of 200
    			// then 150 adds 50 × 0.6 × deltaTime, which is 0.6 at deltaTime 0.02, and moves
    			// the camera out; spreading the fingers moves it in.
    			prevMagnitude = ((touchZero.position - touchZero.deltaPosition) - (touchOne.position - touchOne.deltaPosition)).magnitude;
	      	CurentMag = (touchZero.position - touchOne.position).magnitude;
 					CamDistance+= (prevMagnitude - CurentMag) * (ZoomSpeed * Time.deltaTime);
					}					
				}		
		return CamDistance;
	}	
	
	
	
	/// <summary>
	/// Raycasts all UI under the mouse position through the current EventSystem and returns true if
	/// anything was hit.
	/// </summary>
	private bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }	
	
	
	public void ActivateAllExitButtons()
	{
		
		for (int i=0;i<ExitButtons.Length;i++)
			ExitButtons[i].SetActive(true);
					
	}
	
	/// <summary>
	/// Needs Core.TempCarInst to exist, since Target is taken from it. It passes 1 to
	/// core.garage.UnMountPartmode and hides the given camera object.
	/// </summary>
	public void ExitCamera(GameObject cam)
	{
		camtype=Camtype.BodyView;
		core.garage.UnMountPartmode(1);
		Target=Core.TempCarInst.transform;
  	cam.SetActive(false);
	}	

	void GarageMode()	{
		
		// Part picking is off in race mode.
		if(core.gamemode==Core.GameMode.Race)return;
		
		ray=Cam.ScreenPointToRay(Input.mousePosition);	
		if(Core.TempCarInst!=null && Physics.Raycast(ray,out hit,Mathf.Infinity)&& !IsPointerOverUIObject())
		
		{
			if(Input.GetMouseButtonDown(0))
			{				
			}
			
		  // A part is picked on mouse release, using this frame's hit from the mouse ray, and only
		  // when the ray hits a collider that no UI covers.
		  if(Input.GetMouseButtonUp(0))
			{
				core.RayCastPart(hit, core.gamemode,this);	
			}
		}	
		
	}	
	}
