/*
 * Follows the target set by Init from behind and above. An opening glide moves the camera forward
 * until it reaches its offset pose and faces forward, then a follow phase eases x and y and sets z
 * from the game speed. LateUpdate also enables Blur while any listed GUI panel is open, and Reset
 * restores the field of view captured in Start.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraFollow : MonoBehaviour {

	[HideInInspector]public Transform target;
	public float distanceDefault;
	public float distanceSmall;
	private float distance;
	public float angle = 15f;
	public float height = 2.5f;
	private bool start = true;

	public float speedStart;
	private float tx = 0, ty = 0;

	[HideInInspector]public float normalFOV;
	public float sprintFOV = 70f;

	private Vector3 targetPosAnt;

	private Vector3 posCamera;

	private bool shake = false;
	private float countShake = 0;

	private Blur blur;

	public static CameraFollow instace;

	void Awake(){
		instace = this;
	}

	void Start () {
		normalFOV = GetComponent<Camera>().fieldOfView;
		distance = distanceDefault;
		blur = GetComponent<Blur>();
		DisableBlur();

		GetComponent<Animation>().Stop();
	}

	public void Init(Transform player){
		start = true;
		tx = 0;
		ty = 0;
		target = player;
		targetPosAnt = target.transform.position;
		posCamera = transform.position;
	}

	public void EnableBlur(){
		blur.enabled = true;
	}

	public void DisableBlur(){
		blur.enabled = false;
	}

	public bool IsBlurEnabled(){
		return blur.enabled;
	}
	
	void LateUpdate () {

		if (GUIController.instance.IsPanelOptions() || 
			GUIController.instance.IsPanelSaveMe() || 
			GUIController.instance.IsPanelNews() || 
		    GUIController.instance.IsPanelDialog() || 
		    GUIController.instance.IsPanelConsumibles() || 
			GUIController.instance.IsPanelInfoMission() || 
			GUIController.instance.IsPanelInfoRecord() || 
		    GUIController.instance.IsPanelPause()) {

			if(!IsBlurEnabled()){
				EnableBlur();
			}
		}
		else{
			if(IsBlurEnabled()){
				DisableBlur();	
			}
		}

		if(target != null && (GameAttribute.gameAttribute.pause == false)){

			if(GameAttribute.gameAttribute.isPlaying || start){
				
				if(!start){
					// Lerp clamps t, so x and y close 5 × frame time of the remaining gap each
					// frame.
					float dxCamera = 5f * Time.deltaTime;
					float dyCamera = 5f * Time.deltaTime;
					float smooth = 3f;

					float speedZ = GameAttribute.gameAttribute.speed;

					posCamera.x = Mathf.Lerp(posCamera.x, target.position.x, dxCamera);

					//SHAKE CAMERA
					if(shake){
						// Jitters x by up to 0.05 each frame until about 0.2 seconds of smoothed
						// frame time add up.
						if(countShake <= 0.2f){
							countShake += 1f * Time.smoothDeltaTime;
							posCamera.x += Random.Range(-0.05f, 0.05f);
						}else{
							shake = false;
						}
					}

					posCamera.y = Mathf.Lerp(posCamera.y, target.position.y + height, dyCamera);
					// The game speed is the Lerp factor itself, so a speed of 1 or more places z
					// exactly at the target offset.
					posCamera.z = Mathf.Lerp(posCamera.z, target.position.z + distance, speedZ);

					transform.position = posCamera;
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(angle, 0, 0)), smooth*Time.deltaTime);

				}else{
					//START POSITION
					Vector3 posIni = new Vector3(target.position.x, target.position.y + height, target.position.z + distance);
					// Advances z by the target's last-frame movement plus 0.051, so the camera
					// gains on a moving target; tx and ty grow 0.017 a frame and reach 1 after
					// about 59 frames.
					float speedZ = (target.position.z - targetPosAnt.z) + (0.017f * 3);
					if((posCamera.z + speedZ) < posIni.z){ //POSICION ASIGNADA
						posCamera.x = Mathf.Lerp(posCamera.x, posIni.x, tx);
						posCamera.y = Mathf.Lerp(posCamera.y, posIni.y, ty);
						tx += 0.017f;
						ty += 0.017f;
						posCamera.z += speedZ;
					}else{
						// Once the next step would reach the offset, the camera holds until its
						// facing passes the 0.85 dot limit, then snaps to the final pose.
						if(IsLookingForward()){ //PONE EN POSICION FINAL
							start = false;
							posCamera = posIni;
						}
					}

					transform.position = posCamera;
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(angle, 0, 0)), 3 * Time.deltaTime);
				}
			}
		}

		// Recorded even while paused, so the opening step measures one frame of movement.
		if(target != null){
			targetPosAnt = target.position;
		}
	}

	public void Reset(){
		start = false;
		shake = false;
		GetComponent<Camera>().fieldOfView = normalFOV;
	}

	public void ActiveShake(){
		if(!shake){
			shake = true;
			countShake = 0;
		}
	}

	public void SetDistance(float dist){
		distance = dist;
	}

	public float GetDistance(){
		return distance;
	}

	public bool IsLookingForward(){
		return Vector3.Dot(transform.forward, Vector3.forward) >= 0.85f;
	}
}
