/*
 * Registers this object with CameraScript so that the heads-up view hides it, and unregisters it
 * when it is destroyed.
 */
using UnityEngine;

public class CameraDisabledObject : MonoBehaviour {

	void Start () {
        Singleton<CameraScript>.Instance.hideObjects.Add(this);
	}

    void OnDestroy()
    {
        Singleton<CameraScript>.Instance.hideObjects.Remove(this);
    }
}
