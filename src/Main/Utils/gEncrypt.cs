/*
 * Turns integers into scrambled strings and back, and wraps strings in single or double Base64.
 * EncryptINT writes each decimal digit as a triplet: a random filler character, a letter from one
 * of three substitution tables, and the selector digit that names the table. DecryptINT walks the
 * string three characters at a time and uses each selector to pick the matching inverse table.
 * Because the selector travels with its letter, the same number encrypts differently on each call
 * yet decrypts to the same value. The Base64 helpers are string extension methods, and ToDB and
 * FromDB nest two rounds of ToB64 and FromB64.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

public static class gEncrypt {

	static Dictionary<string, int> _refCharToInt;
	static Dictionary<string, int> _refCharToIntTwo;
	static Dictionary<string, int> _refCharToIntThree;
	
	static Dictionary<string, int> _refIntToChar;
	static Dictionary<string, int> _refIntToCharTwo;
	static Dictionary<string, int> _refIntToCharThree;

	//Encrypt number (with 3 tables and random chars)
	public static string EncryptINT(int number){
		// Example: 42 with selectors 5 and 1 yields filler + 'L' + '5' then filler + 'K' + '1',
		// such as "xL5qK1".
		string s = number.ToString();
		string result = string.Empty;
		int length = s.Length;
		for (int i = 0; i < length; i++) {
			result += GetRndChars(1);
			// Random.Range with int arguments excludes the upper bound, so rnd runs 0 to 9 and is
			// always one character, which keeps each triplet three characters long. 0-3 picks
			// table one, 4-6 table two and 7-9 table three.
			int rnd = UnityEngine.Random.Range(0, 10);
			if(rnd <= 3) result += EncryptDigitTableOne(s[i].ToString());
			else if(rnd <= 6) result += EncryptDigitTableTwo(s[i].ToString());
			else result += EncryptDigitTableThree(s[i].ToString());
			result += rnd.ToString();
		}
		return result;
	}
		
	//Decrypt number (with 3 tables)
	public static int DecryptINT(string encryptedNumber){
		// Seeding result with "0" lets the final parse succeed for empty or "NV" input, and it is
		// harmless as a leading zero: "0" + "42" parses as 42.
		string result = "0";
		try{
			if(encryptedNumber != "NV"){
				int length = encryptedNumber.Length;
				// The filler at i is skipped; i+1 holds the letter and i+2 holds the selector
				// digit.
				for (int i = 0; i < length; i += 3) {
					if(int.Parse(encryptedNumber[i+2].ToString()) <= 3) 
						result += DecryptCharTableOne(encryptedNumber[i+1].ToString());
					else if(int.Parse(encryptedNumber[i+2].ToString()) <= 6) 
						result += DecryptCharTableTwo(encryptedNumber[i+1].ToString());
					else result += DecryptCharTableThree(encryptedNumber[i+1].ToString());
				}
			}else{
				Debug.LogWarning("[gEncrypt]: Read 'NV' (not valid)  number. Return zero!");
			}
		}catch{
			// Digits decoded before the exception stay in result, so a truncated string returns
			// the number formed by its complete triplets.
			Debug.LogWarning("[gEncrypt]: Catched invalid encrpyted number '" + encryptedNumber + "'. Return zero!");
		}
		
		return int.Parse(result ,CultureInfo.InvariantCulture);

	}


	static string EncryptDigitTableOne(string dig){
		switch(dig){
		case "0":return "G";
		case "1":return "W";
		case "2":return "K";
		case "3":return "T";
		case "4":return "P";
		case "5":return "M";
		case "6":return "Q";
		case "7":return "X";
		case "8":return "R";
		case "9":return "C";
		}
		return string.Empty;
	}
		
	static string EncryptDigitTableTwo(string dig){
		switch(dig){
		case "0":return "I";
		case "1":return "S";
		case "2":return "Y";
		case "3":return "A";
		case "4":return "L";
		case "5":return "F";
		case "6":return "N";
		case "7":return "E";
		case "8":return "G";
		case "9":return "U";
		}
		return string.Empty;
	}
		
	static string EncryptDigitTableThree(string dig){
		switch(dig){
		case "0":return "H";
		case "1":return "K";
		case "2":return "R";
		case "3":return "E";
		case "4":return "X";
		case "5":return "V";
		case "6":return "T";
		case "7":return "A";
		case "8":return "I";
		case "9":return "S";
		}
		return string.Empty;
	}
		
	/// <summary>
	/// Each Decrypt table is the exact inverse of the Encrypt table with the same number. A letter
	/// outside the table returns empty, which drops that digit.
	/// </summary>
	static string DecryptCharTableOne(string dig){
		switch(dig){
		case "G":return "0";
		case "W":return "1";
		case "K":return "2";
		case "T":return "3";
		case "P":return "4";
		case "M":return "5";
		case "Q":return "6";
		case "X":return "7";
		case "R":return "8";
		case "C":return "9";
		}
		return string.Empty;
	}

	static string DecryptCharTableTwo(string dig){
		switch(dig){
		case "I":return "0";
		case "S":return "1";
		case "Y":return "2";
		case "A":return "3";
		case "L":return "4";
		case "F":return "5";
		case "N":return "6";
		case "E":return "7";
		case "G":return "8";
		case "U":return "9";
		}
		return string.Empty;
	}
		
	static string DecryptCharTableThree(string dig){
		switch(dig){
		case "H":return "0";
		case "K":return "1";
		case "R":return "2";
		case "E":return "3";
		case "X":return "4";
		case "V":return "5";
		case "T":return "6";
		case "A":return "7";
		case "I":return "8";
		case "S":return "9";
		}
		return string.Empty;
	}
		
	public static string GetRndChars(int size){
		// The pool has 64 characters, so each filler is drawn uniformly from the Base64 alphabet.
		string pull = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz+/";
		string result = string.Empty;
		for (int i = 0; i < size; i++) result += pull[UnityEngine.Random.Range(0, pull.Length)];
		return result;
	}

	public static string ToB64(this string input){
		if (input.Length == 0) return string.Empty;
		byte[] b = Encoding.UTF8.GetBytes (input);
		return Convert.ToBase64String (b);
	}

	public static string ToDB(this string input){
		if (input.Length == 0) return string.Empty;
		// Example: "ab" becomes "YWI=" and then "WVdJPQ==".
		return ToB64 (ToB64 (input));
	}

	public static string FromB64(this string source){
		if (source.Length == 0) return string.Empty;
		// Throws FormatException for input that is not valid Base64.
		byte[] b = Convert.FromBase64String (source);
		return Encoding.UTF8.GetString (b);
	}

	public static string FromDB(this string source){
		if (source.Length == 0) return string.Empty;
		return FromB64 (FromB64 (source));
	}
}
