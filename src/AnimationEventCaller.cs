/*
 * Relays an animation event to the parent object's AnimationEnd handler, if it has one.
 */
using UnityEngine;

public class AnimationEventCaller : MonoBehaviour {

    public void AnimationEnd()
    {
        transform.parent.SendMessage("AnimationEnd", SendMessageOptions.DontRequireReceiver);
    }
}
