using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// First-person controller: mouse look, WASD on a wrapping map, zoom, and grab/hold/drop/place of
/// items, clues, doors, buttons and holes.
/// </summary>
public class Player : MonoBehaviour {
	public enum ManipMode	{None, Item, Clue, Door, Button, Hole}
	public enum MoveMode	{Play, Menu}
	
	Transform	subRot;
	CamControl	cc;
	Transform	cam;
	Camera thecam;
	Transform	clueShooter;
	
	public bool	FPS_mouse;			// mouse fixed on screen, over CanvasController-enabled screen to display (instead of CanvasController having to rotate with the Camera)
	int		inverseY;			// inversing of pitch on mouse
	int		inverseX;
	float	baseRotSpeed;		// degrees per frame of moved mouse
	public float	rotSpeed;			// actual rotspeed set to... changes if mouse is in "FPS" mode, see Sensitivity slider and MXPM, also multiplied when mouse button down
	public float 	rotSpeedSlowMult = 1;
	bool	rotating = true;
	float	itemDetailRotSpeed = 1.5f;	// multiplies rotSpeed... MOUSE PER PIXEL. when item is in Detail view
	public float	rotAccel;			// used with Mouse Axes to increase rotation per pixel as mouse begins moving faster
	float	accLimit;			// limit to axis acceleration multiplier
	float	x;
	float	y;
public	float	yaw;
public	float	pitch;
	float	pitchMult;			// pitch component - offsets camera rotation by this amount when mouse is up down and down up
	float	pitchUpLimit = -80f;	// degrees pitch limit when looking up
	float	pitchDownLimit = 80f;
	
	float	zoomtime;			// Zoom Jolt
	bool	zooming;
	public bool	zoomed;
	float	zoomSpeed = 25f;	// click scroll wheel results in 10 for now, this speed multiplied by this factor.
	float	goalZoom = 50f;		// field of view degree
	Vector2	zoomMinMax = new Vector2(20,50);
	public bool	detailMode;			// active when in item detail mode... cannot move camera, just rotate item.
	
	float	baseMoveSpeed = 5f;
	public float	moveSpeed;
	float	moveSpeedMult = 1f;	// Shift key changes speed
public	Vector3 vel;
public	bool	moving;
	bool	movementEnabled = true;
	float	movingThreshold = 3f;
	float	mapBound;
	
	LayerMask	manipMask;
	int		manipMouseButton;
	int		manipLayer;
	float	manipDist = 3.5f;
	float	maxDist = 10f;
	public bool	grabbing;
	float	curGrabTime;
	float	grabTime = 0.8f;		// how long, once grabbing, before initiate grab
public	Transform	grabbedT;
	bool	clickable = false;	// only true on scene finish load, i.e. as soon as control of player is given
	public bool	holding;		// for moveGrab, true when item picked up, false after put down
public	Item	grabbedItem;
public	Item	heldItem;
public	Clue	heldClue;
	ManipShaker	shaker;
public	GrabG	gg;
	Transform	ggt;			// GrabGoer transform reference
public	CanvasControl	gui;			// reference for sending ui message about items obtained
public ManipMode	mMode;
public MoveMode		mvMode;
	
	bool	over;			// true if Mouse over an object in manip layer
	Transform overT;
	void Awake () {
		subRot 		= transform.GetChild(0);
		cc			= subRot.GetComponent<CamControl>();
		cam 		= subRot.GetChild(0);
		thecam		= cam.GetComponent<Camera>();
		clueShooter = cam.GetChild(0);
		
		setPitchYaw();
		thecam.fieldOfView = goalZoom;
		ggt			= gg.transform;			// grab goer transform is located relative to the camera transform particularly
		mapBound 	= GameMaster.mapBound;	// centralized control over map moving based on size
		manipLayer 	= LayerMask.NameToLayer("Manip");
		manipMask 	= 1 << manipLayer;
		InitInteractionModel();		// pulls prefs, inits FPS based stuff if necessary
	}
	
	/// <summary>
	/// Called at startup and when prefs change; rebuilds speeds from the "InvertY" and
	/// "Sensitivity" prefs.
	/// </summary>
	public void InitInteractionModel()	{		// In Beginning && PrefToggle from Pause menu
		int 		invPref = PlayerPrefs.GetInt("InvertY");
		inverseY 	= invPref == 1 ? -1 : 1; 	// interpret binary whether inverse or not
		int			sensPref = PlayerPrefs.GetInt("Sensitivity", 2);
		// Sensitivity 2 (the default, as the menu shows it) gives 0.25 + 0.5 = 0.75; each step adds 0.25.
		float		sensMult = (0.25f) + (sensPref*0.25f);
		if(FPS_mouse){
			inverseX 		= -1;
			// FPS mode flips both axes relative to drag mode, so the stored invert pref keeps the
			// same felt direction.
			inverseY 		= -1 * inverseY;
			pitchMult 		= 1.25f;
			baseRotSpeed 	= 1.2f*sensMult;
			rotAccel 		= 0.2f*sensMult;
			accLimit 		= 6f;
			Cursor.visible 	= false;
		}
		else{
			inverseX 		= 1;
			pitchMult 		= 1f;
			baseRotSpeed 	= 1f*sensMult;
			rotAccel 		= 0.3f*sensMult;
			accLimit 		= 5f;
			Cursor.visible 	= true;
		}
		moveSpeed = baseMoveSpeed;
		rotSpeed = baseRotSpeed;
	}
	
	public void PlayBeginning ()	{
		Demobilize();
		// Movement stays off until the "FoxDisturb" event; Mobilize unsubscribes itself so it
		// fires once.
		Events.StartListening("FoxDisturb", Mobilize);
		transform.position = new Vector3(0,0,8);
		cam.localEulerAngles = new Vector3(42f,179f,0f);
		setPitchYaw();
	}
	public void DevBeginning ()	{
		setPitchYaw();
	}
	public void FadeOnCtrl(float dur)	{
		clickable = false;
		rotSpeedSlowMult = 0f;
		StartCoroutine(FadeOnCtrlCo(dur));
	}
	/// <summary>
	/// Ramps rotation from 0 to full over dur seconds; clicks stay blocked until the ramp ends.
	/// </summary>
	IEnumerator FadeOnCtrlCo (float dur)	{	// Gradually changes player controls (position and rotation) 
		for(float f = 0f; f<dur; f+=Time.deltaTime)	{
			rotSpeedSlowMult = Mathf.Lerp(0f,1f,f/dur);
			yield return null;
		}
		rotSpeedSlowMult = 1f;
		clickable = true;
	}
	public void Mobilize ()	{
		Events.StopListening("FoxDisturb", Mobilize);
		movementEnabled = true;
	}
	public void Demobilize ()	{
		movementEnabled = false;
	}
	public void MoMode (MoveMode m)	{		// SET Movement MODE, can SET TO SLOW ROT and STOP MOVE for CanvasController MENU
		if (m == MoveMode.Menu){
			movementEnabled = false;
			rotSpeedSlowMult = 0.25f;
		}
		else if (m == MoveMode.Play){		// PLAY activates movement and normalizes rotation speed (for menu change)
			movementEnabled = true;
			rotSpeedSlowMult = 1f;
		}
		mvMode = m;
	}
	
	/// <summary>
	/// Euler x comes back in 0..360, so 350 becomes -10 to keep pitch inside the -80..80 clamp
	/// range.
	/// </summary>
	public void setPitchYaw ()	{			// used in rotation updates, initialization, when giving control to player etc
		pitch = cam.localEulerAngles.x;
		if (pitch < pitchUpLimit)
			pitch+=360f;
		if (pitch > pitchDownLimit)
			pitch-=360f;
		yaw = cam.localEulerAngles.y;
	}
	/// <summary>
	/// Maps FOV 20..50 onto 0..1; FOV 35 gives 0.5.
	/// </summary>
	float		calcZoomPerc()	{			// Curr Camera FOV to Percent Zoom out full (5,0 to Limit of ZOOM)
		return (thecam.fieldOfView-zoomMinMax.x)/(zoomMinMax.y-zoomMinMax.x);
	}
	/// <summary>
	/// Lower FOV means more zoomed in; goal is clamped to 20..50 and eased over two seconds in
	/// Update.
	/// </summary>
	public void	Zoom (float inz) {			// Increase or Decrease the level at which CAM FOV is zoomed in (low number, more zoomed in)
		goalZoom = Mathf.Clamp(goalZoom - zoomSpeed*inz, zoomMinMax.x, zoomMinMax.y);
		zoomtime = 2f;
		// Within one degree of full out (above 49) counts as not zoomed.
		if (goalZoom < zoomMinMax.y-1f)	zoomed = true;
		else 							zoomed = false;
		zooming = true;
	}
	void LittleZoom (int which, float mult = 1f)	{
		// LittleZoom(1, 0.5f) narrows the goal by 25 * 0.05 = 1.25 degrees.
		Zoom(0.1f*which*mult);
	}
	void ZoomOutFull	( ) {
		// A -50 step always clamps the goal back to the widest FOV.
		Zoom (-zoomMinMax.y);
	}
	/// <summary>
	/// put = true means the item was placed, so no drop message and no throw velocity.
	/// </summary>
	public void AbortHold (bool put = false)	{
		AbortGrab();
		// Detail mode blocks releasing the held object; ExitDetailItem must run first, as Drop
		// does.
		if (!holding || detailMode)		return;
		if (heldItem != null)	{
			heldItem.Dropped();
			if (!put)	{
				gui.DroppedItemUI(heldItem.niceName);
				heldItem.PassVel(cam.forward, vel);
			}
			heldItem = null;
		}
		else if (heldClue != null)	{
			gg.StowClue(heldClue);
			heldClue = null;
		}
		holding = false;
	}
	/// <summary>
	/// Resets all grab state, ends zoom and clears the manip mode; does not touch what is already
	/// held.
	/// </summary>
	public void AbortGrab ()	{
		gg.StopGrabCo();
		if(grabbedItem != null)	{
			grabbedItem.Dropped();
		}
		grabbing = false;		// exit
		grabbedT = null;
		grabbedItem = null;
		curGrabTime = 0f;
		shaker = null;
		ZoomOutFull();
		mMode = ManipMode.None;
	}
	/// <summary>
	/// True only when the clicked transform is the object currently held, meaning click-to-release.
	/// </summary>
	bool	CheckDrop (Transform hitT)	{
		bool	dropIt = false;
		if(heldClue != null)	{
			if (hitT == heldClue.transform){
				dropIt = true;
			}
		}
		else if(heldItem != null)	{
			if (hitT == heldItem.transform){
				dropIt = true;
			}
		}
		return dropIt;
	}
	/// <summary>
	/// FPS mode casts from the screen center along the camera; otherwise through the cursor.
	/// </summary>
	Ray			shootRay ()	{
		if (FPS_mouse){
			return	new Ray(cam.position, cam.forward);
		}
		return	thecam.ScreenPointToRay(Input.mousePosition);
	}
	void 		ShootRayClue ()	{
		RaycastHit	hit;
		Ray			ray = new Ray(clueShooter.position, clueShooter.forward);
		if (Physics.Raycast (ray, out hit, maxDist, manipMask))	{
			if (hit.transform.tag == "Clue"){
				gg.FocusOneClue (hit.transform);
				return;
			}
		}
		gg.FocusOneClue (null);
	}
	void		HideInventory ()	{
		gg.HideInventory();
		rotSpeedSlowMult = 1f;
	}
	void		ShowInventory ()	{
		if (gg.cluesOwned > 0)	{
			gg.ShowInventory();
			if (gg.cluesOwned > 1)
				rotSpeedSlowMult = 0.10f;
		}
	}
	/// <summary>
	/// Looking down on a target makes elev negative and shortens the effective distance; Item.size
	/// divides it so small items must be closer.
	/// </summary>
	bool		CenterDistCheck	(Transform t, float mult = 1f)	{
		float		elev = (t.position.y - cam.position.y);
		float		dst = Vector3.Distance(cam.position, t.position) / mult;// Smaller item, smaller mult, Greater Distance needed 
		dst += elev*1.5f;												// End up with for if looking 45 degrees down, DIST = DIST/3
		return dst < manipDist;
	}
	bool	PointDistCheck	(Vector3 p)	{
		// Measures from one unit below the camera.
		float		dst = Vector3.Distance(cam.position-Vector3.up, p);
		if (dst < manipDist)	return true;
		return false;
	}
	public bool	CheckMouseOverManip	()	{
		bool		goodEnough = false;
		RaycastHit	hit;
		Ray			ray = shootRay();
		if (Physics.Raycast (ray, out hit, maxDist, manipMask))	{
			string		hitTag = hit.collider.transform.tag;
			// Blocker colliders on the manip layer hide anything behind them.
			if (hitTag == "Blocker")	{
				overT = null;
				over = false;
				return false;
			}
			over = true;
			if (hitTag == "Hole")	{
				if(heldItem != null)	// Holes Only interact with items, so when holing items, need larger distance
					goodEnough = CenterDistCheck(hit.collider.transform, heldItem.size);
			}
			else
				goodEnough = PointDistCheck(hit.point);
			if (goodEnough)
				overT = hit.collider.transform;
			else
				overT = null;
		}
		else	{
			overT = null;
			over = false;
		}
		return goodEnough;
	}
	/// <summary>
	/// Mouse-down: chooses a manip mode from the tag under the cursor, or drops if nothing
	/// manipulable is hit.
	/// </summary>
	void	CheckGrabDown ()	{
		curGrabTime = 0f;
		if (overT != null)	{
			if (holding)	{		// check for clue holding
				if (!FPS_mouse){
					if(CheckDrop( overT )){
						AbortHold();
						return;
					}
				}
				else	{
					if(CheckDrop( overT ))	{
						if(!detailMode)	AbortHold();
						return;
					}
				}
			}
			switch (overT.tag)	{
			case "Item":
				AbortHold();
				mMode = ManipMode.Item;
				break;
			case "Clue":
				AbortHold();
				mMode = ManipMode.Clue;
				break;
			case "Door":
				AbortHold();
				mMode = ManipMode.Door;
				break;
			// Buttons and holes do not abort the hold, so a held item can be placed into a hole.
			case "Button":
				mMode = ManipMode.Button;
				break;
			case "Hole":
				mMode = ManipMode.Hole;
				break;
			}
			grabbedT = overT;
			LittleZoom(1, 0.5f);
		}
		else	{
			if (over)	LittleZoom(1, 1f);

			else	{
				Drop();
				return;
			}
			mMode = ManipMode.None;
			// After an empty click the grab delay is shortened to half a second.
			grabTime = 0.5f;
			grabbing = false;
		}
	}
	/// <summary>
	/// Runs each frame while the button is held; once grabbing is set it does nothing until
	/// release.
	/// </summary>
	void 	CheckGrab () // Cannot detach from the item, once selected, until the grab releases
	{
		if (grabbedT == null || grabbing)		return;
		if (overT != null)	{
			if (overT != grabbedT && !detailMode)	{				// aborTs if not the same item, unless in detail mode
				AbortGrab();
				return;
			}
			curGrabTime += Time.deltaTime;
			switch (mMode)	{
			case ManipMode.Item:
				// Items shake for grabTime seconds first, with the shaker's own grabTime replacing
				// the default on first frame.
				if (curGrabTime > grabTime && !grabbing)	{		// 1 point 2 Grab Here
					GrabItem(grabbedItem);
					break;
					}
				if(shaker == null)	{
					grabbedItem = grabbedT.GetComponent<Item>();			// should work
					if (grabbedItem == null)	{										// or is on parent, (Items hardcoded so far to have collider on child of item)
						// Assumes the Item component sits on the collider or its direct parent.
						grabbedItem = grabbedT.parent.GetComponent<Item>();
						}
					shaker 		= grabbedItem.shaker;
					grabTime 	= shaker.grabTime;
					shaker.startShake();
					}
				else		shaker.shakeMe(curGrabTime/grabTime);
				break;

			case ManipMode.Clue:
				if(heldClue == null)	{							// Clue on Squeaky Floorboard had no parent holder node...
					heldClue = grabbedT.GetComponent<Clue>();
					}
				GrabClue(heldClue);
				break;
			case ManipMode.Door:
				if (curGrabTime > grabTime && !grabbing)	{		// 1 point 2 
					grabbing = true;
					curGrabTime = 0f;
					// Door grabTime is set from the shaker on the first held frame, before this
					// branch can pass.
					grabbedT.SendMessage("Triggered");			// Door Triggered Action Kind of Projection Switch, based on Door State (closed, open, opening, closing)
					shaker.endShake();
					shaker = null;								// on the way out
					ZoomOutFull();
					}
				else if (shaker == null)	{
					shaker 		= FindShaker(grabbedT);
					grabTime	= shaker.grabTime;
					shaker.startShake();
					LittleZoom(1, 1f);
					}
				else		shaker.shakeMe(curGrabTime/grabTime);
				break;
			
			case ManipMode.Button:
				grabbing	= true;
				curGrabTime	= 0f;
				grabbedT.SendMessage("Triggered");			// Tell button to switch, or activeAction etc
				break;
			case ManipMode.Hole:
				if (heldItem != null)	{
					grabbing = true;
					curGrabTime = 0f;
					Hole h = grabbedT.GetComponent<Hole>();
					// An item is placed only if it fits the hole's size.
					if (heldItem.size <= h.size)
						gg.GoPut(heldItem, h);
				}
				break;
			}
			if (gg.inventoryUp)	HideInventory();
		}
		else if(grabbedItem != null)	{							// if no manip layer colliders are found within MaxDist of ray from mouse, possibly due to error in low fps cases. 
			print ("mouse slipped off, aborting");
			AbortGrab();
		}
	}
	void GrabClue (Clue c)	{
		heldClue = c;
		grabbing = true;
		curGrabTime = 0f;
		// Detaching before the grab goer takes it keeps the clue from following its old parent.
		c.transform.parent = null;
		gg.GoGrabClue (c);
		holding = true;
	}
	void	GrabItem (Item i)	{
		grabbing 			= true;		
		curGrabTime 		= 0f;
		shaker.endShake();
		shaker 				= null;
		i.transform.parent 	= null;
		gg.GoGrabItem (i);
	}
	ManipShaker	FindShaker	(Transform inT)	{
		return inT.GetComponent<SimpleManip>().shaker;			// gets grabMover, extended at this point, because the simple manip could be anything.
	}
	/// <summary>
	/// Searches up to three levels of parents; returns null if none have a StateSwitcher.
	/// </summary>
	StateSwitcher	FindSS	(Transform inT)	{
		StateSwitcher		ss= inT.parent.GetComponent<StateSwitcher>();
		if(ss == null)		ss= inT.parent.parent.GetComponent<StateSwitcher>();
		if(ss == null)		ss= inT.parent.parent.parent.GetComponent<StateSwitcher>();
		if(ss == null)	{	print("Uh oh... cannot find a switcher node for " + inT.name);
							return null;
		}
		else return ss;
	}
	void EnterDetailItem()	{
		if (heldItem != null)	{
			heldItem.HeldDetail();															// activates shadowcasting, but limits movement to detail mouselook
			gg.MoveHeldLoc(3, 0.5f, 0f);
			detailMode = true;
			// Nearly freezes camera look so mouse motion turns the item instead.
			rotSpeedSlowMult = 0.01f;														// controller detail move logic differs between item freelook and clue zoom & hover.
			Zoom(0.5f);
		}
		else {
			if (holding && heldClue != null)
				gg.MoveHeldLoc(0, 0.5f, 0f);												// Slow things down to have detail in read by pausing movement, cannot close though
			}
	}
	void ExitDetailItem()	{
		if (heldItem == null)
			return;
		heldItem.Held();																	// return to original size, etc
		gg.MoveHeldLoc(2, 0.5f, 0f);
		detailMode = false;
		rotSpeedSlowMult = 1f;
		// Re-reads pitch and yaw from the camera so the next look step does not jump.
		setPitchYaw();																		// MUST SET POSITION AT ACTIVATION, also note yaw is twice as sensitive...
		ZoomOutFull();
	}
	/// <summary>
	/// Wraps the player to the opposite edge once past half of mapBound; the grab goer moves too so
	/// held objects stay put relative to the player.
	/// </summary>
	void CheckMapBound ()	{
		if (transform.position.x > mapBound/2)	{
			transform.position -= new Vector3(mapBound,0,0);
			ggt.position -= new Vector3(mapBound,0,0);
		}
		else if (transform.position.x < -mapBound/2)	{
			transform.position += new Vector3(mapBound,0,0);
			ggt.position += new Vector3(mapBound,0,0);
		}
		if (transform.position.z > mapBound/2)	{
			transform.position -= new Vector3(0,0,mapBound);
			ggt.position -= new Vector3(0,0,mapBound);
		}
		else if (transform.position.z < -mapBound/2)	{
			transform.position += new Vector3(0,0,mapBound);
			ggt.position += new Vector3(0,0,mapBound);
		}
	}
	void GrabFollow()	{
		// Frame-rate independent smoothing: at dt 0.015 damp is about 0.26, at 0.03 about 0.45.
		float 		damp = 1f - Mathf.Exp((-20f)*Time.deltaTime);			// Basically 1 - (e^x) where x = 0 if Dt = 0, 0.3 if Dt = 0.015, 0.6 if 0.03.
		ggt.position = Vector3.Lerp(ggt.position, cam.position, damp*2);	// Lerp "closer" to camera if slower framerate.
		ggt.rotation = Quaternion.Slerp(ggt.rotation, cam.rotation, damp);
	}
	/// <summary>
	/// While moving, Inventory waits up to one second for the player to stop before opening.
	/// </summary>
	IEnumerator TabCheck ()	{					// Quick Tap
		float dur = 1f;
		for(float f = 0f; f<dur; f+=Time.deltaTime)	{
			if (!moving && !gg.inventoryUp)	{	// Regardless of overT... could Display Yellow for INV
				ShowInventory();
				yield break;
			}
			yield return null;
		}
	}
	void Drop ()	{			// Drop Item
		if(gg.inventoryUp)	{
			HideInventory();
		}
		else{
			if(detailMode)	{
				ExitDetailItem();
				AbortHold();
			}
			else	AbortHold();
		}
	}
	void Update () {
				
		float	dt = Time.deltaTime;
		
		// GRAB MOUSEY
		if (FPS_mouse){
			if (cc.lookFree)	rotating = true;	// in this mode, mouse always rotates as long as it is over the screen.
			else	rotating = false;
		}
		else	{ 	if(Input.GetMouseButton(1) && cc.lookFree)	rotating = true;	// drag to rotate
			else	rotating = false;
		}
		
		// ZOOM
		float		scroll = Input.GetAxis("Mouse ScrollWheel");
		if(scroll != 0f)	Zoom(scroll);		// scroll click up = -1f, down = 1f
		
		// INVENTORY
		if (Input.GetButtonDown("Inventory"))	{
			if(gg.inventoryUp)	HideInventory();
			else	{
				if(moving)	StartCoroutine(TabCheck());
				else	ShowInventory();
			}
		}
		// DROP
		if (Input.GetButtonDown("Drop"))	{
			Drop();
		}
		
		// MOUSE LOOK
		if(rotating)	{
			
			x = Input.GetAxis("Mouse X");
			y = Input.GetAxis("Mouse Y");
			// A small mouse delta gives a multiplier near 1; fast motion grows it quadratically up
			// to accLimit.
			float 	xMult = Mathf.Clamp(1+Mathf.Pow(x*rotAccel,2), 1f, accLimit);		// Slow mouse movement results in regular rotSpeed (would otherwise round down)
			float 	yMult = Mathf.Clamp(1+Mathf.Pow(y*rotAccel,2), 1f, accLimit);		// Double mouse movement rate results in 1.1^2 = 1.21, thrice = x1.44 gradual at first
			yaw -= rotSpeed*x*inverseX*xMult*rotSpeedSlowMult;
			pitch += rotSpeed*y*inverseY*pitchMult*yMult*rotSpeedSlowMult;			// pitch = y, up down, around the Right axis, Different speed
			
			if (pitch < pitchUpLimit)
				pitch = pitchUpLimit;
			if (pitch > pitchDownLimit)
				pitch = pitchDownLimit;
			
			cam.localEulerAngles = new Vector3(pitch,yaw,0);
			if (gg.inventoryUp)	{
				gg.MoveInventory(x*dt);
				ShootRayClue();
			}
			if (detailMode)	{
				// Converts the axis delta to radians for RotateAround.
				x 		*= itemDetailRotSpeed*Mathf.PI/180;
				y 		*= itemDetailRotSpeed*Mathf.PI/180;
				heldItem.transform.RotateAround(cam.up, -x);
				heldItem.transform.RotateAround(cam.right, y);
			}
		}
		
		// WASD
		if (movementEnabled)	{
			
			float	fwd = Input.GetAxis("Vertical");
			float	side = Input.GetAxis("Horizontal");
			moveSpeedMult = Input.GetButton("Run") ? 1.6f : 1f;
			// Scales diagonal input by about 1/sqrt(2) so it is not faster than straight movement.
			if (fwd!=0 && side!=0)	{
				fwd *= 0.71f;
				side *= 0.71f;
			}
			// Flattened, normalised camera axes keep pitch from changing walking speed; vel is kept
			// for throws and the moving check.
			vel = new Vector3(cam.forward.x,0,cam.forward.z).normalized*fwd + new Vector3(cam.right.x,0,cam.right.z).normalized*side;
			vel *= moveSpeed*moveSpeedMult;
			transform.Translate(vel*dt);
					
			CheckMapBound();	
		}
		else	vel = Vector3.zero;		// no stale walk for the moving check and throws
		
		// MOVING UPDATE
		if (!moving)	{
			// Starting to walk zooms out, puts away held clues and closes the inventory.
			if (vel.magnitude > movingThreshold)	{
				moving = true;
				ZoomOutFull();
				if(holding && heldClue != null)	AbortHold();
				if (gg.inventoryUp)	HideInventory();
			}
		}
		else	{
			if (vel.magnitude < movingThreshold)
				moving = false;
		}
		
		// MANIP INTERACTIONS
		if (clickable)	{
			
			int			manipUpDown = 0;
			int			detailAct = 0;
			// Release is checked first, so a press and release in one frame counts as release.
			if (Input.GetButtonUp("Manip"))		manipUpDown = 3;
			else if (Input.GetButtonDown("Manip"))		manipUpDown = 1;
			else if (Input.GetButton("Manip"))	manipUpDown = 2;
			
			if (Input.GetButtonDown("Detail"))		detailAct = 1;
			
			// DETAIL MODE
			if (detailAct == 1)	{
				if (!detailMode)	{
					EnterDetailItem();
				}
				else	{	
					ExitDetailItem();
				}
			}
			
			// MANIP
			if(manipUpDown > 0 ){
				
				switch (manipUpDown)	{
				case 1:				// click mouse down
					
					if(gg.inventoryUp)	{
						if (gg.focusedClue == null)	{
							AbortGrab();
							HideInventory();
						}
						else	{
							AbortHold();		// what is held goes first, as a click on a clue does
							GrabClue(gg.focusedClue);
							HideInventory();
						}
					}
					
					else 	{					// "CatchCursor" 			// Force Mouse Down over manip -  once fixed GrabgoerCheck
						CheckGrabDown();
						}
						break;
						
				case 2:				// hold mosue down
					
					CheckGrab();	
					if (!detailMode)
						rotSpeedSlowMult = 0.25f;							// in cases that a Detail was not enacted, this should be detailmode anyway, and breaking logically at release.
					break;
				
				case 3:				// break mouse
					
					// On release, grab state clears but anything held stays held.
					grabbing = false;		// exit
					grabbedT = null;
					grabbedItem = null;
					if (!detailMode)
						rotSpeedSlowMult = 1f;
					if (shaker != null)	{
						shaker.endShake();
						shaker = null;
						}		// stop wiggle in this case
					curGrabTime = 0f;
					if (!detailMode)
						LittleZoom(-1, 1f);
					break;
				}
			}
		}
		
		// GRAB STUFF
		GrabFollow();
		
		// ZOOM STUFF
		if(zooming)	{
			zoomtime -= dt;
			// After two seconds the FOV snaps to the goal, ending the easing.
			if (zoomtime < 0f)	{
				zooming = false;
				thecam.fieldOfView = goalZoom;
			}
			else thecam.fieldOfView = Mathf.Lerp(thecam.fieldOfView, goalZoom, dt*5f);
		}
		
	}
}
