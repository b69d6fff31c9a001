/*
 * Drives the player's 2D motorbike from hold flags that UI buttons set and clear through the
 * do/stop methods. While not crashed, FixedUpdate turns those flags into physics each step.
 * Accelerating on the ground adds rear-wheel torque and ramps the pider hinge motor, braking
 * raises linear drag, and leaning adds body torque. A sound routine polled every 0.2 seconds reads
 * the accelerateOn and crashed state, while Update times air time to play a landing crash effect.
 * On Start the component may replace itself with the saved bike prefab, copying its tuning values
 * onto the new instance.
 */
using UnityEngine;

public class BikeController : MonoBehaviour 
{


	public AudioClip crashClip;


	public HingeJoint2D backTire;									//player 2d hinge joint for back tire
	public HingeJoint2D pider;												//player 2d hinge joint for front tire
	public Rigidbody2D bikeBody;											
	bool accelerateOn;														//turn the player's front accelerators at in update function
	bool brakeOn;														    //turn the player's brake at in update function
	bool leanBackOn;														//turn the player's lean back player at in  in update function
	bool leanForwardOn;														//turn the player's lean forward player at in  in update function
	public int maxMotorSpeed = 1500;								        //maximum rotational speed
	public int maxBackTireTorque=-1500;							            //maximume speed for the back tire
	public int maxPiderSpeed=400;
	/// <summary>
	/// Set from outside through setCrashed; while true, FixedUpdate applies no input forces and
	/// playSound plays the falling clip once.
	/// </summary>
	bool crashed;															//player destroyed condition

	bool playerStarted;														//player started its race
	public int speedStepPlus=300;											//speed step of the back tire and front tire when accelerate
	public float BackTireTorqueStep=-50f;										//rotational speed step of the back tire
	public int speedStepMinus=100;											//speed step of the back tire and front tire when decelerate
	public int piderSpeedStepPlus=800;
	public int brakeStep=10;												//resistance for the back tire
	public float torqgueForce=4000;											//lean back/front main torque force
	public CheckForGround groundChecker;									//the ground checker
	
	
	SceneConrtoller sceneController;										
	
	
	public GameObject bike1;                                                //the bikes
	public GameObject bike2;
	public GameObject bike3;
	
	
	tk2dTileMapDemoFollowCam tk2dFollow;
	public int myBikeNumber;
	bool freeSpinSoundIsPlaying;											
	bool ridingSoundIsPlaying;												
	bool crashedSoundPlaying;												
	bool levelFinished=false;												
	
	bool leanBack;													//player hold events
	bool leanForward;
	bool brake;
	bool accelerate;
	
	
	bool lastIsOnGround;
	
	
	public AudioClip freeSpinSound;
	public AudioClip ridingSound;
	public AudioClip fallingSound;
	void OnEnable()
	{

	}

	/// <summary>
	/// True while Update is timing an airborne period; lastTime holds when it began.
	/// </summary>
	bool startCheck=false;

	void Start () 
	{

		AudioListener.volume = 1;
		Application.targetFrameRate = 300;
		// Both tagged objects must exist in the scene; if showSelectedBike then spawns another
		// bike, that bike's own Start retargets the camera.
		sceneController = GameObject.FindWithTag("gamemnu").GetComponent<SceneConrtoller>();
		tk2dFollow=GameObject.FindGameObjectWithTag("cameholder").GetComponent<tk2dTileMapDemoFollowCam>();
		tk2dFollow.target=gameObject.transform;
		showSelectedBike();
		// Sound state is polled five times a second; playSound restarts a clip only when the
		// wanted clip changes.
		InvokeRepeating("playSound",0.0f,0.2f);
	}
	float lastTime;

	float curTime;
	void Update()
	{


			// Leaving the ground starts the timer once and landing stops it, so an air time of 0.7
			// s or more plays the crash effect (left at 3.0, landed at 3.8 gives 0.8).
			if (!groundChecker.isOnGroundCheck() && !startCheck) {
				startCheck=true;
				lastTime=Time.time;
				}

			if (groundChecker.isOnGroundCheck() && startCheck) {
			curTime=Time.time;
			startCheck=false;

			float curFreeTime=curTime-lastTime;

			Debug.Log("curTime - lastTime =="+curFreeTime);
			if(curFreeTime>=0.7f){
			Debug.Log("PlaySfx");
			SoundManager.PlayEffect(GlobalValue.SOUND_CRASH);
			}
			}

		
	

		
		
	}

	void FixedUpdate()
	{
		if(!crashed)
		{
			accelerateFunction();
			brakeFunction();
			
			leanBackFunction();
			leanForwardFunction();
		}
	}
	
	
	void accelerateFunction()
	{
		
		// JointMotor2D is a struct, so this copy must be edited and written back to pider.motor
		// for any change to take effect.
		JointMotor2D jointMotor=pider.motor;
		// Needs ground contact and no active brake; brakeOn still holds the previous step's value
		// because brakeFunction runs after this.
		if (accelerate && !brakeOn && groundChecker.isOnGroundCheck())
		{
			accelerateOn=true;
			callStartTimer();
			// With the default negative step, torque keeps being added until the angular velocity
			// falls to maxBackTireTorque, -1500 by default.
			if(backTire.GetComponent<Rigidbody2D>().angularVelocity>maxBackTireTorque){
				backTire.GetComponent<Rigidbody2D>().AddTorque(BackTireTorqueStep);
			}
			pider.useMotor=true;
			// Speed rises by piderSpeedStepPlus per second and is clamped to maxPiderSpeed; at
			// 800/s and 0.02 s steps it gains 16 per step and reaches 400 after 25 steps.
			jointMotor.motorSpeed = pider.motor.motorSpeed+Time.deltaTime*piderSpeedStepPlus;
			
			pider.motor=jointMotor;
			if(pider.motor.motorSpeed>maxPiderSpeed){
				jointMotor.motorSpeed=maxPiderSpeed;
				pider.motor=jointMotor;
			}
			
			
			
		}
		else
		{
			accelerateOn=false;
			
			
			
			// Off the throttle the stored speed decays by speedStepMinus per second, floored at 0,
			// while the motors are switched off below.
			jointMotor.motorSpeed = pider.motor.motorSpeed-Time.deltaTime*speedStepMinus;
			pider.motor=jointMotor;
			if(pider.motor.motorSpeed<0){
				jointMotor.motorSpeed=0;
				pider.motor=jointMotor;
			}
			
			
			backTire.useMotor=false;
			pider.useMotor=false;
			
		}
	}
	
	
	void brakeFunction()
	{
		if (brake && groundChecker.isOnGroundCheck())
		{
			backTire.useMotor=false;
			
			brakeOn=true;
			
			// Drag grows by brakeStep per second while the brake is held on the ground, reaching
			// 10 after one second at the default, and drops back to 0 as soon as it is released.
			bikeBody.drag =bikeBody.drag + (brakeStep * Time.deltaTime);
		
		}
		else
		{
			
			brakeOn=false;
			
			bikeBody.drag=0;
		
		}
		
	}
	
	void leanBackFunction()
	{
		if (leanBack)
		{
			
			leanBackOn=true;
			// Positive torque turns the body counter-clockwise; leaning forward applies the same
			// force negated.
			bikeBody.AddTorque(torqgueForce);
		}
		else
		{
			
			leanBackOn=false;
		}
	}
	
	void leanForwardFunction()
	{
		if (leanForward)
		{
			
			leanForwardOn=true;
			bikeBody.AddTorque(-torqgueForce);
		}
		else
		{
			
			leanForwardOn=false;
		}
	}
	
	public void setCrashed(bool isCrashed){
		crashed=isCrashed;
	}
	
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Touching an archplatform snaps the bike's x to the platform's x, keeping y and z.
		if(other.gameObject.tag=="archplatform")
		{
				Vector3 pos=transform.position;
				pos.x=other.gameObject.transform.position.x;
				transform.position=pos;

				Debug.Log("arch triggered");
		}
				
		}

	void OnCollisionEnter2D(Collision2D other){
				// Same snap as the trigger handler, for solid collisions.
				if(other.gameObject.tag=="archplatform")
		{
				Vector3 pos=transform.position;
				pos.x=other.gameObject.transform.position.x;
				transform.position=pos;
			Debug.Log("arch triggered");
		}
		
	}
	
	
	//starts the race timer the first time the player accelerates
	private void callStartTimer()
	{
		// This guard keeps later accelerations from restarting the timer.
		if(!playerStarted)
		{
			sceneController.startTimer();
			playerStarted=true;
		}
	}
	
	private void showSelectedBike(){
		
		
		GameObject theBike=gameObject;
		
		int selectedBike;
		// With no saved choice, bike 1 is assumed; if this object already is that bike, nothing
		// changes.
		if(PlayerPrefs.HasKey("selectedBike")){
			selectedBike=PlayerPrefs.GetInt("selectedBike");
			
		}else{
			selectedBike=1;
		}
		
		if(myBikeNumber==selectedBike){
			return;
		}
		switch(selectedBike){
		case 1:				
						// The chosen prefab is spawned at this position and receives this
						// component's tuning values before this object is destroyed.
						theBike= (GameObject)Instantiate(bike1,gameObject.transform.position,Quaternion.identity);
					    break;
	    case 2:
						theBike= (GameObject)Instantiate(bike2,gameObject.transform.position,Quaternion.identity);
						break;
		case 3:
						theBike= (GameObject)Instantiate(bike3,gameObject.transform.position,Quaternion.identity);
						break;
		}

		BikeController theBikeController=theBike.GetComponent<BikeController>();
		theBikeController.maxMotorSpeed=maxMotorSpeed;
		theBikeController.maxBackTireTorque=maxBackTireTorque;
		theBikeController.maxPiderSpeed=maxPiderSpeed;
		theBikeController.speedStepPlus=speedStepPlus;
		theBikeController.BackTireTorqueStep=BackTireTorqueStep;
		theBikeController.speedStepMinus=speedStepMinus;
		theBikeController.piderSpeedStepPlus=piderSpeedStepPlus;
		theBikeController.brakeStep=brakeStep;
		theBikeController.torqgueForce=torqgueForce;
		Destroy(gameObject);
			
		
	}
	
	void playSound(){
		if(levelFinished){
			return;
		}
		// Crash takes priority with the falling clip, then the riding clip while driving on the
		// ground, then the free-spin clip while the throttle is held in the air; otherwise any
		// engine clip stops. The IsPlaying flags keep a clip from restarting on every tick.
		if(crashed){
			if(!crashedSoundPlaying){
				crashedSoundPlaying=true;
				playClip(fallingSound);
			}
		}else if(accelerateOn){
			if(!ridingSoundIsPlaying){
				ridingSoundIsPlaying=true;
				freeSpinSoundIsPlaying=false;
				playClip(ridingSound);
			}
		}else if(accelerate && !groundChecker.isOnGroundCheck()){
			if(!freeSpinSoundIsPlaying){
				freeSpinSoundIsPlaying=true;
				ridingSoundIsPlaying=false;
				playClip(freeSpinSound);
			}
		}else if(ridingSoundIsPlaying || freeSpinSoundIsPlaying){
			ridingSoundIsPlaying=false;
			freeSpinSoundIsPlaying=false;
			GetComponent<AudioSource>().Stop();
		}
	}

	void playClip(AudioClip clip){
		AudioSource source=GetComponent<AudioSource>();
		source.clip=clip;
		// Volume follows SoundManager.SoundVolume at the moment playback starts, so 0 plays
		// silently.
		source.volume=SoundManager.SoundVolume;
		source.Play();
	}
	
	
	
	public void stopSounds(){
		// After this, every playSound tick returns early, so no engine or crash clip starts again.
		levelFinished=true;
		GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Each do/stop pair sets and clears a hold flag that FixedUpdate reads every physics step
	/// while not crashed.
	/// </summary>
	public void doLeanBack(){
		leanBack = true;	

	}
	public void stopLeanBack(){
		
		leanBack = false;
		
	}
	public void doLeanForward(){
		leanForward=true;
		
		
	}
	public void stopLeanForward(){
		
		leanForward=false;
	}
	public void doAccelerate(){
		accelerate=true;	
	}
	public void stopAccelerate(){
		accelerate=false;
	}
	public void doBrake(){
		brake=true;
	}
	public void stopBrake(){
		brake=false;
	}

}
