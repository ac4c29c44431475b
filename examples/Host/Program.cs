// The example host: does Unity's part for the game's scripts (scenes, frames, input).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
    }
}
