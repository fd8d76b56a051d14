/*
 * Controls the flag on a pin. Showing or hiding the flag model records whether the flag is in the
 * hole. SetWindData mirrors the flag to face the wind and changes the animator speed to match the
 * wind strength.
 */
using UnityEngine;

public class Pin : MonoBehaviour
{
    Transform flag = null;
    Animator flagAnimator = null;
    Animation flagAnimation = null;
    AnimationCurve flagAnimationSpeed;
    Keyframe[] curveKeyframes;

    bool flagInHole = true;
    public bool FlagInHole { get { return flagInHole; } }

    Vector3 flagScale = Vector3.zero;
    Vector3 scaleLeft = Vector3.zero;
    Vector3 scaleRight = Vector3.zero;

    private void Awake()
    {
        flag = transform.Find("FlagVis");
        flagAnimator = flag.gameObject.GetComponent<Animator>();
        flagAnimation = flag.gameObject.GetComponent<Animation>();

        // Two keys with zero tangents give a smooth ease from 0.1 with no wind to 2.5 at
        // MAX_WIND_SPEED, passing 1.3 at half the maximum speed.
        curveKeyframes = new Keyframe[2];
        curveKeyframes[0] = new Keyframe(0.0f, 0.1f);
        curveKeyframes[1] = new Keyframe(1.0f, 2.5f);
        flagAnimationSpeed = new AnimationCurve(curveKeyframes);

        flagScale = flag.transform.localScale;
        scaleLeft = flagScale;
        // scaleLeft negates x to mirror the flag. scaleRight is the authored scale left unchanged.
        scaleLeft.x = -flagScale.x;
        scaleRight = flagScale;
    }

    public void PlaceFlagInHole()
    {
        flag.gameObject.SetActive(true);
        flagInHole = true;
    }

    public void RemoveFlagFromHole()
    {
        flag.gameObject.SetActive(false);
        flagInHole = false;
    }

    public void SetWindData(Vector3 windDirection, float windSpeed)
    {
        // Wind with an x of exactly zero falls into the else branch and shows the mirrored flag.
        if (windDirection.x > 0.0f)
        {
            flag.transform.localScale = scaleRight;
        }
        else
        {
            flag.transform.localScale = scaleLeft;
        }

        // The wind speed is normalized against MAX_WIND_SPEED before it is looked up on the curve.
        float lerpVal = windSpeed / GolfConstants.MAX_WIND_SPEED;
        flagAnimator.speed = flagAnimationSpeed.Evaluate(lerpVal);
    }
}
