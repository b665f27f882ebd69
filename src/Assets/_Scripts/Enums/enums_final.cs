/// <summary>
/// Names six mission display kinds and three screen size classes.
/// </summary>
public enum MissionDisplayTypes { Taxi, Pizza, Express, Chauffeur, Heavy, Training }
public enum ScreenSizes { LD, MD, HD }
