/*
 * Every Frequency seconds, a copy of TraceArrow is dropped at this object's position and rotation,
 * up to Length copies (300 × 0.1 s = 30 s with the defaults). The copies hang under a separate
 * holder, and its RecordSyncDestory removes the trail once this object is gone.
 */
using UnityEngine;
using System.Collections;

public class RecordPath : MonoBehaviour 
{
    Transform myStartPoint;

    public Mesh TraceArrow;                       
    public Material TraceMat;                     

    public float Frequency = 0.1f;
    public int Length = 300;



    void Start() 
    {
        myStartPoint = new GameObject("_pathTrace_" + name).transform;
        myStartPoint.gameObject.AddComponent<RecordSyncDestory>();
        myStartPoint.GetComponent<RecordSyncDestory>().supervisor = transform;
        StartCoroutine(visualize());
    }

    private IEnumerator visualize()
    {
        for (int i = 0; i < Length; ++i)
        {
            GameObject go = new GameObject(i + "_pos");
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            go.transform.localScale = new Vector3(.3f, .3f, .3f);

            go.AddComponent<MeshFilter>();
            go.GetComponent<MeshFilter>().mesh = TraceArrow;
            go.AddComponent<MeshRenderer>();
            go.renderer.material = TraceMat;

            // The holder is a root object, not a child of this one, so the markers stay where they
            // were dropped.
            go.transform.parent = myStartPoint;
            yield return new WaitForSeconds(Frequency);
        }

        yield break;
    }
}
