/*
 * One clickable mission row in the MissionBrowser list. The browser fills it through SetupField
 * and the Set methods. SetupField schedules delayedCleanUp, which after 0.1 s destroys every
 * background, icon and tag that doesn't match the category, display type and rarity. The
 * background it keeps becomes the ClickArea. Start lays out the texts and icons relative to the
 * first background's pixel size.
 */
using UnityEngine;
using System.Collections;

public class MissionBrowserField : MonoBehaviour
{
	public GUITexture[]		Icon;
	public GUITexture[]		Field;
	public GUITexture 		RarTag;
	public GUITexture 		EpicTag;
	public GUIText 			Description;
	public GUIText 			BonusCar;
	public GUIText 			BonusReward;
	public GUIText 			Reward;
	/// <summary>
	/// Assigned only by delayedCleanUp. Slot is the registry slot that the browser reads back on a
	/// click.
	/// </summary>
	[UnityEngine.HideInInspector]
	public GUITexture		ClickArea						= null;
	[UnityEngine.HideInInspector]
	public int              Slot                            = -1;

	void Start()
	{
		int ScreenX = Screen.width;
		int ScreenY = Screen.height;
		float FieldX = Field[0].pixelInset.width;
		float FieldY = Field[0].pixelInset.height;

		foreach( GUITexture Item in Icon )
		{
			// Each icon is offset by half the field's width and height, in viewport units.
			Item.transform.localPosition	= new Vector3( -( FieldX / 2 / ScreenX ), -( FieldY / 2 / ScreenY ), 2 );
		}
		Description.transform.localPosition = new Vector3( -( FieldX	* 0.31F / ScreenX ),	FieldY	*  0.24F / ScreenY,	2 );
		BonusCar.transform.localPosition	= new Vector3( -( FieldX	* 0.182F / ScreenX ),	FieldY	* -0.38F / ScreenY,	2 );
		BonusReward.transform.localPosition	= new Vector3( FieldX		* 0.129F / ScreenX,		FieldY	* -0.38F / ScreenY,	2 );
		Reward.transform.localPosition		= new Vector3( FieldX		* 0.355F / ScreenX,		FieldY	* -0.38F / ScreenY,	2 );
	}

	public void SetDescription( string msg ) 
	{
		Description.text = msg;
	}

	public void SetBonusCar( CarName car )
	{
		BonusCar.text = gCarReg.CarsByName[ car ].Name;
	}

	public void SetBonusRewards( int[] rewards )
	{
		int total						= 0;
		// Sums the optional rewards; an empty array shows 0.
		foreach( int value in rewards )
		{
			total						+= value;
		}
		BonusReward.text				= formatNumber( total );
	}

	public void SetMainReward( int reward, int skillEnhance )
	{
		Reward.text						= formatNumber( reward ) + ( skillEnhance > 0 ? "(+" + skillEnhance + "%)" : string.Empty );
	}

	public void SetupField( CarCategory category, MissionDisplayTypes type, int rarity )
	{
		int CategoryIndex				= 0;
		int IconIndex					= 0;
		int TagIndex					= 0;
		
		// The cases fix the order of the Field array: Common, Muscle, Wide, Sport, Luxury, Cargo.
		// Any other category keeps index 0.
		switch( category )
		{
		case CarCategory.Common:
			CategoryIndex				= 0;
			break;

		case CarCategory.Muscle:
			CategoryIndex				= 1;
			break;

		case CarCategory.Wide:
			CategoryIndex				= 2;
			break;

		case CarCategory.Sport:
			CategoryIndex				= 3;
			break;

		case CarCategory.Luxury:
			CategoryIndex				= 4;
			break;

		case CarCategory.Cargo:
			CategoryIndex				= 5;
			break;
		}
		
		// The Icon array must follow the order of MissionDisplayTypes.
		IconIndex						= (int)type;
		TagIndex						= rarity;
		
		StartCoroutine( delayedCleanUp( CategoryIndex, IconIndex, TagIndex ) );
	}

	private IEnumerator delayedCleanUp( int fieldIndex, int iconIndex, int tagIndex )
	{
		yield return new WaitForSeconds(0.1f);
		for( int n=0, N=Field.Length; n<N; ++n ) 
		{
			if( n != fieldIndex ) 
			{
				Destroy( Field[n].gameObject );
			}
			else
			{
				ClickArea				= Field[n];
			}
		}
		
		for( int n=0, N=Icon.Length; n<N; ++n ) 
		{
			if( n != iconIndex ) 
			{
				Destroy( Icon[n].gameObject );
			}
		}
		
		// Rarity 0 removes both tags, 1 keeps RarTag, and any other value keeps EpicTag.
		if( tagIndex == 0 )
		{
			Destroy( RarTag.gameObject );
			Destroy( EpicTag.gameObject );
		}
		else
			if( tagIndex == 1 )
		{
			Destroy( EpicTag.gameObject );
		}
		else
		{
			Destroy( RarTag.gameObject );
		}
	}

	private string formatNumber( int number )
	{
		float val = number;
		string post = string.Empty;
		string strucNr = string.Empty;
		// From 100000 up, the value is shown in thousands with two decimals, so 250000 becomes
		// 250.00k. Smaller values print as plain integers, for example 99999.
		if( val >= 100000f )
		{
			val = val / 1000f;
			post = "k";
			strucNr = "N2";
		}
		return val.ToString( strucNr ).Replace( ",", "." ) + post;
	}
}
