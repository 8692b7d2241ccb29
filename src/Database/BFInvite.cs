/*
 * Generates this device's nine-character invite code, and checks and records codes entered from
 * other players. A fixed seed fills a table of distinct numbers. Each number becomes four letters
 * through ToAlpha and is passed to Base24.Encode. OrderEncode then moves its characters by one of
 * four position rules and inserts a digit naming that rule. Validation reverses these steps and
 * accepts only numbers in the table, and Redeem keeps a PlayerPrefs list so each number counts
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.util;


namespace Database
{
    public class BFInvite
    {
        /// <summary>
        /// max number of redeem 
        /// </summary>
        public const int MAX_REDEEM_NUM = 50;
        /// <summary>
        /// Serves both as the fixed seed and as the exclusive upper bound of the table's numbers;
        /// 26^4 = 456976 exceeds it, so every number fits in four letters.
        /// </summary>
        public const int MAX = 400009;
        public const int MaxCodeNum = 10000;
        HashSet<int> codeSet = new HashSet<int>();
        int[] codes = new int[MaxCodeNum];

        /// <summary>
        /// Position rules: the character at index i moves to index a[i]. Each rule holds the
        /// positions 0 to 7 once, so OrderEncode expects eight characters.
        /// </summary>
        int[] a0 = new int[] { 0, 6, 7, 2, 4, 5, 1, 3 };
        int[] a1 = new int[] { 2, 6, 3, 0, 4, 1, 5, 7 };
        int[] a2 = new int[] { 2, 4, 3, 6, 0, 7, 5, 1 };
        int[] a3 = new int[] { 3, 7, 2, 4, 1, 6, 5, 0 };
        Dictionary<int, int[]> dictOrderRule = new Dictionary<int, int[]>();
        /// <summary>
        /// The digit inserted for rule k is orderValue[k]; orderIdx maps the digit back to k, and
        /// setOrderValue holds the same digits as characters.
        /// </summary>
        int[] orderValue = new int[] { 3, 4, 5, 7 };
        HashSet<char> setOrderValue = new HashSet<char>();
        Dictionary<int, int> orderIdx = new Dictionary<int, int>();
        public BFInvite()
        {
            InitCodeSet();
            dictOrderRule.Add(0,a0);
            dictOrderRule.Add(1, a1);
            dictOrderRule.Add(2, a2);
            dictOrderRule.Add(3, a3);

            orderIdx.Add(3,0);
            orderIdx.Add(4,1);
            orderIdx.Add(5,2);
            orderIdx.Add(7,3);

            setOrderValue.Add('3');
            setOrderValue.Add('4');
            setOrderValue.Add('5');
            setOrderValue.Add('7');

            if (InviteCode.Length != 9)
            {
                GenerateCode();
            }

        }

        #region PlayerPrefs Keys
        /// <summary>
        /// key for saving player's own invite code
        /// </summary>
        static string KEY_INVITE_CODE = "KEY_INVITE_CODE";

        /// <summary>
        /// The is the key for the codes that has been redeemed.
        /// </summary>
        static string KEY_AREADY_REDEEM_CODES = "KEY_AREADY_REDEEM_CODES";

        /// <summary>
        /// number of redeemed code.
        /// </summary>
        static string KEY_REDEEMED_NUM = "KEY_REDEEMED_NUM";
        static string KEY_OPEN_INVITE = "KEY_OPEN_INVITE";


        public static bool HasOpenInvite
        {
            get { return PlayerPrefs.GetInt(KEY_OPEN_INVITE, 0) != 0; }
            set { PlayerPrefs.SetInt(KEY_OPEN_INVITE, value ? 1 : 0); }
        }

        public static string InviteCode 
        {
            get
            {
                return PlayerPrefs.GetString(KEY_INVITE_CODE, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(KEY_INVITE_CODE, value);
            }
        }

        public static string RedeemedSet
        {
            get
            {
                return PlayerPrefs.GetString(KEY_AREADY_REDEEM_CODES, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(KEY_AREADY_REDEEM_CODES, value);
            }
        }

        public static int RedeemedNum
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_REDEEMED_NUM, 0);
            }
            set
            {
                PlayerPrefs.SetInt(KEY_REDEEMED_NUM, value);
            }
        }

        #endregion

        public void NewUser()
        {
            // A stored nine-character code is kept, so only the redeem record and the open-invite
            // flag are cleared.
            if (InviteCode.Length != 9)
            {
                GenerateCode();
            }
            RedeemedNum = 0;
            RedeemedSet = string.Empty;
            HasOpenInvite = false;
        }


        void InitCodeSet()
        {
            // Reseeds the shared UnityEngine.Random state, so the table comes out the same each
            // run and later random calls continue from this seed. Repeated draws are retried, so
            // all entries are distinct.
            UnityEngine.Random.seed = MAX;
            for (int i = 0; i < MaxCodeNum; i++)
            {
                int rnd = UnityEngine.Random.Range(0, MAX);
                while (codeSet.Contains(rnd))
                {
                    rnd = UnityEngine.Random.Range(0, MAX);
                }
                codeSet.Add(rnd);
                codes[i] = rnd;
            }
        }


        void test()
        {
            for (int i = 0; i < 100; i++)
            {
                string encoded = OrderEncode(HashToCode(codes[i]), i%orderValue.Length);
                int decode = CodeToHash(OrderDecode(encoded));
                jalriNor.Devs.Logger.D(i + ", " + encoded + ", " + decode);

            }
        }

        void GenerateCode()
        {
            int phoneIdentifier = SystemInfo.deviceUniqueIdentifier.GetHashCode();
            // int.MinValue has no positive int counterpart, so it is replaced before the absolute
            // value is taken.
            if (phoneIdentifier == int.MinValue)
            {
                phoneIdentifier = int.MaxValue;
            }
            phoneIdentifier = Mathf.Abs(phoneIdentifier);
            // Picks a table entry by device hash, at an index from 0 to 9999. The rule index is
            // src % 4; for example, src 27 uses rule 3 and digit '7'.
            int src = codes[Mathf.Abs(phoneIdentifier % MaxCodeNum) % MaxCodeNum];


            InviteCode = OrderEncode(HashToCode(src), src%orderValue.Length);
        }


        string OrderEncode(string code, int orderIdx)
        {
            char[] newChars = new char[code.Length];
            int[] orderRule = dictOrderRule[orderIdx];
            for (int i = 0; i < code.Length; i++)
            {
                // Scatters the characters: under rule a0, the character at index 1 lands at index
                // 6.
                newChars[orderRule[i]] = code[i];
            }
            string newcode = new string(newChars);
            // Unity's integer Random.Range excludes its maximum, so the digit goes before one of
            // the eight characters and is never last, giving nine characters.
            newcode = newcode.Insert(UnityEngine.Random.Range(0, newcode.Length), orderValue[orderIdx].ToString());
            return newcode;
        }

        string OrderDecode(string code)
        {
            int[] orderRule = null;
            // Takes the first character that is a rule digit. Callers check that exactly one
            // exists, since without one orderRule stays null.
            for (int i = 0; i < code.Length; i++)
            {
                if (setOrderValue.Contains(code[i]))
                {

                    orderRule = dictOrderRule[orderIdx[code[i] - '0']];
                    code = code.Remove(i, 1);
                    break;
                }
            }

            char[] origChars = new char[code.Length];
            for (int i = 0; i < code.Length; i++)
            {
                // Reads back from the scattered positions to invert OrderEncode: under rule a0,
                // origChars[1] = code[6].
                origChars[i] = code[orderRule[i]];
            }
            return new string(origChars);
        }

 
        string HashToCode(int hash)
        {
            return Base24.Encode(ToAlpha(hash));
        }

        static int CodeToHash(string code)
        {
            return ToDec(Base24.Decode(code));
        }

       

        public bool IsValide(string code)
        {
            // Rejects the exact stored own code early; a length of 9 covers eight encoded
            // characters plus the rule digit.
            if (code == null || code == InviteCode || code.Length != 9 || !Base24.IsValideCode(code, setOrderValue))
            {
                return false;
            }
            int valueCount = 0;
            for (int i = 0; i < code.Length; i++)
            {
                if (setOrderValue.Contains(code[i]))
                {
                    valueCount++;
                }
            }
            // Exactly one rule digit is allowed, so OrderDecode finds a rule.
            if (valueCount != 1)
            {
                return false;
            }
            int hash = CodeToHash(OrderDecode(code));
            // Only values in the shared seeded table are accepted, so random well-formed strings
            // are rejected; the own code is refused whatever the position of its layout digit.
            return codeSet.Contains(hash) && hash != CodeToHash(OrderDecode(InviteCode));
        }

        /// <summary>
        /// return true if code is valid and this is the first time use it to redeem
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool Redeem(string code)
        {
            if (code == null || code == InviteCode || code.Length != 9 || !Base24.IsValideCode(code, setOrderValue))
            {
                return false;
            }
            int valueCount = 0;
            for (int i = 0; i < code.Length; i++)
            {
                if (setOrderValue.Contains(code[i]))
                {
                    valueCount++;
                }
            }
            if (valueCount != 1)
            {
                return false;
            }
            int hash = CodeToHash(OrderDecode(code));
            // The own code is refused by its value too, whatever the position of its layout digit.
            if (!codeSet.Contains(hash) || hash == CodeToHash(OrderDecode(InviteCode)))
            {
                return false;
            }
           
            // The comparison uses the decoded number, so the same code with its digit in another
            // position counts as already redeemed.
            if (checkAreadyRedeemed(hash))
            {
                //redeemed already
                return false;
            }

            RedeemedNum++;
            // Appends with a leading comma: empty becomes ",27", then ",27,41".
            RedeemedSet = RedeemedSet + "," + hash;
            return true;
            
        }

        bool checkAreadyRedeemed(int key)
        {
            // The empty first element left by the leading comma never equals a number's text, so
            // it never matches.
            string[] splits = RedeemedSet.Split(',');

            string keyString = key.ToString();

            for (int i = 0; i < splits.Length; i++)
            {
                if (splits[i] == keyString)
                {
                    return true;
                }
            }
            return false;
        }

        static string ToAlpha(int value)
        {
            // Writes base-26 digits from the right as letters and pads with 'A'. For 27, the
            // remainder 1 gives 'B', then 1 gives 'B', so the result is "AABB".
            char[] alpha = new char[4];
            int index = 3;
            while (value > 0)
            {
                int remainder = value % 26;
                alpha[index] = (char)((int)'A' + remainder);
                value /= 26;
                index--;
            }
            while (index >= 0)
            {
                alpha[index--] = 'A';
            }
            return new string(alpha);
        }

        static int ToDec(string value)
        {
            char[] cs = value.ToCharArray();
            int retVal = 0;
            for (int i = 0; i < cs.Length; i++)
            {
                // Reverses ToAlpha: "AABB" gives ((0*26+0)*26+1)*26+1 = 27.
                retVal = retVal * 26 + ((int)cs[i] - (int)'A');
            }
            return retVal;
        }
    }
}
