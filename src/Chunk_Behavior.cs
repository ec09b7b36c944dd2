/*
 * Draws an editor outline of a chunk when GizmosDebug is set: a red box as wide as the camera's
 * orthographic size and size tall, plus a black box 0.1 larger.
 */
using UnityEngine;

public class Chunk_Behavior : MonoBehaviour {


    [Header(" Chunk Settings ")]
    public float size;
    public bool GizmosDebug;

    void OnDrawGizmos(){
        if (GizmosDebug){
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.position, new Vector3(Camera.main.orthographicSize, size, 0));
            Gizmos.color = Color.black;
            Gizmos.DrawWireCube(transform.position, new Vector3(Camera.main.orthographicSize + 0.1f, size + 0.1f, 0));

        }
    }
}
