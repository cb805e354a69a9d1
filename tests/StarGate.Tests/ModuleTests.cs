using Xunit;

/// <summary>The status tables that every FANUC and Mitsubishi result goes through.</summary>
public class ModuleTests
{
    [Theory]
    [InlineData(-17, 101)]
    [InlineData(-15, 103)]
    [InlineData(-14, 100)]   // no case of its own
    [InlineData(-11, 104)]
    [InlineData(0, 0)]
    [InlineData(17, 131)]
    [InlineData(18, 100)]
    public void MapErrorCode(short focas, short expected)
    {
        Assert.Equal(expected, Module1.MapErrorCode(focas));
    }

    [Theory]
    [InlineData(-2147023038, 605)]
    [InlineData(-2147023030, 609)]
    [InlineData(-2136997631, 301)]
    [InlineData(-1, 651)]
    [InlineData(0, 0)]
    [InlineData(1, 300)]
    [InlineData(-2147024809, 300)]
    public void MapHresult(int hr, short expected)
    {
        Assert.Equal(expected, Module1.MapHresult(hr));
    }
}
