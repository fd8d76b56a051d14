/*
 * Places the tee, the pin and five flyover waypoints on the hole surface using mouse raycasts, and
 * gives their positions to the hole editor. A placement mode chooses which object the next left
 * click moves. A successful placement sets the mode to NONE, so each click needs a new
 * Enter...Mode call. Keyboard keys place objects at the mouse position whatever the mode. Public
 * getters and setters number waypoints from 1, while internal placement indexes them from 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoleObjectPlacer : MonoBehaviour {
    
    /// <summary>
    /// Starts in TEE mode, so the first click on the surface places the tee.
    /// </summary>
    private eObjectPlacementMode currentObjectPlacementMode = eObjectPlacementMode.TEE;
    
    private enum eObjectPlacementMode {
        NONE,
        TEE,
        PIN,
        WAYPOINT_1,
        WAYPOINT_2,
        WAYPOINT_3,
        WAYPOINT_4,
        WAYPOINT_5
    }

    /// <summary>
    /// Scene references; all placement methods move these objects' transforms.
    /// </summary>
    [SerializeField] private Tee tee;
    [SerializeField] private Pin pin;
    [SerializeField, Tooltip("Flyover waypoints 1 through 5 in order")]
    private FlyoverWaypoint[] flyoverWaypoints;


    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        // Mouse clicks place something only while a mode is active; in NONE mode only the keyboard
        // branch below can move objects.
        if(currentObjectPlacementMode != eObjectPlacementMode.NONE) {
            if(currentObjectPlacementMode == eObjectPlacementMode.TEE) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a tee if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceTee();
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.PIN) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a pin if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlacePin();
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.WAYPOINT_1) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a waypoint if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceWaypoint(0);
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.WAYPOINT_2) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a waypoint if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceWaypoint(1);
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.WAYPOINT_3) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a waypoint if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceWaypoint(2);
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.WAYPOINT_4) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a waypoint if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceWaypoint(3);
                    }
                }
            } else if(currentObjectPlacementMode == eObjectPlacementMode.WAYPOINT_5) {
                if(Input.GetMouseButtonDown(0)) {
                    // don't place a waypoint if ya clicking on panels!
                    if(!EventSystem.current.IsPointerOverGameObject()) {
                        tryToPlaceWaypoint(4);
                    }
                }
            }
        }

        // do any keyboard placement foo
        if(Input.GetKeyDown(KeyCode.T)) {
            tryToPlaceTee();
        } else if(Input.GetKeyDown(KeyCode.P)) {
            tryToPlacePin();
        } else if(Input.GetKeyDown(KeyCode.Alpha1)) {
            tryToPlaceWaypoint(0);
        } else if(Input.GetKeyDown(KeyCode.Alpha2)) {
            tryToPlaceWaypoint(1);
        } else if(Input.GetKeyDown(KeyCode.Alpha3)) {
            tryToPlaceWaypoint(2);
        } else if(Input.GetKeyDown(KeyCode.Alpha4)) {
            tryToPlaceWaypoint(3);
        } else if(Input.GetKeyDown(KeyCode.Alpha5)) {
            tryToPlaceWaypoint(4);
        }
    }

    /// <summary>
    /// Moves the tee to the surface point under the cursor at the tee layer height and ends
    /// placement mode; a miss leaves the tee and the mode unchanged.
    /// </summary>
    private void tryToPlaceTee() {
        var target = detectSurfaceHit(Input.mousePosition);
        
        if(target.x != Mathf.Infinity) {
            // place at the tee layer height
            target.y = GolfConstants.TEE_LAYER_OFFSET;
            tee.transform.position = target;
            currentObjectPlacementMode = eObjectPlacementMode.NONE;
        }
    }

    /// <summary>
    /// Same as tryToPlaceTee but for the pin at the pin layer height.
    /// </summary>
    private void tryToPlacePin() {
        var target = detectSurfaceHit(Input.mousePosition);
        
        if(target.x != Mathf.Infinity) {
            // place at the pin layer height
            target.y = GolfConstants.PIN_LAYER_OFFSET;
            pin.transform.position = target;
            currentObjectPlacementMode = eObjectPlacementMode.NONE;
        }
    }

    /// <summary>
    /// Takes a 0-based index, so key 1 or WAYPOINT_1 gives 0.
    /// </summary>
    private void tryToPlaceWaypoint(int waypointNumber) {
        if(waypointNumber < 0 || waypointNumber >= flyoverWaypoints.Length) {
            Debug.LogError("Cannot place waypoint #" + waypointNumber + ". There are only " + flyoverWaypoints.Length);
        } else {
            var target = detectSurfaceHit(Input.mousePosition);

            if(target.x != Mathf.Infinity) {
                // place at the editor waypoint height
                target.y = GolfConstants.EDITOR_WAYPOINT_OFFSET;
                flyoverWaypoints[waypointNumber].transform.position = target;
                currentObjectPlacementMode = eObjectPlacementMode.NONE;
            }
        }
        // Waypoints are shown again after any attempt, even a miss or a bad index, so a placed
        // waypoint never stays hidden.
        ShowWaypoints();
    }

    /// <summary>
    /// Raycasts from the screen point and, on a hit, moves the transform to the hit point with its
    /// height replaced by yPosition; returns whether the ray hit anything.
    /// </summary>
    private bool placeHoleObjectTransformAtPosition(Vector3 mousePosition, Transform objectTransform, float yPosition) {
        Debug.Log("placeHoleObjectTransformAtPosition(" + mousePosition + ")");
        bool targetAcquired = false;
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        if(Physics.Raycast(ray, out hit)) {
            Transform objectHit = hit.transform;

            var rend = objectHit.GetComponent<Renderer>();
            var col = hit.collider;

            Debug.Log("surface hit as position " + hit.point);

            // set it!
            var tempPosition = hit.point;
            tempPosition.y = yPosition;
            objectTransform.transform.position = tempPosition;

            targetAcquired = true;
        }

        return targetAcquired;
    }

    /** 
     * Returns a position adjusted to where the given screen point hit on layer surface,
     * or an empty vector (x==infinity) if it missed.
     */
    private Vector3 detectSurfaceHit(Vector3 mousePosition) {
        // x set to infinity marks a miss, which callers test for; the other components are unused
        // on a miss.
        Vector3 target = new Vector3(Mathf.Infinity,0,0);
        
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        if(Physics.Raycast(ray, out hit)) {
            Transform objectHit = hit.transform;

            var rend = objectHit.GetComponent<Renderer>();
            var col = hit.collider;
            
            // return where we hit
            target = hit.point;
        }


        return target;
    }
    
    public void EnterPlaceTeeMode() {
        currentObjectPlacementMode = eObjectPlacementMode.TEE;
    }

    public void EnterPlacePinMode() {
        currentObjectPlacementMode = eObjectPlacementMode.PIN;
    }

    /// <summary>
    /// Takes a 1-based waypoint number; any value outside 1..5 is logged and leaves the current
    /// mode unchanged.
    /// </summary>
    public void EnterPlaceWaypointMode(int waypoint) {
        switch(waypoint) {
            case 1: currentObjectPlacementMode = eObjectPlacementMode.WAYPOINT_1; break;
            case 2: currentObjectPlacementMode = eObjectPlacementMode.WAYPOINT_2; break;
            case 3: currentObjectPlacementMode = eObjectPlacementMode.WAYPOINT_3; break;
            case 4: currentObjectPlacementMode = eObjectPlacementMode.WAYPOINT_4; break;
            case 5: currentObjectPlacementMode = eObjectPlacementMode.WAYPOINT_5; break;
            default:
                Debug.LogError("EnterPlaceWaypointMode():: Given invalid waypoint '" + waypoint + "'.");
                break;
        }
        // Waypoints are shown so the user can see what is about to be placed.
        ShowWaypoints();
    }

    /// <summary>
    /// Puts the tee and pin on one shared position and lines the waypoints up along z at x 0.
    /// </summary>
    public void ResetForNewHole(Vector3 teeAndPinPos) {
        // place tee and pin at 'default' positions
        tee.transform.position = teeAndPinPos;
        pin.transform.position = teeAndPinPos;

        // place waypoints down the middle of the map
        Vector3 waypointPos = new Vector3(0, GolfConstants.EDITOR_WAYPOINT_OFFSET, -300);
        for(int i=0; i<flyoverWaypoints.Length; i++) {
            // Each waypoint is 150 units further along z than the last, so five waypoints land at
            // z -300, -150, 0, 150 and 300.
            flyoverWaypoints[i].transform.position = waypointPos + new Vector3(0, 0, i * 150);
        }
    }

    /// <summary>
    /// Waypoints are hidden by deactivating their GameObjects; their positions remain readable
    /// while hidden.
    /// </summary>
    public void ShowWaypoints() {
        foreach(var wayPt in flyoverWaypoints) {
            wayPt.gameObject.SetActive(true);
        }
    }

    public void HideWaypoints() {
        foreach(var wayPt in flyoverWaypoints) {
            wayPt.gameObject.SetActive(false);
        }
    }

    public Vector3 GetPinPosition() {
        return pin.transform.position;
    }

    public void SetPinPosition(Vector3 pinPos) {
        pin.transform.position = pinPos;
    }

    public Vector3 GetTeePosition() {
        return tee.transform.position;
    }

    public void SetTeePosition(Vector3 teePos) {
        tee.transform.position = teePos;
    }

    /// <summary>
    /// Converts the 1-based number to an array index; out-of-range numbers are logged and return
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetWaypointPosition(int waypointNumber) {
        Vector3 pos = Vector3.zero;

        if(waypointNumber > 0 && waypointNumber <= flyoverWaypoints.Length) {
            pos = flyoverWaypoints[waypointNumber-1].transform.position;
        } else {
            Debug.LogError("GetWaypointPositions():: Given waypoint " + waypointNumber + "  to fetch positon from, but there are only " + flyoverWaypoints.Length + " waypoints");
        }

        return pos;
    }

    /// <summary>
    /// Same 1-based rule as GetWaypointPosition; out-of-range numbers are logged and nothing moves.
    /// </summary>
    public void SetWaypointPosition(int waypointNumber, Vector3 waypointPosition) {
        if(waypointNumber > 0 && waypointNumber <= flyoverWaypoints.Length) {
            flyoverWaypoints[waypointNumber-1].transform.position = waypointPosition;
        } else {
            Debug.LogError("SetWaypointPosition():: Given " + waypointNumber + " waypoint to set, but there are only " + flyoverWaypoints.Length + " waypoints");
        }
    }
}
