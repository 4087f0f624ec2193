/*
 * Runs a grid game on a 20 by 37 cell board inside one MonoBehaviour. All state lives in static
 * fields shared by every method. Start builds the sprites and a two-cell border of blocks, then
 * Update reads touch, mouse and keys each frame, steps the black piece, bounces the reds and
 * purples, and checks on a timer for reds sealed off from each other. The black piece lays a trail
 * of blocks when it leaves the border, and the trail closes when it reaches a block again. A red
 * touching the trail, a purple reaching the black piece, or the black piece re-entering its own
 * trail sets stop and shows the black_red marker. The refr button resets the board.
 */
using UnityEngine;
using System.Collections.Generic;

public class Init : MonoBehaviour {
	
	/// <summary>
	/// Board size in cells: 20 columns by 37 rows, with d the side of one cell and d_2 half of it.
	/// </summary>
	private const int widthPanel = 20;
	private const int heightPanel = 37;
	/// <summary>
	/// Cell size: with xPanel = -2.375 and yPanel = 4.2, column 19 ends at x = -2.375 + 0.25 * 19 =
	/// 2.375 and row 36 ends at y = 4.2 - 0.25 * 36 = -4.8.
	/// </summary>
	private const float d = 0.25f;
	/// <summary>
	/// Half a cell; two points closer than this on both axes count as the same cell.
	/// </summary>
	private const float d_2 = 0.125f;
	private const float zPanel = 2.0f;
	/// <summary>
	/// Left column of the panel; the first purple starting spot uses it.
	/// </summary>
	private const float xStart = -2.250f;
    private const float xPanel = -2.375f;
    /// <summary>
    /// Click region for the on-screen direction pad, a little wider than the cell centres; a click
    /// inside it either shows the pad or is tested by ScanPiko.
    /// </summary>
    private const float minXPanel = -2.375f;
	private const float maxXPanel = 2.375f;
    private const float yPanel = 4.200f;
	private const float minYPanel = -4.850f;
	private const float maxYPanel = 4.250f;
	/// <summary>
	/// Depth, scale and the two size arguments handed to GO.CreateSprite for the pad sprites.
	/// </summary>
	private const float zPiko = -2.0f;
	private const float sPiko = 3.0f;
	private const int lLinePiko = 110;
	private const int tLinePiko = 4;
	
	/// <summary>
	/// Camera position that InitCamera applies; screen rays are later sampled 10 units out from it.
	/// </summary>
	private static Vector3 beginCamera = new Vector3(0, 0, -10);

	/// <summary>
	/// Direction flags read by MoveBlack; more than one may be set at once, and MoveBlack then
	/// takes the first of right, left, up, down.
	/// </summary>
	private static bool fLeft = false;
	private static bool fRight = false;
	private static bool fUp = false;
	private static bool fDown = false;

	/// <summary>
	/// l holds the time of the last black step, which MoveBlack uses to limit steps to one per
	/// Black_speed_ms.
	/// </summary>
	private static ACL CClickArrow = new ACL{ l = System.DateTime.Now };

	/// <summary>
	/// Non-null while a button press is animating: k is the button, n the seconds left and l the
	/// scale to restore. OnClick ignores the buttons until it is cleared.
	/// </summary>
	private static ACL CClick = null;

	/// <summary>
	/// Set after the first exception in Update, so GO.ONrepUpdate is called once and later
	/// exceptions are swallowed.
	/// </summary>
	private static bool fErrorUpdate = false;

	/// <summary>
	/// Set when the round ends; MoveBlack, MoveReds, MovePurples and CheckAloneRed all return at
	/// once while it is true.
	/// </summary>
	private static bool stop = false;
	
	private static Vector3 s = new Vector3(3.2f, 3.2f, 0);
	
	/// <summary>
	/// Cell centres in row-major order, so cell (row, col) sits at index row * widthPanel + col;
	/// CreateMap and Find rely on this indexing.
	/// </summary>
	private static List<Vector2> LstPosPanel = new List<Vector2>();
	
	// black
	
	private static float zBlack = 0.0f;
	/// <summary>
	/// The four corner cells of the board, picked at random by GetBlackStartpos; each lies on the
	/// border of blocks that CreateLstBlock builds.
	/// </summary>
	private static Vector3 black_startpos1 = new Vector3(xPanel, yPanel, zBlack);
	private static Vector3 black_startpos2 = new Vector3(maxXPanel, yPanel, zBlack);
	private static Vector3 black_startpos3 = new Vector3(xPanel, -4.8f, zBlack);
	private static Vector3 black_startpos4 = new Vector3(maxXPanel, -4.8f, zBlack);
	private static GameObject blackGO = null;
	/// <summary>
	/// Marker placed over the black piece by SetBlack_red when the round is lost; parked at (100,
	/// 10) otherwise.
	/// </summary>
	private static GameObject black_redGO = null;
	/// <summary>
	/// Minimum milliseconds between two black steps while a direction is held.
	/// </summary>
	private static int Black_speed_ms = 160;
	
	// red

	private static float zRed = -1.0f;
	/// <summary>
	/// Every red is placed here on its first move after Start or Refr.
	/// </summary>
	private static Vector3 red_startpos = new Vector3(0f, 0f, zRed);
	/// <summary>
	/// Multiplies red movement per second; CheckAloneRed raises it as more reds are sealed off, and
	/// Refr sets it back to 1.0.
	/// </summary>
	private static float red_speed = 1.0f;
	
	/// <summary>
	/// One entry per red: k is its sprite, t is "0" until placed, n and l are its x and y speeds,
	/// text becomes "alone" once it is sealed off, and LstC[0] records the last bounce.
	/// </summary>
	private static ACL Cred0 = new ACL();
	private static ACL Cred1 = new ACL();
	private static ACL Cred2 = new ACL();
	private static ACL Cred3 = new ACL();
	private static ACL Cred4 = new ACL();

	// purple
	
	private static float zPurple = -1.0f;
	/// <summary>
	/// The two purple spawn points, x = -2.25 and x = 2.25 at y = 0, which lie between the two
	/// border columns on each side.
	/// </summary>
	private static Vector3 purple_startpos1 = new Vector3(xStart, 0, zPurple);
	private static Vector3 purple_startpos2 = new Vector3(2.25f, 0, zPurple);
	private static float purple_speed = 0.6f;
	
	/// <summary>
	/// Purple entries use the same fields as the reds: k sprite, t placement state, n and l speeds,
	/// LstC[0] last bounce.
	/// </summary>
	private static ACL Cpurple0 = new ACL();
	private static ACL Cpurple1 = new ACL();
	private static ACL Cpurple2 = new ACL();
	
	// block
	
	private static float zBlock = +1.0f;
	/// <summary>
	/// CHeapBlock holds every block sprite ever created, with t "1" in use and "0" free. CLstBlock
	/// holds the blocks now on the board. CLstBlockTemp holds the open trail, which is also held in
	/// CLstBlock.
	/// </summary>
	private static ACL CHeapBlock = new ACL();
	private static ACL CLstBlock = new ACL();
	private static ACL CLstBlockTemp = new ACL();

	/// <summary>
	/// Time of the last sealed-red check; CheckAloneRed runs at most every 4 seconds.
	/// </summary>
	private static System.DateTime dtCheckAlone = System.DateTime.Now;

	// piko
	
	private static float xPiko = 0.000f;
	/// <summary>
	/// Centre of the direction pad at (0, -2.75); each arrow and each ScanPiko hit zone is an
	/// offset from it.
	/// </summary>
	private static float yPiko = -2.750f;
	/// <summary>
	/// Off-screen spot where hidden pad sprites are parked instead of being disabled.
	/// </summary>
	private static Vector3 posHeapPiko = new Vector3(100, 100, zPiko);
	/// <summary>
	/// True while the pad is shown. ONPiko and OFFPiko return early when it already has the state
	/// they set.
	/// </summary>
	private static bool fONPiko = false;
	/// <summary>
	/// Each pad arrow has two sprites, rotated +45 and -45 degrees, in an "on" colour and in an
	/// "off" colour. Only one colour of each arrow is placed at a time.
	/// </summary>
	private static GameObject pikoUp1onGO = null;
	private static GameObject pikoUp2onGO = null;
	private static GameObject pikoUp1offGO = null;
	private static GameObject pikoUp2offGO = null;
	private static GameObject pikoDown1onGO = null;
	private static GameObject pikoDown2onGO = null;
	private static GameObject pikoDown1offGO = null;
	private static GameObject pikoDown2offGO = null;
	private static GameObject pikoRight1onGO = null;
	private static GameObject pikoRight2onGO = null;
	private static GameObject pikoRight1offGO = null;
	private static GameObject pikoRight2offGO = null;
	private static GameObject pikoLeft1onGO = null;
	private static GameObject pikoLeft2onGO = null;
	private static GameObject pikoLeft1offGO = null;
	private static GameObject pikoLeft2offGO = null;

	void Awake() {
	}

	/// <summary>
	/// Builds the whole scene in order; the pad must exist before ONPiko moves its sprites, and
	/// LstPosPanel must be filled before anything maps positions to cells.
	/// </summary>
	void Start() {
		// Any exception here, including the missing camera from InitCamera, goes to GO.ONrepStart
		// instead of propagating.
		try {
			InitCamera();
			
			GO.CreateSprite("backspace", Res.backspace, new Vector3(-2.0f, yPanel + 0.5f, -1.0f), new Vector3(1.9f, 1.9f, 1), true);
			GO.CreateSprite("question", Res.question, new Vector3(-0.5f, yPanel + 0.5f, -1.0f), new Vector3(1.9f, 1.9f, 1), true);
			GO.CreateSprite("refr", Res.refr, new Vector3(1.0f, yPanel + 0.5f, -1.0f), new Vector3(1.9f, 1.9f, 1), true);
			
			// Three small sprites set side by side 0.08 apart on the top bar.
			GO.CreateSprite("ver2", Res.c2, new Vector3(1.7f, yPanel + 0.5f, 0.0f), new Vector3(0.9f, 0.9f, 0), false);
			GO.CreateSprite("ver1", Res.point, new Vector3(1.78f, yPanel + 0.5f, 0.0f), new Vector3(0.9f, 0.9f, 0), false);
			GO.CreateSprite("ver0", Res.c5, new Vector3(1.86f, yPanel + 0.5f, 0.0f), new Vector3(0.9f, 0.9f, 0), false);
			
			CreatePiko();
			ONPiko();
			
			GO.CreateSprite("panel", Res.panel, new Vector3(0, -0.3f, zPanel), new Vector3(2.73f, 3.03f, 1), false);
			
			// Reds and purples are created parked at (100, 10) with t = "0"; MoveReds and
			// MovePurples place them on their first call.
			CreateLstPosPanel();
			
			// red
			
			Cred0 = new ACL{ t = "0", k = GO.CreateSprite("red0", Res.red, new Vector3(100, 10, zRed), new Vector3(2, 2, 0), false) };
			
			Cred1 = new ACL{ t = "0", k = GO.CreateSprite("red1", Res.red, new Vector3(100, 10, zRed), new Vector3(2, 2, 0), false) };
			
			Cred2 = new ACL{ t = "0", k = GO.CreateSprite("red2", Res.red, new Vector3(100, 10, zRed), new Vector3(2, 2, 0), false) };
			
			Cred3 = new ACL{ t = "0", k = GO.CreateSprite("red3", Res.red, new Vector3(100, 10, zRed), new Vector3(2, 2, 0), false) };
			
			Cred4 = new ACL{ t = "0", k = GO.CreateSprite("red4", Res.red, new Vector3(100, 10, zRed), new Vector3(2, 2, 0), false) };

			// black
			
			blackGO = GO.CreateSprite("black", Res.black, GetBlackStartpos(), s, false);
			// Sits 0.1 in front of the black piece's depth once SetBlack_red moves it onto the
			// board.
			black_redGO = GO.CreateSprite("black_red", Res.black_red, new Vector3(100, 10, zBlack - 0.1f), s, false);
			
			// purple
			
			Cpurple0 = new ACL{ text = "purple0", t = "0", k = GO.CreateSprite("purple0", Res.purple, new Vector3(100, 10, zPurple), new Vector3(1.8f, 1.8f, 0), false) };

			Cpurple1 = new ACL{ text = "purple1", t = "0", k = GO.CreateSprite("purple1", Res.purple, new Vector3(100, 10, zPurple), new Vector3(1.8f, 1.8f, 0), false) };
			
			Cpurple2 = new ACL{ text = "purple2", t = "0", k = GO.CreateSprite("purple2", Res.purple, new Vector3(100, 10, zPurple), new Vector3(1.8f, 1.8f, 0), false) };

			// other
			
			CreateLstBlock();
			
			// The border of blocks is now in place, so movement can run.
			stop = false;
			
		} catch {
			GO.ONrepStart();
		}
	}

	void Update() {
		try			
		{

			// click
			
			if (CClick != null) {
				// Counts the press animation down by frame time; once 0.3 s has passed, the saved
				// scale is restored and buttons accept clicks again.
				float t = (float)CClick.n;
				t -= Time.deltaTime;
				if (t > 0) {
					CClick.n = t;
				} else {
					(CClick.k as GameObject).transform.localScale = (Vector3)CClick.l;
					CClick = null;
				}
			}
			
			// touch, Input, Button
			
			if (Input.touchCount > 0) {
				// Only the first touch is read. When any touch is present the mouse branch is
				// skipped for that frame.
				Touch t = Input.GetTouch(0);
				switch (t.phase) {
					case TouchPhase.Began: {
						// World point 10 units along the screen ray; only its x and y are compared
						// with the panel bounds.
						Vector3 posClick = Camera.main.ScreenPointToRay(Input.GetTouch(0).position).GetPoint(10);
						// A first tap in the panel only shows the pad; taps while it is shown
						// choose a direction through ScanPiko.
						if (posClick.x > minXPanel && posClick.x < maxXPanel && posClick.y > minYPanel && posClick.y < maxYPanel) {
							if (fONPiko) {
								ScanPiko(posClick);
							} else {
								ONPiko();
							}
						}
						RaycastHit hit;
						// Buttons are found by a physics raycast, so they need colliders; a tap
						// can hit a button even when it lands outside the panel.
						if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit)) {
							OnClick(hit.collider.gameObject);
						}
						break;
					}
					case TouchPhase.Ended: {
						// Releasing the touch stops the black piece and sets all four arrows to
						// the off colour, but the pad stays shown.
						fUp = false;
						fDown = false;
						fRight = false;
						fLeft = false;
						OFFUpPiko();
						OFFDownPiko();
						OFFRightPiko();
						OFFLeftPiko();
						break;
					}
				}
			} else {
				if (Input.GetMouseButtonDown(0)) {
					Vector3 posClick = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10);
					if (posClick.x > minXPanel && posClick.x < maxXPanel && posClick.y > minYPanel && posClick.y < maxYPanel) {
						if (fONPiko) {
							ScanPiko(posClick);
						} else {
							ONPiko();
						}
					}
					RaycastHit hit;
					if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) {
						OnClick(hit.collider.gameObject);
					}
				} else {
					if (Input.GetMouseButtonUp(0)) {
						fUp = false;
						fDown = false;
						fRight = false;
						fLeft = false;
						OFFUpPiko();
						OFFDownPiko();
						OFFRightPiko();
						OFFLeftPiko();
					}
				}
			}

			// Key, KeyDown, KeyUp
			
			if (Input.GetKeyDown(KeyCode.Escape)) {
				// Only one key press is handled per frame because of the else-if chain. Arrow keys
				// hide the pad and set a flag without clearing the others, so MoveBlack's priority
				// order decides which way the black piece goes.
				Escape();
			} else if (Input.GetKeyDown(KeyCode.Q)) {
				Quit();
			} else if (Input.GetKeyDown(KeyCode.Backspace)) {
				Backspace();
			} else if (Input.GetKeyDown(KeyCode.Question)) {
				Question();
			} else if (Input.GetKeyDown(KeyCode.RightArrow)) {
				OFFPiko();
				fRight = true;
			} else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
				OFFPiko();
				fLeft = true;
			} else if (Input.GetKeyDown(KeyCode.UpArrow)) {
				OFFPiko();
				fUp = true;
			} else if (Input.GetKeyDown(KeyCode.DownArrow)) {
				OFFPiko();
				fDown = true;
			}

			// Releases are also read as an else-if chain, so at most one flag is cleared per
			// frame.
			if (Input.GetKeyUp(KeyCode.RightArrow)) {
				fRight = false;
			} else if (Input.GetKeyUp(KeyCode.LeftArrow)) {
				fLeft = false;
			} else if (Input.GetKeyUp(KeyCode.UpArrow)) {
				fUp = false;
			} else if (Input.GetKeyUp(KeyCode.DownArrow)) {
				fDown = false;
			}
			
			// other
			
			MoveBlack();
			// Order matters: the black step may add trail blocks that the reds and purples test
			// against in the same frame.
			MoveReds();
			MovePurples();
			
			CheckAloneRed();

		} catch {
			if (!fErrorUpdate) {
				GO.ONrepUpdate();
				fErrorUpdate = true;
			}
		}
	}
	
	// -------------------------------------------- Click -------------------------------------------
	
	static void OnClick(GameObject goClick) {
		// Buttons are matched by GameObject name, and each one acts only when no press animation
		// is running.
		if (goClick.name == "backspace") {
			if (CClick == null) {
				OnClickSetScale(goClick);
				Backspace();
			}
		} else if (goClick.name == "question") {
			if (CClick == null) {
				OnClickSetScale(goClick);
				Question();
			}
		} else if (goClick.name == "refr") {
			if (CClick == null) {
				OnClickSetScale(goClick);
				Refr();
			}
		}
	}
	
	static void OnClickSetScale(GameObject goClick) {
		Vector3 sclick = goClick.transform.localScale;
		// Shrinks the button by a factor of 1.3 on x and y; Update restores the saved scale after
		// 0.3 s.
		goClick.transform.localScale = new Vector3(sclick.x / 1.3f, sclick.y / 1.3f, sclick.y);
		CClick = new ACL{ k = goClick, n = 0.3f, l = sclick };
	}

    // -------------------------------------------- piko -------------------------------------------

    static void CreatePiko() {
		// All sixteen pad sprites are created here; the "on" ones start at the parking spot and
		// the "off" ones on the pad.
		CreateUpPiko();
		CreateDownPiko();
		CreateRightPiko();
		CreateLeftPiko();
	}
	
	static void ONPiko() {
		// Shows all four arrows in the off colour; nothing happens if the pad is already shown.
		if (fONPiko) {
			return;
		}
		OFFUpPiko();
		OFFDownPiko();
		OFFRightPiko();
		OFFLeftPiko();
		fONPiko = true;
	}
	
	static void OFFPiko() {
		if (!fONPiko) {
			return;
		}
		// Hides the pad by parking both colours of every arrow at posHeapPiko.
		pikoUp1onGO.transform.position = posHeapPiko;
		pikoUp2onGO.transform.position = posHeapPiko;
		pikoUp1offGO.transform.position = posHeapPiko;
		pikoUp2offGO.transform.position = posHeapPiko;
		pikoDown1onGO.transform.position = posHeapPiko;
		pikoDown2onGO.transform.position = posHeapPiko;
		pikoDown1offGO.transform.position = posHeapPiko;
		pikoDown2offGO.transform.position = posHeapPiko;
		pikoRight1onGO.transform.position = posHeapPiko;
		pikoRight2onGO.transform.position = posHeapPiko;
		pikoRight1offGO.transform.position = posHeapPiko;
		pikoRight2offGO.transform.position = posHeapPiko;
		pikoLeft1onGO.transform.position = posHeapPiko;
		pikoLeft2onGO.transform.position = posHeapPiko;
		pikoLeft1offGO.transform.position = posHeapPiko;
		pikoLeft2offGO.transform.position = posHeapPiko;
		fONPiko = false;
	}

	static void ScanPiko(Vector3 posScan) {
		// Up zone: x within 0.75 of the pad centre and y between 0.75 and 2.25 above it. With the
		// centre at (0, -2.75), that is x in (-0.75, 0.75) and y in (-2.0, -0.5).
		if (posScan.x > xPiko - 0.75f && posScan.x < xPiko + 0.75f &&
		    posScan.y > yPiko + 0.75f && posScan.y < yPiko + 2.25f) {
			// Setting one flag clears the other three, so a pad tap always gives a single
			// direction; the chosen arrow turns on and the rest turn off.
			fUp = true;
			fDown = false;
			fRight = false;
			fLeft = false;
			ONUpPiko();
			OFFDownPiko();
			OFFRightPiko();
			OFFLeftPiko();
			return;
		}
		// Down zone mirrors the up zone below the centre: y in (-5.0, -3.5) for the default
		// centre.
		if (posScan.x > xPiko - 0.75f && posScan.x < xPiko + 0.75f &&
		    posScan.y > yPiko - 2.25f && posScan.y < yPiko - 0.75f) {
			fUp = false;
			fDown = true;
			fRight = false;
			fLeft = false;
			OFFUpPiko();
			ONDownPiko();
			OFFRightPiko();
			OFFLeftPiko();
			return;
		}
		// Left and right zones run from 0.75 to 2.25 across from the centre and 1.5 up and down. A
		// click outside every zone leaves the flags as they are.
		if (posScan.x > xPiko - 2.25f && posScan.x < xPiko - 0.75f &&
		    posScan.y > yPiko - 1.50f && posScan.y < yPiko + 1.50f) {
			fUp = false;
			fDown = false;
			fRight = false;
			fLeft = true;
			OFFUpPiko();
			OFFDownPiko();
			OFFRightPiko();
			ONLeftPiko();
			return;
		}
		if (posScan.x < xPiko + 2.25f && posScan.x > xPiko + 0.75f &&
		    posScan.y > yPiko - 1.50f && posScan.y < yPiko + 1.50f) {
			fUp = false;
			fDown = false;
			fRight = true;
			fLeft = false;
			OFFUpPiko();
			OFFDownPiko();
			ONRightPiko();
			OFFLeftPiko();
			return;
		}
	}
	
	static void CreateUpPiko() {
		// The "on" sprites are created parked; only the "off" sprites are created at their pad
		// spots.
		pikoUp1onGO = GO.CreateSprite("pikoUp1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoUp1onGO.transform.Rotate(0, 0, 45);
		
		pikoUp2onGO = GO.CreateSprite("pikoUp2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoUp2onGO.transform.Rotate(0, 0, -45);
		
		// The up chevron's two halves sit 0.375 either side of the centre and 1.125 above it.
		pikoUp1offGO = GO.CreateSprite("pikoUp1off", GO.ColorDarkBlue, new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko), lLinePiko, tLinePiko, false);
		pikoUp1offGO.transform.Rotate(0, 0, 45);

		pikoUp2offGO = GO.CreateSprite("pikoUp2off", GO.ColorDarkBlue, new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko), lLinePiko, tLinePiko, false);
		pikoUp2offGO.transform.Rotate(0, 0, -45);
	}
	
	static void ONUpPiko() {
		// Swaps the up arrow to the on colour by parking the off pair and moving the on pair to
		// the same spots.
		pikoUp1offGO.transform.position = posHeapPiko;
		pikoUp2offGO.transform.position = posHeapPiko;
		pikoUp1onGO.transform.position = new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko);
		pikoUp2onGO.transform.position = new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko);
	}
	
	static void OFFUpPiko() {
		pikoUp1onGO.transform.position = posHeapPiko;
		pikoUp2onGO.transform.position = posHeapPiko;
		pikoUp1offGO.transform.position = new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko);
		pikoUp2offGO.transform.position = new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko);
	}
	
	static void CreateDownPiko() {
		pikoDown1onGO = GO.CreateSprite("pikoDown1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoDown1onGO.transform.Rotate(0, 0, -45);
		
		pikoDown2onGO = GO.CreateSprite("pikoDown2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoDown2onGO.transform.Rotate(0, 0, 45);
		
		// The down chevron mirrors the up one, 1.125 below the centre with the rotations reversed.
		pikoDown1offGO = GO.CreateSprite("pikoDown1off", GO.ColorDarkBlue, new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko), lLinePiko, tLinePiko, false);
		pikoDown1offGO.transform.Rotate(0, 0, -45);

		pikoDown2offGO = GO.CreateSprite("pikoDown2off", GO.ColorDarkBlue, new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko), lLinePiko, tLinePiko, false);
		pikoDown2offGO.transform.Rotate(0, 0, 45);
	}
	
	static void ONDownPiko() {
		pikoDown1offGO.transform.position = posHeapPiko;
		pikoDown2offGO.transform.position = posHeapPiko;
		pikoDown1onGO.transform.position = new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko);
		pikoDown2onGO.transform.position = new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko);
	}
	
	static void OFFDownPiko() {
		pikoDown1onGO.transform.position = posHeapPiko;
		pikoDown2onGO.transform.position = posHeapPiko;
		pikoDown1offGO.transform.position = new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko);
		pikoDown2offGO.transform.position = new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko);
	}
	
	static void CreateRightPiko() {
		pikoRight1onGO = GO.CreateSprite("pikoRight1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoRight1onGO.transform.Rotate(0, 0, -45);

		pikoRight2onGO = GO.CreateSprite("pikoRight2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoRight2onGO.transform.Rotate(0, 0, 45);
		
		// The right chevron sits 1.125 to the right of the centre, with its halves 0.375 above and
		// below.
		pikoRight1offGO = GO.CreateSprite("pikoRight1off", GO.ColorDarkBlue, new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko), lLinePiko, tLinePiko, false);
		pikoRight1offGO.transform.Rotate(0, 0, -45);

		pikoRight2offGO = GO.CreateSprite("pikoRight2off", GO.ColorDarkBlue, new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko), lLinePiko, tLinePiko, false);
		pikoRight2offGO.transform.Rotate(0, 0, 45);
	}
	
	static void ONRightPiko() {
		pikoRight1offGO.transform.position = posHeapPiko;
		pikoRight2offGO.transform.position = posHeapPiko;
		pikoRight1onGO.transform.position = new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko);
        pikoRight2onGO.transform.position = new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko);
	}
	
	static void OFFRightPiko() {
		pikoRight1onGO.transform.position = posHeapPiko;
		pikoRight2onGO.transform.position = posHeapPiko;
		pikoRight1offGO.transform.position = new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko);
		pikoRight2offGO.transform.position = new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko);
	}
	
	static void CreateLeftPiko() {
		pikoLeft1onGO = GO.CreateSprite("pikoLeft1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoLeft1onGO.transform.Rotate(0, 0, 45);
		
		pikoLeft2onGO = GO.CreateSprite("pikoLeft2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
		pikoLeft2onGO.transform.Rotate(0, 0, -45);
		
		// The left chevron mirrors the right one, 1.125 to the left of the centre.
		pikoLeft1offGO = GO.CreateSprite("pikoLeft1off", GO.ColorDarkBlue, new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko), lLinePiko, tLinePiko, false);
		pikoLeft1offGO.transform.Rotate(0, 0, 45);
		
		pikoLeft2offGO = GO.CreateSprite("pikoLeft2off", GO.ColorDarkBlue, new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko), lLinePiko, tLinePiko, false);
		pikoLeft2offGO.transform.Rotate(0, 0, -45);
	}
	
	static void ONLeftPiko() {
		pikoLeft1offGO.transform.position = posHeapPiko;
		pikoLeft2offGO.transform.position = posHeapPiko;
		pikoLeft1onGO.transform.position = new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko);
		pikoLeft2onGO.transform.position = new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko);
	}
	
	static void OFFLeftPiko() {
		pikoLeft1onGO.transform.position = posHeapPiko;
		pikoLeft2onGO.transform.position = posHeapPiko;
		pikoLeft1offGO.transform.position = new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko);
		pikoLeft2offGO.transform.position = new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko);
	}
	
	// -------------------------------------------- Black -------------------------------------------
	
	static void MoveBlack() {
		// The black piece moves one cell per step, at most one step per 160 ms while any flag is
		// set.
		if (stop) {
			return;
		}
		if (fRight || fLeft || fUp || fDown) {
			// Holding a direction steps immediately if 160 ms have passed since the last step,
			// then once per 160 ms after that.
			if (((System.DateTime)CClickArrow.l).AddMilliseconds(Black_speed_ms) > System.DateTime.Now) {
				return;
			} else {
				CClickArrow.l = System.DateTime.Now;
			}
			Vector3 posBlack = blackGO.transform.position;
			if (fRight) {
				posBlack.x += d;
			} else if (fLeft) {
				posBlack.x -= d;
			} else if (fUp) {
				posBlack.y += d;
			} else if (fDown) {
				posBlack.y -= d;
			}
			// A step that would leave the board, x outside (-2.475, 2.475) or y outside (-4.95,
			// 4.35), is dropped, and the black piece stays where it is.
			if (posBlack.x > -2.475f && posBlack.x < 2.475f && posBlack.y > -4.95f && posBlack.y < 4.35f) {
				// Snaps the black piece onto the centre of the cell the step landed in.
				foreach (Vector2 posPanel in LstPosPanel) {
					if (posBlack.x > posPanel.x - d_2 && posBlack.x < posPanel.x + d_2 &&
					    posBlack.y > posPanel.y - d_2 && posBlack.y < posPanel.y + d_2) {
						blackGO.transform.position = new Vector3(posPanel.x, posPanel.y, zBlack);
						break;
					}
				}
				// AddBlock returns false only when the step lands on the open trail; that ends the
				// round.
				if (AddBlock(posBlack)) {
					return;
				} else {
					SetBlack_red();
					stop = true;
					return;
				}
			}
		}
	}
	
	// -------------------------------------------- Block -------------------------------------------
	
	static bool AddBlock(Vector3 posBlack) {
		// Stepping onto a cell of the open trail loses the round; this check comes first because
		// trail blocks are also in CLstBlock.
		foreach (ACL Cdel in CLstBlockTemp.LstC) {
			Vector3 posDel = (Cdel.k as GameObject).transform.position;
			if (posBlack.x < posDel.x + d_2 && posBlack.x > posDel.x - d_2 && posBlack.y < posDel.y + d_2 && posBlack.y > posDel.y - d_2) {
				return false;
			}
		}
		foreach (ACL C in CLstBlock.LstC) {
			Vector3 posGO = (C.k as GameObject).transform.position;
			if (posBlack.x < posGO.x + d_2 && posBlack.x > posGO.x - d_2 && posBlack.y < posGO.y + d_2 && posBlack.y > posGO.y - d_2) {
				// Reaching an existing block closes the trail. The trail blocks stay on the board
				// as blocks, and the trail list is emptied.
				CLstBlockTemp.LstC.Clear();
				return true;
			}
		}
		// An open cell gets a new block from the pool that joins both the board and the trail. A
		// trail therefore starts as soon as the black piece steps off the blocks.
		ACL tmp = FromHeapBlock(new Vector3(posBlack.x, posBlack.y, zBlock));
		CLstBlock.C = tmp;
		CLstBlockTemp.C = tmp;
		return true;
	}
	
	// -------------------------------------------- Reds -------------------------------------------
	
	static void MoveReds() {
		// Each red gets random speeds between 1.02 and 1.48 on both axes when first placed. The
		// fixed signs per red send red0 up-right, red1 down-left, red2 up-left, and red3 and red4
		// down-right.
		if (stop) {
			return;
		}
		if (Cred0.t == "0") {
			Cred0.t = "1";
			Cred0.n = Random.Range(1.02f, 1.48f);
			Cred0.l = Random.Range(1.02f, 1.48f);
			(Cred0.k as GameObject).transform.position = red_startpos;
		}
		MoveRed(Cred0);
		
		if (Cred1.t == "0") {
			Cred1.t = "1";
			Cred1.n = -Random.Range(1.02f, 1.48f);
			Cred1.l = -Random.Range(1.02f, 1.48f);
			(Cred1.k as GameObject).transform.position = red_startpos;
		}
		MoveRed(Cred1);
		
		if (Cred2.t == "0") {
			Cred2.t = "1";
			Cred2.n = -Random.Range(1.02f, 1.48f);
			Cred2.l = Random.Range(1.02f, 1.48f);
			(Cred2.k as GameObject).transform.position = red_startpos;
		}
		MoveRed(Cred2);
		
		if (Cred3.t == "0") {
			Cred3.t = "1";
			Cred3.n = Random.Range(1.02f, 1.48f);
			Cred3.l = -Random.Range(1.02f, 1.48f);
			(Cred3.k as GameObject).transform.position = red_startpos;
		}
		MoveRed(Cred3);
		
		if (Cred4.t == "0") {
			Cred4.t = "1";
			Cred4.n = Random.Range(1.02f, 1.48f);
			Cred4.l = -Random.Range(1.02f, 1.48f);
			(Cred4.k as GameObject).transform.position = red_startpos;
		}
		MoveRed(Cred4);
	}
	
	/// <summary>
	/// Moves one red by speed times frame time. If the new spot is within 0.21 of any block, the
	/// red does not move that frame and its direction is changed instead.
	/// </summary>
	static void MoveRed(ACL Cred) {
		GameObject go = Cred.k as GameObject;
		Vector3 posRed = go.transform.position;
		// A red within a full cell (0.25) of an open trail block ends the round before it moves.
		if (CheckBlockTemp(posRed)) {
			SetBlack_red();
			stop = true;
			return;
		}
		float step = Time.deltaTime * red_speed;
		posRed.x += step * (float)Cred.n;
		posRed.y += step * (float)Cred.l;
		foreach (ACL C in CLstBlock.LstC) {
			GameObject goBlock = C.k as GameObject;
			Vector3 posBlock = goBlock.transform.position;
			if (posRed.x > posBlock.x - 0.21f && posRed.x < posBlock.x + 0.21f &&
			    posRed.y > posBlock.y - 0.21 && posRed.y < posBlock.y + 0.21f) {
				// Compares the distances from the block on each axis using absolute coordinates;
				// the axis with the larger gap has its speed reversed.
				float abs1 = System.Math.Abs(System.Math.Abs(posRed.x) - System.Math.Abs(posBlock.x));
				float abs2 = System.Math.Abs(System.Math.Abs(posRed.y) - System.Math.Abs(posBlock.y));
				// LstC[0] remembers where the last bounce happened and which kind it was, so a red
				// still blocked at the same spot can try other directions.
				if (Cred.LstC.Count == 0) {
					if (abs1 > abs2) {
						Cred.n = -(float)Cred.n;
					} else {
						Cred.l = -(float)Cred.l;
					}
					Cred.C = new ACL{ t = "n", n = go.transform.position.x, l = go.transform.position.y };
				} else {
					// Still blocked at the same spot, rounded to 0.01, because a blocked red does
					// not move. Starting at (+,+) with a first x flip to (-,+), the next frames
					// give (+,+), then (+,-), then (-,-), then (-,+), trying all four sign pairs
					// until one is free.
					if (System.Math.Round((float)Cred.LstC[0].n, 2) == System.Math.Round(go.transform.position.x, 2) &&
						System.Math.Round((float)Cred.LstC[0].l, 2) == System.Math.Round(go.transform.position.y, 2)) {
						if (Cred.LstC[0].t == "n") {
							Cred.n = -(float)Cred.n;
							Cred.l = +(float)Cred.l;
							Cred.LstC[0] = new ACL{ t = "l", n = go.transform.position.x, l = go.transform.position.y };
						} else {
							Cred.n = +(float)Cred.n;
							Cred.l = -(float)Cred.l;
							Cred.LstC[0] = new ACL{ t = "n", n = go.transform.position.x, l = go.transform.position.y };
						}
					} else {
						// A bounce at a new spot uses the axis test again and resets the cycle.
						if (abs1 > abs2) {
							Cred.n = -(float)Cred.n;
						} else {
							Cred.l = -(float)Cred.l;
						}
						Cred.LstC[0] = new ACL{ t = "n", n = go.transform.position.x, l = go.transform.position.y };
					}
				}
				return;
			}
		}
		go.transform.position = posRed;
	}
	
	/// <summary>
	/// True when the red is within 0.25 of any open trail block on both axes.
	/// </summary>
	static bool CheckBlockTemp(Vector3 posRed) {
		foreach (ACL Cdel in CLstBlockTemp.LstC) {
			Vector3 posDel = (Cdel.k as GameObject).transform.position;
			if (posRed.x > posDel.x - d && posRed.x < posDel.x + d && posRed.y > posDel.y - d && posRed.y < posDel.y + d) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Every 4 seconds, counts reds that no other red can reach through open cells and sets the red
	/// speed from that count; five ends the round with GO.ONwin.
	/// </summary>
	static void CheckAloneRed() {
		if (stop) {
			return;
		}
		if ((System.DateTime.Now - dtCheckAlone).TotalSeconds < 4) {
			return;
		} else {
			dtCheckAlone = System.DateTime.Now;
		}
		int countOne = 0;
		ACL CMap = CreateMap();
		for (int i = 0; i < CMap.LstC.Count; i++) {
			// A red already marked "alone" is only counted, never tested again until Refr clears
			// text. A red marked in this pass is counted from the next pass on, so the count
			// trails by one check.
			if (CMap.LstC[i].t == "red") {
				if ((CMap.LstC[i].n as ACL).text == "alone") {
					countOne++;
				} else {
					// The red's own cell is marked "red_" so the flood fill does not count it as
					// another red.
					CMap.LstC[i].t = "red_";
					if (CheckAloneRed(CMap, i)) {
						(CMap.LstC[i].n as ACL).text = "alone";
					}
					CMap.LstC[i].t = "red";
					// Clears the flood fill's visited marks so the next red is tested on a clean
					// map.
					foreach (ACL C in CMap.LstC) {
						if (C.t == "check") {
							C.t = null;
						}
					}
				}
			}
		}
		// Speed rises 0.2 per sealed red: 1 gives 1.2 and 4 gives 1.8.
		if (countOne == 1) {
			red_speed = 1.2f;
		} else if (countOne == 2) {
			red_speed = 1.4f;
		} else if (countOne == 3) {
			red_speed = 1.6f;
		} else if (countOne == 4) {
			red_speed = 1.8f;
		} else if (countOne == 5) {
			stop = true;
			GO.ONwin();
		}
	}
	
	/// <summary>
	/// A red is sealed off when none of its four neighbour cells, at index ±1 and ±20, leads to
	/// another red.
	/// </summary>
	static bool CheckAloneRed(ACL CMap, int i) {
		if (Find(CMap, i + 1)) {
			return false;
		}
		if (Find(CMap, i - 1)) {
			return false;
		}
		if (Find(CMap, i + widthPanel)) {
			return false;
		}
		if (Find(CMap, i - widthPanel)) {
			return false;
		}
		return true;
	}
	

	static bool Find(ACL CMap, int i_root) {
		// Flood fill over the map: "red" is found; null cells are marked "check" and searched in
		// four directions; "block", "check" and "red_" cells stop the search.
		if (CMap.LstC[i_root].t == "red") {
			return true;
		}
		if (CMap.LstC[i_root].t == null) {
			CMap.LstC[i_root].t = "check";
			// The ±1 and ±20 neighbours have no bounds check. They stay in range while the
			// two-cell border of blocks surrounds every open cell, because the fill stops at any
			// cell whose mark is not null.
			if (Find(CMap, i_root + 1)) {
				return true;
			}
			if (Find(CMap, i_root - 1)) {
				return true;
			}
			if (Find(CMap, i_root + widthPanel)) {
				return true;
			}
			if (Find(CMap, i_root - widthPanel)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Builds a fresh map each check: one entry per cell in LstPosPanel order with l set to the
	/// cell centre and t null, then marks blocks and reds.
	/// </summary>
	static ACL CreateMap() {
		ACL CMap = new ACL();
		foreach (Vector2 posPanel in LstPosPanel) {
			CMap.C = new ACL{ l = posPanel };
		}
		AddBlockToMap(CMap);
		AddRedToMap(Cred0, CMap);
		AddRedToMap(Cred1, CMap);
		AddRedToMap(Cred2, CMap);
		AddRedToMap(Cred3, CMap);
		AddRedToMap(Cred4, CMap);
		return CMap;
	}
	
	static void AddBlockToMap(ACL CMap) {
		foreach (ACL CBlock in CLstBlock.LstC) {
			Vector3 posBlock = (CBlock.k as GameObject).transform.position;
			foreach (ACL CMapPos in CMap.LstC) {
				// Blocks are matched to cells by centres rounded to 0.01, since blocks sit on cell
				// centres.
				Vector2 posMapPos = (Vector2)CMapPos.l;
				if (System.Math.Round(posMapPos.x, 2) == System.Math.Round(posBlock.x, 2) &&
					System.Math.Round(posMapPos.y, 2) == System.Math.Round(posBlock.y, 2)) {
					CMapPos.t = "block";
					break;
				}
			}
		}
	}
	
	static void AddRedToMap(ACL CRed, ACL CMap) {
		Vector3 posRed = (CRed.k as GameObject).transform.position;
		// Reds move freely, so a red is put in the cell whose centre is within half a cell of it.
		// If two reds share a cell, the later one replaces the earlier in the map.
		foreach (ACL CMapPos in CMap.LstC) {
			Vector2 posMapPos = (Vector2)CMapPos.l;
			if (posRed.x > posMapPos.x - d_2 && posRed.x < posMapPos.x + d_2 &&
				posRed.y > posMapPos.y - d_2 && posRed.y < posMapPos.y + d_2) {
				CMapPos.t = "red";
				CMapPos.n = CRed;
				break;
			}
		}
	}
	
	// -------------------------------------------- Purple -------------------------------------------
	
	static void MovePurples() {
		// Purples get random speeds between 1.02 and 1.48, with fixed signs per purple, at one of
		// two spawn points chosen at random.
		if (stop) {
			return;
		}
		if (Cpurple0.t == "0") {
			Cpurple0.t = "1";
			Cpurple0.n = Random.Range(1.02f, 1.48f);
			Cpurple0.l = Random.Range(1.02f, 1.48f);
			(Cpurple0.k as GameObject).transform.position = GetPurpleStartpos();
		}
		MovePurple(Cpurple0);

		if (Cpurple1.t == "0") {
			Cpurple1.t = "1";
			Cpurple1.n = Random.Range(1.02f, 1.48f);
			Cpurple1.l = -Random.Range(1.02f, 1.48f);
			(Cpurple1.k as GameObject).transform.position = GetPurpleStartpos();
		}
		MovePurple(Cpurple1);

		if (Cpurple2.t == "0") {
			Cpurple2.t = "1";
			Cpurple2.n = Random.Range(1.02f, 1.48f);
			Cpurple2.l = -Random.Range(1.02f, 1.48f);
			(Cpurple2.k as GameObject).transform.position = GetPurpleStartpos();
		}
		MovePurple(Cpurple2);
	}
	
	/// <summary>
	/// Moves one purple at 0.6 times its speeds, but only along blocks: the new spot must be within
	/// 0.13 of some block centre.
	/// </summary>
	static void MovePurple(ACL Cpurple) {
		GameObject goPurple = Cpurple.k as GameObject;
		Vector3 posPurple = goPurple.transform.position;
		Vector3 posBlack = blackGO.transform.position;
		// A purple within half a cell of the black piece ends the round.
		if (posPurple.x > posBlack.x - d_2 && posPurple.x < posBlack.x + d_2 &&
		    posPurple.y > posBlack.y - d_2 && posPurple.y < posBlack.y + d_2) {
			SetBlack_red();
            stop = true;
			return;
		}
        float step = Time.deltaTime * purple_speed;
        posPurple.x += step * (float)Cpurple.n;
        posPurple.y += step * (float)Cpurple.l;
		// 0.13 is just over half a cell, so a purple between two block columns is in range of
		// both; the spawn x of -2.25 is 0.125 from the columns at -2.375 and -2.125.
		foreach (ACL CBlock in CLstBlock.LstC) {
			GameObject goBlock = CBlock.k as GameObject;
			Vector3 posBlock = goBlock.transform.position;
			if (posPurple.x < posBlock.x + 0.13f && posPurple.x > posBlock.x - 0.13f &&
			    posPurple.y < posBlock.y + 0.13f && posPurple.y > posBlock.y - 0.13f) {
				goPurple.transform.position = posPurple;
				return;
			}
		}
		// With no block under the new spot, the purple stays put and bounces. The first bounce
		// reverses only x; later bounces at the same rounded spot cycle through the signs as the
		// reds do.
		if (Cpurple.LstC.Count == 0) {
			Cpurple.n = -(float)Cpurple.n;
			Cpurple.C = new ACL{ t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
		} else {
			if (System.Math.Round((float)Cpurple.LstC[0].n, 2) == System.Math.Round(goPurple.transform.position.x, 2) &&
				System.Math.Round((float)Cpurple.LstC[0].l, 2) == System.Math.Round(goPurple.transform.position.y, 2)) {
				if (Cpurple.LstC[0].t == "n") {
					Cpurple.n = -(float)Cpurple.n;
					Cpurple.l = +(float)Cpurple.l;
					Cpurple.LstC[0] = new ACL{ t = "l", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
				} else {
					Cpurple.n = +(float)Cpurple.n;
					Cpurple.l = -(float)Cpurple.l;
					Cpurple.LstC[0] = new ACL{ t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
				}
			} else {
				Cpurple.n = -(float)Cpurple.n;
				Cpurple.LstC[0] = new ACL{ t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
			}
		}
	}
	
	// -------------------------------------------- Other -------------------------------------------
	
	static void CreateLstPosPanel() {
		// Fills the cell centres row by row from the top-left; the Vector3 values become Vector2
		// as they are added, losing z.
		for (int h = 0; h < heightPanel; h ++) {
			for (int w = 0; w < widthPanel; w ++) {
				LstPosPanel.Add(new Vector3(xPanel + d * w, yPanel - d * h));
			}
		}
	}
	
	/// <summary>
	/// Lays the starting border, two cells thick on every side: rows at y = 4.2 and 3.95, rows at
	/// -4.55 and -4.8, columns at x = -2.375 and -2.125, and columns at 2.125 and 2.375. That is
	/// 228 positions, and corner cells appear twice.
	/// </summary>
	static void CreateLstBlock() {
		List<Vector3> LstPos = new List<Vector3>();
		for (int i = 0; i < widthPanel; i ++) {
			LstPos.Add(new Vector3(xPanel + d * i, yPanel, zBlock));
			LstPos.Add(new Vector3(xPanel + d * i, yPanel - d, zBlock));
		}
		for (int i = 0; i < widthPanel; i ++) {
			LstPos.Add(new Vector3(xPanel + d * i, -4.55f, zBlock));
			LstPos.Add(new Vector3(xPanel + d * i, -4.8f, zBlock));
		}
		for (int i = 0; i < heightPanel; i ++) {
			LstPos.Add(new Vector3(xPanel, yPanel - d * i, zBlock));
			LstPos.Add(new Vector3(-2.125f, yPanel - d * i, zBlock));
		}
		for (int i = 0; i < heightPanel; i ++) {
			LstPos.Add(new Vector3(2.125f, yPanel - d * i, zBlock));
			LstPos.Add(new Vector3(maxXPanel, yPanel - d * i, zBlock));
		}
		// Duplicate corner positions each get their own pool block, so those cells hold two
		// blocks.
		FromHeapLstBlock(LstPos);
	}
	
	static void FromHeapLstBlock(List<Vector3> LstPos) {
		foreach (Vector3 pos in LstPos) {
			CLstBlock.C = FromHeapBlock(pos);
		}
	}
	
	/// <summary>
	/// Reuses the first free block in the pool; if none is free, a new sprite named block plus the
	/// pool count joins the pool.
	/// </summary>
	static ACL FromHeapBlock(Vector3 pos) {
		foreach (ACL CBlock in CHeapBlock.LstC) {
			if (CBlock.t == "0") {
				CBlock.t = "1";
				(CBlock.k as GameObject).transform.position = pos;
				return CBlock;
			}
		}
		string text = "block" + CHeapBlock.LstC.Count;
		ACL C = new ACL{ text = text, t = "1", k = GO.CreateSprite(text, Res.block, pos, s, false) };
		CHeapBlock.C = C;
		return C;
	}
	
	/// <summary>
	/// Frees every board block back to the pool by parking it at (100, 10) and marking t "0", then
	/// empties the board list.
	/// </summary>
	static void LstBlockToHeap() {
		foreach (ACL CBlock in CLstBlock.LstC) {
			CBlock.t = "0";
			(CBlock.k as GameObject).transform.position = new Vector3(100, 10, zBlock);
		}
		CLstBlock.LstC.Clear();
	}
	
	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so 1 to 4 picks one of the four
	/// corners evenly.
	/// </summary>
	static Vector3 GetBlackStartpos() {
		int rnd = Random.Range(1, 5);
		if (rnd == 1) {
			return black_startpos1;
		} else if (rnd == 2) {
			return black_startpos2;
		} else if (rnd == 3) {
			return black_startpos3;
		} else {
			return black_startpos4;
		}
	}
	
	static Vector3 GetPurpleStartpos() {
		// Upper bound excluded, so the result is 1 or 2.
		int rnd = Random.Range(1, 3);
		if (rnd == 1) {
			return purple_startpos1;
		} else {
			return purple_startpos2;
		}
	}
	
	/// <summary>
	/// Shows the loss marker 0.1 in front of the black piece's current position.
	/// </summary>
	static void SetBlack_red() {
		Vector3 posBlack = blackGO.transform.position;
		black_redGO.transform.position = new Vector3(posBlack.x, posBlack.y, posBlack.z - 0.1f);
	}

	static void Escape() {
		Application.Quit();
	}
	
	static void Quit() {
		Application.Quit();
	}
	
	/// <summary>
	/// Opens an external page in the browser; the game keeps running.
	/// </summary>
	static void Backspace() {
		Application.OpenURL("https://games.example/GP/GamePortal/index.html");
	}
	
	static void Question() {
		Application.OpenURL("https://games.example/Pg/Index/PgF-PgFGP_XonixAbout-GP");
	}
	
	/// <summary>
	/// Resets the round in place and reuses every sprite: overlays off, pad shown in the off
	/// colour, flags cleared, movers parked, border rebuilt and speed restored.
	/// </summary>
	static void Refr() {
		GO.OFFrepStart();
		GO.OFFrepUpdate();
		GO.OFFrepStop();
		GO.OFFwin();
		
		// Hiding the pad first makes ONPiko redraw it even if it was already shown.
		OFFPiko();
		ONPiko();
		
		fUp = false;
		fDown = false;
		fRight = false;
		fLeft = false;
		
		(Cred0.k as GameObject).transform.position = new Vector3(100, 10, zRed);
		Cred0.n = null;
		Cred0.l = null;
		// t = "0" makes MoveReds place the red back at the start with new random speeds on the
		// next frame.
		Cred0.t = "0";
		Cred0.text = null;
		(Cred1.k as GameObject).transform.position = new Vector3(100, 10, zRed);
		Cred1.n = null;
		Cred1.l = null;
		Cred1.t = "0";
		Cred1.text = null;
		(Cred2.k as GameObject).transform.position = new Vector3(100, 10, zRed);
		Cred2.n = null;
		Cred2.l = null;
		Cred2.t = "0";
		Cred2.text = null;
		(Cred3.k as GameObject).transform.position = new Vector3(100, 10, zRed);
		Cred3.n = null;
		Cred3.l = null;
		Cred3.t = "0";
		Cred3.text = null;
		(Cred4.k as GameObject).transform.position = new Vector3(100, 10, zRed);
		Cred4.n = null;
		Cred4.l = null;
		Cred4.t = "0";
		Cred4.text = null;
		
		(Cpurple0.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
		Cpurple0.n = null;
		Cpurple0.l = null;
		Cpurple0.t = "0";
		(Cpurple1.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
		Cpurple1.n = null;
		Cpurple1.l = null;
		Cpurple1.t = "0";
		(Cpurple2.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
		Cpurple2.n = null;
		Cpurple2.l = null;
		Cpurple2.t = "0";

		// The black piece goes to a new random corner, which lies on the rebuilt border.
		blackGO.transform.position = GetBlackStartpos();
		// Frees all board blocks, then builds a fresh border and empties the trail. Trail blocks
		// were on the board list, so they are freed too.
		LstBlockToHeap();
		CreateLstBlock();
		CLstBlockTemp.LstC.Clear();

		black_redGO.transform.position = new Vector3(100, 10, zBlack - 0.1f);
		
		red_speed = 1.0f;
		
		// Cleared last, once every mover and block has been reset.
		stop = false;
	}
	
	static void Stop() {
		stop = true;
		GO.ONrepStop();
	}
	
	static void Win() {
		stop = true;
		GO.ONwin();
	}

	static void InitCamera() {
		// Looks the camera up by name; without it, Start's catch reports the failure.
		GameObject go = GameObject.Find("Main Camera");
		if (go == null) {
			throw new System.Exception("Camera is absent");
		}
		go.isStatic = true;
		go.transform.position = beginCamera;
		Camera c = go.GetComponent<Camera>();
		// Orthographic with a solid background colour taken from GO.Color_bg.
		c.orthographic = true;
		c.clearFlags = CameraClearFlags.SolidColor;
		c.backgroundColor = GO.Color_bg;
	}
}
