/*
 * Checks each crypt helper against a fixed 32-hex-digit result, and checks that md5_save also
 * leaves its result in the ZenleRiaCrypt preference.
 */
using Xunit;

public class CryptTests : GameTest
{
    [Fact]
    public void HashesMatchMd5ComputedElsewhere()
    {
        Assert.Equal("230cd239d4d6fbb014926383ec4dd234", crypt.md5_curr("car"));
        Assert.Equal("600d1b19f656f06f13341fc890358aa4", crypt.md5_save());
        Assert.Equal("600d1b19f656f06f13341fc890358aa4", UnityEngine.PlayerPrefs.GetString("ZenleRiaCrypt"));
        Assert.Equal("87cb2ff05404e0c39846af15a05271e8", crypt.md5_key_curr("u", "p", "t"));
        Assert.Equal("a288195832f8717bca4671416014a464", crypt.md5_crypt("premium"));
    }
}
