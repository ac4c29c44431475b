using UnityEngine;
using System.Collections.Generic;
using System;

public class ByteDataParser
{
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

    private static readonly int[] digit1 = new int[] {0,1,2};
    private static readonly int[] digit2 = new int[] {0,1,2,3,4,5,6,7,8,9};
    private static readonly int[] digit3 = new int[] {1,2,3,4,5,6,7,8,9};
    private static readonly int[] digit4 = new int[] { 1, 2, 3, 4 };

    private static List<int[]> DigitsList = new List<int[]>();

    public static string Description = "\nByteData\n\n1 - Game Type\n\t1 - TimerBased\n\t2 - KillsBased\n\t3 - Unlimited Survival\n\t4 - Story\n\n2 - Goal\n\tKills / 10 or Time in minutes\n\n3 - SpawnPoint\n\tID\n\n4 - Locked State\n\t0 - Unlocked\n\t1 - Locked\n\t1 - Locked Forewer\n\t";



    private static void Init()
    {
   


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
            int R = GetRegister(ByteData, i + 1);

            List<int> arr = new List<int>(DigitsList[i]);
            if (!arr.Contains(R))
            {
                Debug.Log("Digit " + (i + 1) + " Parse error");
                return null;
            }
        }
            BData parsebytedata = new BData();


            switch(GetRegister(ByteData, 4))
            {
            case 1:
                parsebytedata.GameType = BData._GameType.SurvivialByTime;
                break;
            case 2:
                    parsebytedata.GameType = BData._GameType.FragGoal;
                break;
            case 3:
                    parsebytedata.GameType = BData._GameType.SurvivalEndless;
                break;
            case 4:
                    parsebytedata.GameType = BData._GameType.Story;
                    break;
                default:
                    return null;
            }

            parsebytedata.FragGoal = GetRegister(ByteData, 3) * 10;
            parsebytedata.TimeGoal = GetRegister(ByteData, 3);

            parsebytedata.SpawnPoint = GetRegister(ByteData, 2);

            parsebytedata.LockedByDefault = GetRegister(ByteData, 1) == 1;
            parsebytedata.LockedForewer = GetRegister(ByteData, 1) == 2;

            return parsebytedata;

       



     }

    static int GetRegister(int ByteData, int register)
    {
        int result = -1;

        int clamp = 1;

        for (int i = 1; i < register; i++)
        {
            clamp *= 10;
        }

        result = (ByteData / (clamp)) % 10;

        return result;
    }

    public static string Decode(string code)
    {
        if (code.Length != 4) { return "ByteData must contain 4 digit"; }

        int value;
        BData Data = int.TryParse(code, out value) ? ParseByteData(value) : null;

        if (Data == null) return "Parse error";

        string V= string.Empty;

        V += (Data.GameType == BData._GameType.FragGoal) ? "Kill " + Data.FragGoal + " zombies " : string.Empty;
        V += (Data.GameType == BData._GameType.SurvivialByTime) ? "Survive " + Data.TimeGoal + " minutes " : string.Empty;
        V += (Data.GameType == BData._GameType.SurvivalEndless) ? "Survive " : string.Empty;
        V += (Data.GameType == BData._GameType.Story) ? "Story " : string.Empty;

        V += "at spawn point № " + Data.SpawnPoint + ". ";

        V += (Data.LockedByDefault || Data.LockedForewer) ? "Level is Locked" : "Level is unlocked";

        return V;
    }

    public static int CreateRandomLevel(int clamp = 9999)
    {
        int Res = 0;
        int base_clamp = 1;

        Init();

        for (int i = 0; i < DigitsList.Count; i++)
        {
            int R = GetRandomDigit(DigitsList[i]);

            int C = GetRegister(clamp, i + 1);

            Res += (R > C) ? C * base_clamp : R * base_clamp;
            base_clamp *= 10;

        }



        return Res;
    }

    static int GetRandomDigit(int[] array)
    {

        return Utils.RandomRange(Mathf.Min(array), Mathf.Max(array));
    }
}
