/*
 * Exposes one parameterless method that fires a UnityEvent configured in the Inspector, so a
 * single callback can trigger every listener wired there.
 */
using UnityEngine;

public class AnimationEventHelper : MonoBehaviour
{

    [System.Serializable]
    public class MyHelperEvent : UnityEngine.Events.UnityEvent
    {

    }

    [SerializeField]
    private MyHelperEvent helperEvent;

    public void CallOtherEvent()
    {
        if (helperEvent != null)
        {
            helperEvent.Invoke();
        }
    }
}
