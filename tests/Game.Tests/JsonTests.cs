/*
 * Tests Json.decode and Json.encode. Decoding yields JsonObject and JsonArray containers, with
 * whole numbers as long and fractions as double. Encoding and then decoding keeps nested values
 * and escaped text exactly, and text that isn't valid JSON decodes to null.
 */
using System.Collections.Generic;
using Prime31;
using Xunit;

public class JsonTests
{
    [Fact]
    public void DecodeGivesObjectsArraysAndNumberTypesTheCallersCast()
    {
        var root = Json.decode("{\"code\":200,\"rate\":1.5,\"ok\":true,\"none\":null,\"users\":[1,\"a\",{\"n\":-7}],\"empty\":{}}") as JsonObject;

        Assert.NotNull(root);
        // Whole numbers come back boxed as long, so unboxing needs a long cast, and
        // Convert.ToInt32 is how a caller gets an int.
        Assert.Equal(200L, (long)root["code"]);
        Assert.Equal(200, System.Convert.ToInt32(root["code"]));
        Assert.Equal(1.5, (double)root["rate"]);
        Assert.Equal(true, root["ok"]);
        Assert.Null(root["none"]);
        var users = root["users"] as JsonArray;
        Assert.Equal(3, users.Count);
        Assert.Equal("a", users[1]);
        // The test expects an object nested in an array to be readable as a plain
        // Dictionary<string, object> as well as a JsonObject.
        Assert.Equal(-7L, ((Dictionary<string, object>)users[2])["n"]);
        Assert.Empty((JsonObject)root["empty"]);
    }

    [Fact]
    public void EncodeThenDecodeKeepsNestedValuesAndEscapedStrings()
    {
        string tricky = "quote \" backslash \\ slash / line\nnext\ttab \u0001 한글";
        var data = new Dictionary<string, object>
        {
            { "Protocol", "ReqTest" },
            { "text", tricky },
            { "ids", new int[] { 3, 1, 2 } },
            { "list", new List<object> { 0.25, false, null, new Dictionary<string, object> { { "deep", 12345678901234L } } } },
        };

        string json = Json.encode(data);
        var back = Json.decode(json) as JsonObject;

        Assert.Equal("ReqTest", back["Protocol"]);
        Assert.Equal(tricky, back["text"]);
        // An int[] is encoded as a JSON array, keeps its order 3, 1, 2, and decodes to long
        // elements.
        Assert.Equal(new object[] { 3L, 1L, 2L }, ((JsonArray)back["ids"]).ToArray());
        var list = (JsonArray)back["list"];
        Assert.Equal(0.25, list[0]);
        Assert.Equal(false, list[1]);
        Assert.Null(list[2]);
        Assert.Equal(12345678901234L, ((JsonObject)list[3])["deep"]);
        // Re-encoding the decoded tree must give the first text again, so key order and number
        // formatting must survive the round trip.
        Assert.Equal(json, Json.encode(back));
    }

    [Fact]
    public void DecodeOfTextThatIsNotJsonGivesNull()
    {
        Assert.Null(Json.decode(string.Empty));
        // A truncated object, like an empty string or a bare word, must give null rather than a
        // partial tree or an exception.
        Assert.Null(Json.decode("{\"a\":"));
        Assert.Null(Json.decode("not json"));
    }
}
