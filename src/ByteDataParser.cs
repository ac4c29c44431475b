/*
 * Turns a four-digit level code into level settings, turns it into readable text, and builds
 * random codes. Digits are read from the right: units give the lock state, tens the spawn point,
 * hundreds the goal and thousands the game type. ParseByteData first checks each digit against the
 * allowed-digit array at the same index of DigitsList, then decodes it; Decode wraps this for
 * string input. CreateRandomLevel draws each digit from the same arrays. Init refills DigitsList
 * before either method walks it, because the list order is what ties each array to its place.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ByteDataParser
{
    /// <summary>
    /// Settings decoded from one code; FragGoal and TimeGoal are both filled from the same hundreds
    /// digit, whatever the game type.
    /// </summary>
    public class BData
    {
        public enum _GameType
        {
            SurvivialByTime,
            SurvivalEndless,
            FragGoal,
            Story,
        }

        public _GameType GameType;
        public int FragGoal;
        public int TimeGoal;
        public int SpawnPoint;
        public bool LockedByDefault;
        public bool LockedForewer;
    }

    /// <summary>
    /// Allowed values per place, units first: digit1 is the lock state (0 unlocked, 1 locked, 2
    /// locked forever), digit2 the spawn point, digit3 the goal and digit4 the game type.
    /// </summary>
    private static readonly int[] digit1 = new int[] {0,1,2};
    private static readonly int[] digit2 = new int[] {0,1,2,3,4,5,6,7,8,9};
    private static readonly int[] digit3 = new int[] {1,2,3,4,5,6,7,8,9};
    private static readonly int[] digit4 = new int[] { 1, 2, 3, 4 };

    /// <summary>
    /// Shared by parsing and random generation; index i holds the allowed digits for register i +
    /// 1.
    /// </summary>
    private static List<int[]> DigitsList = new List<int[]>();

    public static string Description = "\nByteData\n\n1 - Game Type\n\t1 - TimerBased\n\t2 - KillsBased\n\t3 - Unlimited Survival\n\t4 - Story\n\n2 - Goal\n\tKills / 10 or Time in minutes\n\n3 - SpawnPoint\n\tID\n\n4 - Locked State\n\t0 - Unlocked\n\t1 - Locked\n\t1 - Locked Forewer\n\t";



    private static void Init()
    {
   


        // Clearing before adding keeps the list at exactly four entries across repeated calls, so
        // index i keeps matching register i + 1.
        DigitsList.Clear();
        DigitsList.Add(digit1);
        DigitsList.Add(digit2);
       
        DigitsList.Add(digit3);
        DigitsList.Add(digit4);

    }

    public static BData ParseByteData(int ByteData)
    {
        Init();
        for (int i = 0; i < DigitsList.Count; i++)
        {
            // Example 2351: register 1 reads 1, register 2 reads 5, register 3 reads 3 and
            // register 4 reads 2, so each passes. A negative code gives negative digits in C#,
            // which no array contains, so it yields null. Only the lowest four places are checked,
            // so 12351 parses like 2351.
            int digit = GetRegister(ByteData, i + 1);

            List<int> arr = new List<int>(DigitsList[i]);
            if (!arr.Contains(digit))
            {
                Debug.Log("Digit " + (i + 1) + " Parse error");
                return null;
            }
        }
            BData data = new BData();


            // The thousands digit picks the type: 1 is survival by time, 2 frag goal, 3 endless
            // and 4 story, which is not the enum's declaration order.
            switch(GetRegister(ByteData, 4))
            {
            case 1:
                data.GameType = BData._GameType.SurvivialByTime;
                break;
            case 2:
                    data.GameType = BData._GameType.FragGoal;
                break;
            case 3:
                    data.GameType = BData._GameType.SurvivalEndless;
                break;
            case 4:
                    data.GameType = BData._GameType.Story;
                    break;
                default:
                    return null;
            }

            // With 2351, the hundreds digit 3 gives FragGoal 30 and TimeGoal 3.
            data.FragGoal = GetRegister(ByteData, 3) * 10;
            data.TimeGoal = GetRegister(ByteData, 3);

            data.SpawnPoint = GetRegister(ByteData, 2);

            // Units 0 leaves both flags false; 1 sets only LockedByDefault and 2 sets only
            // LockedForewer.
            data.LockedByDefault = GetRegister(ByteData, 1) == 1;
            data.LockedForewer = GetRegister(ByteData, 1) == 2;

            return data;

       



     }

    /// <summary>
    /// Returns the decimal digit at a 1-based place counted from the right: register 3 uses
    /// placeValue 100, so 2351 / 100 = 23 and 23 % 10 = 3.
    /// </summary>
    static int GetRegister(int ByteData, int register)
    {
        int placeValue = 1;

        for (int i = 1; i < register; i++)
        {
            placeValue *= 10;
        }

        return (ByteData / placeValue) % 10;
    }

    public static string Decode(string code)
    {
        // Length is checked before parsing, so "23" is rejected here. A four-character string such
        // as "-123" passes this check but then fails the digit check and gives "Parse error".
        if (code.Length != 4) { return "ByteData must contain 4 digit"; }

        int value;
        BData Data = int.TryParse(code, out value) ? ParseByteData(value) : null;

        if (Data == null) return "Parse error";

        string text= string.Empty;

        // Only one of these four conditions can match, so the text opens with a single goal
        // phrase; 2351 becomes "Kill 30 zombies at spawn point № 5. Level is Locked".
        text += (Data.GameType == BData._GameType.FragGoal) ? "Kill " + Data.FragGoal + " zombies " : string.Empty;
        text += (Data.GameType == BData._GameType.SurvivialByTime) ? "Survive " + Data.TimeGoal + " minutes " : string.Empty;
        text += (Data.GameType == BData._GameType.SurvivalEndless) ? "Survive " : string.Empty;
        text += (Data.GameType == BData._GameType.Story) ? "Story " : string.Empty;

        text += "at spawn point № " + Data.SpawnPoint + ". ";

        text += (Data.LockedByDefault || Data.LockedForewer) ? "Level is Locked" : "Level is unlocked";

        return text;
    }

    /// <summary>
    /// Builds the code from the units place up. Each drawn digit is capped at the clamp's digit in
    /// the same place, so with clamp 2500 a drawn hundreds digit of 7 becomes 5, and the units and
    /// tens become 0. The default 9999 caps nothing.
    /// </summary>
    public static int CreateRandomLevel(int clamp = 9999)
    {
        int level = 0;
        int placeValue = 1;

        Init();

        for (int i = 0; i < DigitsList.Count; i++)
        {
            int digit = GetRandomDigit(DigitsList[i]);

            int maxDigit = GetRegister(clamp, i + 1);

            level += (digit > maxDigit) ? maxDigit * placeValue : digit * placeValue;
            placeValue *= 10;

        }



        return level;
    }

    static int GetRandomDigit(int[] array)
    {

        // Draws between the smallest and largest allowed values of the array, for example 1 and 4
        // for the game-type digit.
        return Utils.RandomRange(Mathf.Min(array), Mathf.Max(array));
    }
}
