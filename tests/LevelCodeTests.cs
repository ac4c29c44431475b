using Xunit;

// Level codes.
public class LevelCodeTests : World
{
    [Fact]
    public void ParseByteData_reads_each_digit()
    {
        var data = ByteDataParser.ParseByteData(2151);
        Assert.Equal(ByteDataParser.BData._GameType.FragGoal, data.GameType);
        Assert.Equal(10, data.FragGoal);
        Assert.Equal(1, data.TimeGoal);
        Assert.Equal(5, data.SpawnPoint);
        Assert.True(data.LockedByDefault);
        Assert.False(data.LockedForewer);

        Assert.True(ByteDataParser.ParseByteData(4102).LockedForewer);
        Assert.Equal(ByteDataParser.BData._GameType.SurvivalEndless, ByteDataParser.ParseByteData(3100).GameType);
    }

    [Fact]
    public void Decode_describes_the_level_or_the_error()
    {
        Assert.Equal("Kill 20 zombies at spawn point № 5. Level is unlocked", ByteDataParser.Decode("2250"));
        Assert.Equal("Survive 3 minutes at spawn point № 0. Level is Locked", ByteDataParser.Decode("1301"));
        Assert.Equal("Story at spawn point № 7. Level is Locked", ByteDataParser.Decode("4172"));
        Assert.Equal("ByteData must contain 4 digit", ByteDataParser.Decode("215"));
        Assert.Equal("Parse error", ByteDataParser.Decode("5150")); // game type 5
        Assert.Equal("Parse error", ByteDataParser.Decode("2153")); // lock state 3
        Assert.Equal("Parse error", ByteDataParser.Decode("2050")); // goal 0
    }

    [Fact]
    public void CreateRandomLevel_makes_valid_codes_within_the_clamp()
    {
        for (int i = 0; i < 200; i++)
        {
            int code = ByteDataParser.CreateRandomLevel(2310);
            var data = ByteDataParser.ParseByteData(code);
            Assert.NotNull(data);
            Assert.True(code / 1000 <= 2 && code / 100 % 10 <= 3 && code / 10 % 10 <= 1 && code % 10 == 0, code.ToString());
        }
    }
}
