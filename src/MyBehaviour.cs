/*
 * Caches the Transform on first access so that later reads of trans reuse it.
 */
using UnityEngine;

public class MyBehaviour : MonoBehaviour {

	private Transform _trans;
    
    public Transform trans {
        get {
            if (_trans == null) {
                _trans = transform;
            }
            return _trans;
        }
    }
}
