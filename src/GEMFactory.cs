/*
 * Builds the data record for each spawned item. A weighted random roll picks one of seven item
 * kinds, and a switch maps that kind to a randomly varied sprite name, a score and a weight, with
 * "-hd" appended to every sprite name. instance() lazily creates a single shared factory, and
 * InitSpaceship returns the fixed flying-saucer record.
 */
using UnityEngine;

public class GemInfo{
	public GEM_TYPE Type;
	public string SpriteName;
	public int  Score;
	public float Weight;
}

public class GamFactory{
	private static GamFactory _instance;
	public GamFactory(){}
	public static GamFactory instance()
	{
		if ( _instance == null )
		{
			_instance = new GamFactory();
		}
		return _instance;
	}

	// generate random gem type
	private GEM_TYPE GetRandomGemtype()
	{
		// Integer Range(0, 100) yields 0 to 99, so each band is a percentage: 2% time freeze, 2%
		// potion, 5% small gem, 5% big asteroid, 11% small asteroid, 30% big gem and the remaining
		// 45% medium gem. For example, a roll of 20 fails the first four tests and returns
		// SMALL_ASTEROID.
		int randomValue = UnityEngine.Random.Range(0, 100);
		if (randomValue<2)
		{
			return GEM_TYPE.TIME_FREEZE;
		}
		else if (randomValue < 4)
		{
			return GEM_TYPE.STRENGTH_POTION;
		}
		else if (randomValue < 9)
		{
			return GEM_TYPE.SMALL_GEM;
		}
		else if (randomValue < 14)
		{
			return GEM_TYPE.BIG_ASTEROID;
		}
		else if (randomValue < 25)
		{
			return GEM_TYPE.SMALL_ASTEROID;
		}
		else if (randomValue < 55)
		{
			return GEM_TYPE.BIG_GEM;
		}
		else
		{
			return GEM_TYPE.MEDIUM_GEM;
		}
	}

	public GemInfo InitGem()
	{
		string SpriteName=string.Empty;
		int Score = -1;
		float Weight = 0;
		GEM_TYPE type = GetRandomGemtype();
		// Integer Range(0, n) excludes n, so each suffix comes from a fixed set: small asteroids
		// get "asteroids4" to "asteroids9" and big gems get "gem3" or "gem4". A type with no case
		// keeps Score -1 and an empty name, which becomes just "-hd".
		switch (type)
		{
		case GEM_TYPE.SMALL_GEM:
			SpriteName = "diamonds" + (UnityEngine.Random.Range(0,2)+1).ToString();
			Score = 35;  
			Weight = 2.5f;
			break;
		case GEM_TYPE.MEDIUM_GEM:
			SpriteName = "gem"  + (UnityEngine.Random.Range(0,2)+1).ToString();
			Score = 10;
			Weight = 5f;
			break;
		case GEM_TYPE.BIG_GEM:
			SpriteName = "gem"  + (UnityEngine.Random.Range(0,2)+3).ToString();
			Score = 25;
			Weight = 20f;
			break;
		case GEM_TYPE.SMALL_ASTEROID:
			SpriteName = "asteroids" + (UnityEngine.Random.Range(0,6)+4).ToString();
			Score = 1;
			Weight = 5f;
			break;
		case GEM_TYPE.BIG_ASTEROID:
			SpriteName =  "asteroids" + (UnityEngine.Random.Range(0,3)+1).ToString();
			Score = 5;
			Weight = 20f;
			break;
		case GEM_TYPE.STRENGTH_POTION:
			SpriteName = "potion";
			Score = 0;
			Weight = 5f;
			break;
		case GEM_TYPE.TIME_FREEZE:
			SpriteName = "clock";
			Score = 0;
			Weight = 5f;
			break;
		default:
			break;
		}
		return new GemInfo {Type = type , SpriteName = SpriteName + "-hd" , Score = Score ,Weight = Weight };
	}

	public GemInfo InitSpaceship(){
		return new GemInfo {Type = GEM_TYPE.FLYING_SAUCER , SpriteName = "flying-spaceship-hd" , Score = 40,Weight = 10f};
	}
}
