using Xunit;

public class MultiDictionaryTests
{
    [Fact]
    public void KeepsSeveralValuesPerKey()
    {
        var d = new MultiDictionary<string, int>();
        Assert.Empty(d["none"]);
        d.Add("a", 1); d.Add("a", 2); d.Add("b", 3);
        Assert.Equal(new[] { 1, 2 }, d["a"]);
        Assert.True(d.Remove("a", 1));
        Assert.False(d.Remove("a", 9));
        Assert.Equal(new[] { 2 }, d["a"]);
        d.Remove("a", 2);
        Assert.Equal(new[] { "b" }, d.Keys);
        d["b"].Remove(3);               // the indexer gives the live list
        Assert.Empty(d["b"]);
        d.Clear();
        Assert.Empty(d.Keys);
    }

    [Fact]
    public void SortedKeysAscend()
    {
        var d = new MultiSortedDictionary<long, string>();
        d.Add(0x10000L, "x"); d.Add(3L, "y"); d.Add(0x10000L, "z");
        Assert.Equal(new[] { 3L, 0x10000L }, d.Keys);
        Assert.Equal(new[] { "x", "z" }, d[0x10000L]);
    }
}
