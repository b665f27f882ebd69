/*
 * Creates a bottom-centre on-screen text object at start and, each frame while the player has not
 * died, shows the seconds since a point five seconds after Start, to one decimal, followed by the
 * loaded scene name in angle brackets.
 */
using UnityEngine;

public class AdvInfo : MonoBehaviour {

	private float tOffset;
	private GUIText outText;
	private GamePlayHandler gp;
	private MissionHandler mh;
	private string mName = string.Empty;
		
	void Start () {
		gp = FindObjectOfType<GamePlayHandler>().GetComponent<GamePlayHandler>();
		mName = " <"+Application.loadedLevelName+">";
		BuildTextField();
		// Because the clock starts five seconds after Start, the display is negative at first: one
		// second in it reads -4.0sec.
		tOffset = Time.time+5;
	}
	
	void Update () {
		if (outText && !gp.pGet.died) {
			outText.text = (Time.time-tOffset).ToString("N1")+"sec"+mName;
		}
	}
	
	void BuildTextField() {
		GameObject go = new GameObject("debugText");
		go.transform.position = new Vector3(0.5f,0,0);
		go.AddComponent<GUIText>();
		outText = go.GetComponent<GUIText>();
		outText.fontSize=20;
		outText.anchor=TextAnchor.LowerCenter;
		outText.alignment=TextAlignment.Center;
		outText.tabSize=1f;
		outText.font = Resources.Load("UI/Fonts/DebugFont") as Font;
		outText.material=outText.font.material;
	}
}
