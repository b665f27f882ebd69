/*
 * throwNow plays the object's animation, shows its renderer and starts a rise that speeds up every
 * frame while the object keeps facing the object named cam, which Start finds. A critical throw
 * rises more slowly and shakes sideways for about 0.2 s. One second after the animation stops, the
 * object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class ThrowMessage : MonoBehaviour 
{
    bool align = false;
	float flySpeed = 0.01f;
	float addHeight = 0f;
    float det = 0f;
    Transform cam;

    void Start()
    {
        cam = GameObject.Find("cam").transform;
    }

    public void throwNow(bool critical)
    {
        if (critical)
        {
            flySpeed = 0.0025f;
            StartCoroutine(rumblePos(0.2f));
        }


        animation.Play();
        align = renderer.enabled = true;

        StartCoroutine(smoothDelete());
    }

    void Update() 
    {
        if (align)
        {
            det = Time.deltaTime;

            // addHeight keeps growing, so each frame moves the object farther than the last. At
            // flySpeed 0.01 and 60 fps, the step is about 0.01 after one second.
            addHeight += det * flySpeed;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + addHeight, transform.localPosition.z);
            transform.LookAt(cam.position);
        }
	}

    IEnumerator smoothDelete()
    {
        while (animation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        Destroy(gameObject);

        yield break;
    }

    IEnumerator rumblePos(float duration)
    {
        Vector3 spherical = Vector3.zero;


        while (duration > 0f)
        {
            // The countdown subtracts the last Update's deltaTime, not the 0.01 s wait.
            duration -= det;

            spherical = UnityEngine.Random.insideUnitSphere * 0.25f;
            transform.localPosition = new Vector3(spherical.x, transform.localPosition.y, spherical.z);
            yield return new WaitForSeconds(0.01f);
        }

        yield break;
    }
}
