/*
 * Converts text to and from a form with two symbols per char, drawn from a 24-symbol alphabet, and
 * checks whether a string uses only that alphabet plus extra characters.
 */
using System;
using System.Collections.Generic;

namespace UI.util
{
	public class Base24
	{
		private static HashSet<char> _set = null;
		private static string sel = "BVdEf8HzGJKqNRtPWXYa2jey";
		public static HashSet<char> Set
		{
			get
			{
				if(_set == null)
				{
					_set = new HashSet<char>();
					for(int i = 0; i < sel.Length; ++i)
						_set.Add(sel[i]);
				}
				return _set;
			}
		}
		
		public static string Encode(string Text) {
			int j;
			int i = 0;
         	char[] arry = new char[Text.Length << 1];
			while ((j = i) < Text.Length)
			{
				// The high symbol is sel at the char's value shifted right by four, and the low
				// symbol counts back from sel's end by the low four bits, so 'A' (65) gives sel[4]
				// and sel[22], "fe".
				arry[j << 1] = sel[Text[i] >> 4];
				arry[(j << 1) + 1] = sel[23 - (Text[i] & 15)];
				++i;
			}
			return new string(arry);
		}
		
		public static string Decode(string Text)
		{
			if (Text.Length % 2 != 0) {
				return null;
			}
		
			int[] n = new int[2];
			char[] arry = new char[Text.Length >> 1];
			
			for(int i = 0; i < Text.Length >> 1; ++i)
			{
				n[0] = sel.IndexOf(Text[i << 1]);
				// A symbol missing from sel gives IndexOf -1, so this becomes 24 and the check
				// below returns null.
				n[1] = 23 - sel.IndexOf(Text[(i << 1) + 1]);
				if (n[0] < 0 || n[1] < 0 || n[1] > 23)
					return null;
				arry[i] = (char)((n[0] << 4) | n[1]);
			}
			return new string(arry);
		}
		
		public static bool IsValideCode(string code, HashSet<char> ss)
		{
			for(int i = 0; i < code.Length; ++i)
			{
				if(!Set.Contains(code[i]) && !ss.Contains(code[i]))
					return false;
			}
			return true;
		}
	}
}
