/*
 * Holds static slot-machine rules: three reel strips, the price of a paid spin, a per-session spin
 * count and a random line index. MakeSpin charges 200 coins unless the spin is free, and it opens
 * the bank's coin tab when the player can't pay. CheckStuffLine pays the prize for a line whose
 * symbols all match and returns the prize type, or NOTHING. The strip properties return the same
 * array instances, so every caller shares them.
 */
using System;
using UnityEngine;

public class CasinoGameLogic : MonoBehaviour {

	public const int MAX_LOOSE_COUNT 	= 6;
		
	public const int LINE_COUNT 		= 3;
	
	public const int START_WINNING_COUNT = 2;
	public const int START_LOOSE_COUNT 	= 4;

	
	public static int looseCount = 0;
	public static CasinoStuff.STUFF_TYPE winStuff = CasinoStuff.STUFF_TYPE.NOTHING;

	public const int MAX_SLOTS_NUM 		= 21;
	private const int _SPIN_PRICE 		= 200;

	/// <summary>
	/// Holds the last value from UpdateRandomLineIndex, so every read between updates returns the
	/// same index.
	/// </summary>
	private static int _randomLineNumber = 0;
	
	/// <summary>
	/// A strip's odds come from repetition: 5 COIN_500, 4 COIN_1000, 4 RUBY_1, 3 RUBY_5 and 5
	/// NAIL_1, for 21 cells. The initializer must list exactly MAX_SLOTS_NUM entries, or the array
	/// creation won't compile.
	/// </summary>
	public static CasinoStuff.STUFF_TYPE[] _slotsStuff_1 =
																new CasinoStuff.STUFF_TYPE[MAX_SLOTS_NUM]
																{
																	//! coins 5
																	 CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500

																	//! coins 10
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000

																	//! rubies 1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1

																	//! rubies 5
																	,CasinoStuff.STUFF_TYPE.RUBY_5
																	,CasinoStuff.STUFF_TYPE.RUBY_5																		
																	,CasinoStuff.STUFF_TYPE.RUBY_5

																	//! nails
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																};
	
	/// <summary>
	/// Uses the same 21 cells as strip 1, but one RUBY_1 is traded for a fifth COIN_1000, giving 5,
	/// 5, 3, 3 and 5.
	/// </summary>
	public static CasinoStuff.STUFF_TYPE[] _slotsStuff_2 =
																new CasinoStuff.STUFF_TYPE[MAX_SLOTS_NUM]
																{
																	//! coins 5
																	 CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500

																	//! coins 10
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000

																	//! rubies 1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1

																	//! rubies 5
																	,CasinoStuff.STUFF_TYPE.RUBY_5
																	,CasinoStuff.STUFF_TYPE.RUBY_5																		
																	,CasinoStuff.STUFF_TYPE.RUBY_5

																	//! nails
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																};

	/// <summary>
	/// Leans to small coin prizes: 8 COIN_500, 4 COIN_1000, 3 RUBY_1, only one RUBY_5 and 5 NAIL_1.
	/// </summary>
	public static CasinoStuff.STUFF_TYPE[] _slotsStuff_3 =
																new CasinoStuff.STUFF_TYPE[MAX_SLOTS_NUM]
																{
																	//! coins 5
																	 CasinoStuff.STUFF_TYPE.COIN_500																	
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	,CasinoStuff.STUFF_TYPE.COIN_500
																	
																	//! coins 10
																	
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000
																	,CasinoStuff.STUFF_TYPE.COIN_1000

																	//! rubies 1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1
																	,CasinoStuff.STUFF_TYPE.RUBY_1

																	//! rubies 5
																	,CasinoStuff.STUFF_TYPE.RUBY_5																	
																	
																	//! nails
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																	,CasinoStuff.STUFF_TYPE.NAIL_1
																};

	/// <summary>
	/// MakeSpin increments this on every call, including free spins and paid spins the player can't
	/// afford.
	/// </summary>
	private static int spinsInSession = 0;
	public static int SpinsInSession { get{ return spinsInSession; } }

	public static void UpdateRandomLineIndex()
	{
		// Unity's integer Range excludes its upper bound, so with LINE_COUNT at 3 the index is 0,
		// 1 or 2.
		_randomLineNumber = UnityEngine.Random.Range(0,LINE_COUNT);
		
		if(_randomLineNumber > LINE_COUNT)
			_randomLineNumber = 0;
	}

	public static int GetRandomLineIndex()
	{
		return _randomLineNumber;
	}

	public static int SPIN_PRICE
	{
		get
		{
			return _SPIN_PRICE;
		}
	}
	
	/// <summary>
	/// Returns whether the spin may go ahead.
	/// </summary>
	public static bool MakeSpin(bool isFreeSpin)
	{
		spinsInSession++;
		if(isFreeSpin == true)
			return true;		
		
		// A false result from RemoveItem means the 200 coins weren't taken, so the bank opens on
		// the coin tab with Casino as the source.
		if(PlayerItems.RemoveItem("coin", _SPIN_PRICE) == false)
		{
			GUID.instance.ShowBank ( "coin" ,true, "Casino");
			return false;
		}
		
		return true;
	}
	
	public static CasinoStuff.STUFF_TYPE[] SlotsStuff_1
	{
		get
		{
			return _slotsStuff_1;
		}
	}

	public static CasinoStuff.STUFF_TYPE[] SlotsStuff_2
	{
		get
		{
			return _slotsStuff_2;
		}
	}

	public static CasinoStuff.STUFF_TYPE[] SlotsStuff_3
	{
		get
		{
			return _slotsStuff_3;
		}
	}

	public static CasinoStuff.STUFF_TYPE CheckStuffLine(CasinoStuff[] line)
	{
		int counter = 0;
		CasinoStuff.STUFF_TYPE win = CasinoStuff.STUFF_TYPE.NOTHING;
		// Counts adjacent equal pairs. In a three-symbol line the count reaches 2 only when all
		// three match: RUBY_5, RUBY_5, RUBY_5 gives 2, while COIN_500, RUBY_1, COIN_500 gives 0.
		for(int stuffIndex = 1; stuffIndex < line.Length; stuffIndex++)
		{
			if(line[stuffIndex].StuffType == line[stuffIndex - 1].StuffType)
				counter++;
		}
		
		if(counter == 2)
		{
			// The prize follows the first symbol. COIN_500 and COIN_1000 add that many coins,
			// RUBY_1 and RUBY_5 add one or five rubies, and NAIL_1 adds one metal; any other type
			// pays nothing and leaves NOTHING.
			switch (line[0].StuffType) {
			case CasinoStuff.STUFF_TYPE.COIN_500:
				PlayerItems.AddItem("coin", 500, null, false, true);
				win = CasinoStuff.STUFF_TYPE.COIN_500;
				break;
			case CasinoStuff.STUFF_TYPE.COIN_1000:
				PlayerItems.AddItem("coin", 1000, null, false, true);
				win = CasinoStuff.STUFF_TYPE.COIN_1000;
				break;
			case CasinoStuff.STUFF_TYPE.RUBY_1:
				PlayerItems.AddItem("ruby", 1, null, false, true);
				win =  CasinoStuff.STUFF_TYPE.RUBY_1;
				break;
			case CasinoStuff.STUFF_TYPE.RUBY_5:
				PlayerItems.AddItem("ruby", 5, null, false, true);
				win =  CasinoStuff.STUFF_TYPE.RUBY_5;
				break;
			case CasinoStuff.STUFF_TYPE.NAIL_1:
				PlayerItems.AddItem("metal", 1, null, false, true);
				win =  CasinoStuff.STUFF_TYPE.NAIL_1;
				break;
			default: 
				break;
			}
		}
		return win;
	}
}
