/*
 * An empty component with no fields or behaviour; attaching it adds nothing.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
}
