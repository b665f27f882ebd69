/*
 * Spins the object about its own right axis by speed degrees each frame, driven by the keys, and
 * emits particles while speed is above 0.
 */
using UnityEngine;

public class TempSkidControl : MonoBehaviour {

    public ParticleSystem mySys;
    public float speed = 0f;
    Transform my;


    void Start()
    {
        my = transform;
    }

    void Update () 
    {
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            speed += 2f;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            // The clamp also pulls a speed that up-arrow presses raised past 20 back down to 20.
            speed = Mathf.Clamp(speed - Time.deltaTime, 0f, 20f);
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            speed = 0f;
        }

        my.RotateAround(my.position, my.right, speed);

        skidProcess();
	}

    void skidProcess()
    {
        mySys.enableEmission = (speed > 0);
    }
}
