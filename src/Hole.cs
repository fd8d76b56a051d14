/*
 * Sets up one playable hole. Awake finds its child objects by name, caches them, and moves each
 * one to a fixed height from GolfConstants. SetupHoleForPlay then fills them from a
 * GolfHoleDataPackage: it swaps the layer textures, moves the tee and pin, and passes the flyover
 * waypoints on. Awake must run before SetupHoleForPlay or GetFlyoverPoints, because both use the
 * references it caches.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    MeshRenderer physicsLayerRenderer = null;
    MeshRenderer beautyLayerRenderer = null;
    Transform tee = null;
    Transform pin = null;
    FlyoverHelper flyover = null;

    int par = 4;
    public int Par { get { return par; } }

    Vector3 pinLocation = Vector3.zero;
    Vector3 teeLocation = Vector3.zero;

    private void Awake()
    {
        physicsLayerRenderer = gameObject.transform.Find("HoleImagePhysicsLayer").gameObject.GetComponent<MeshRenderer>();
        beautyLayerRenderer = gameObject.transform.Find("HoleImageBeautyLayer").gameObject.GetComponent<MeshRenderer>();
        tee = gameObject.transform.Find("Tee");
        pin = gameObject.transform.Find("Pin");
        flyover = gameObject.transform.Find("FlyoverHelper").GetComponent<FlyoverHelper>();

        if (!physicsLayerRenderer || !beautyLayerRenderer || !tee || !pin || !flyover)
        {
            Debug.LogError("Hole:: Missing key component!");
        }
        
        // Both image layers sit at x and z zero and differ only in height, so each texture plane
        // lies at its own fixed offset.
        Vector3 newPos = Vector3.zero;
        newPos.y = GolfConstants.PHYSICS_LAYER_OFFSET;
        physicsLayerRenderer.transform.position = newPos;

        newPos.y = GolfConstants.BEAUTY_LAYER_OFFSET;
        beautyLayerRenderer.transform.position = newPos;

        // The tee and pin keep their authored x and z; only their height is forced to their layer
        // offset.
        newPos = tee.transform.position;
        newPos.y = GolfConstants.TEE_LAYER_OFFSET;
        tee.transform.position = newPos;

        newPos = pin.transform.position;
        newPos.y = GolfConstants.PIN_LAYER_OFFSET;
        pin.transform.position = newPos;
    }

    public Vector3[] GetFlyoverPoints()
    {
        return flyover.WaypointPositions;
    }

    public void SetupHoleForPlay(GolfHoleDataPackage data)
    {
        physicsLayerRenderer.material.mainTexture = data.GetHolePhysicsLayerImage();

        // An empty beauty filename hides that layer completely, leaving only the physics layer
        // visible.
        if (data.HoleBeautyLayerImageFilename != "")
        {
            beautyLayerRenderer.material.mainTexture = data.GetHoleBeautyLayerImage();
            beautyLayerRenderer.gameObject.SetActive(true);
        }
        else
        {
            beautyLayerRenderer.gameObject.SetActive(false);
        }
        
        // SetupHoleForPlay replaces the tee and pin heights with the package positions, undoing
        // the layer heights that Awake set.
        tee.position = data.TeePosition.getVector3();
        pin.position = data.PinPosition.getVector3();

        flyover.LoadWaypoints(data.FlyoverWaypointPositions);
    }
}
