/*
 * Places a score panel in the top-left corner of the screen and updates its texts and three level
 * bars. Start converts pixel sizes into screen fractions to place the panel and its labels. The
 * set methods are called from outside to change the numbers and bar widths.
 */
using UnityEngine;

public class Pointometer : MonoBehaviour
{
    public GUITexture PointBase;
    public GUITexture BarSpeed;
    public GUITexture BarOvertake;
    public GUITexture BarOpposite;

    public GUIText Points;
    public GUIText Multiplier;
    public GUIText LevelSpeed;
    public GUIText LevelOvertake;
    public GUIText LevelOpposite;

    private Rect               originalRect;
    /// <summary>
    /// Margin in pixels from the left and top screen edges. With 10 pixels on a 1920x1080 screen,
    /// the panel sits at about x 0.0052 and y 0.9907.
    /// </summary>
    public Vector2             EdgeDistPx = new Vector2(10f, 10f);

    void Start()
    {
        transform.position = new Vector3((EdgeDistPx.x / Screen.width), ((Screen.height - EdgeDistPx.y) / Screen.height), 1f);
        // Label offsets are fractions of PointBase's pixel size divided by the screen size, so
        // they scale with the panel.
        Points.transform.localPosition = new Vector3((PointBase.pixelInset.width * 0.74f) / Screen.width, (PointBase.pixelInset.height * -0.125f) / Screen.height, 2f);
        Points.text = "0";


        Multiplier.transform.localPosition = new Vector3((PointBase.pixelInset.width * 0.98f) / Screen.width, (PointBase.pixelInset.height * -0.125f) / Screen.height, 2f);
        Multiplier.text = "0";

        LevelSpeed.transform.localPosition = new Vector3((PointBase.pixelInset.width * 0.72f) / Screen.width, (PointBase.pixelInset.height * -0.375f) / Screen.height, 2f);
        setSpeedLevel("Lv. 0", 0f);

        LevelOvertake.transform.localPosition = new Vector3((PointBase.pixelInset.width * 0.72f) / Screen.width, (PointBase.pixelInset.height * -0.625f) / Screen.height, 2f);
        setOvertakeLevel("Lv. 0", 0f);

        LevelOpposite.transform.localPosition = new Vector3((PointBase.pixelInset.width * 0.72f) / Screen.width, (PointBase.pixelInset.height * -0.875f) / Screen.height, 2f);
        setOppositeLevel("Lv. 0", 0f);

        // Bar widths are measured against this rect, so every bar takes its x, y and height from
        // PointBase.
        originalRect = PointBase.pixelInset;
    }

	public void setScore(int score)
	{
        // Adds digit grouping, then turns commas into dots: 12345 becomes "12,345" and then
        // "12.345" when the group separator is a comma.
        Points.text = score.ToString("N0").Replace(",",".");
	}
    public void setMultiplier(float factor)
    {
        Multiplier.text = factor.ToString("N1");
    }
	public void setSpeedLevel(string level, float percentage)
	{
        LevelSpeed.text = level;
		setBarPercentage(BarSpeed, percentage, 0.01f);
	}
	public void setOvertakeLevel(string level, float percentage)
	{
        LevelOvertake.text = level;
		setBarPercentage(BarOvertake, percentage, 0.01f);
	}
	public void setOppositeLevel(string level, float percentage)
	{
        LevelOpposite.text = level;
		setBarPercentage(BarOpposite, percentage, 0.01f);
	}

    /// <summary>
    /// Values below minTreshold count as empty. Lerp clamps, so 0.5 of a 200-pixel base gives 100
    /// pixels and anything above 1 gives the full width.
    /// </summary>
    private void setBarPercentage(GUITexture element, float valueZeroToOne, float minTreshold)
	{
		// Safebreak - Drive without points, without treshold
		if(valueZeroToOne < minTreshold)
			valueZeroToOne = 0f;

		// Calculate the rect due to percentage
		float sizeX = Mathf.Lerp(0f, originalRect.width, valueZeroToOne);
		element.pixelInset = new Rect(originalRect.x, originalRect.y, sizeX, originalRect.height);
	}
}
