/*
 * Shows a hint for TravelDuration plus showingTime, then mirrors its shwubble start position,
 * plays both out-animations and destroys itself after the fade.
 */
using UnityEngine;
using System.Collections;

public class NaviHint : MonoBehaviour {

    public float showingTime = 1.0f;

    UiShwubble shwubble;
    UiFade fade;

    void Start()
    {
        shwubble = GetComponent<UiShwubble>();
        fade = GetComponent<UiFade>();

        StartCoroutine(delay(showingTime));
    }

    IEnumerator delay(float showTime)
    {
        yield return new WaitForSeconds(fade.TravelDuration + showTime);
        shwubble.StartPosition = 1 - shwubble.StartPosition;
        shwubble.shwubbleOut();
        fade.FadeOut();

        yield return new WaitForSeconds(fade.TravelDuration + 0.1f);
        Destroy(gameObject);
    }
}
