/*
 * Tests Localization by writing CSV text to a temp folder and loading it through Resources. It
 * checks lookup by language, merging of several tables, and how ByteReader reads rows.
 * Localization and Resources are static, so the tests share state and clear or restore it
 * themselves.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The text tables the game shows: NGUI's CSV (header KEY,<language>...; quoted fields may hold
// commas, doubled quotes and line breaks), looked up in the current language, the key itself
// when there is no text.
[Collection("Engine")]
public class LocalizationTests
{
	/// <summary>
	/// Writes the text as name.csv in a temp folder and loads it by name with Resources.root
	/// pointed there. The old root is restored in finally, so later loads use their own folder even
	/// if this load throws.
	/// </summary>
	static TextAsset Csv(string name, string text)
	{
		string root = Path.Combine(Path.GetTempPath(), "game-tests-localization");
		Directory.CreateDirectory(root);
		File.WriteAllText(Path.Combine(root, name + ".csv"), text);
		string kept = Resources.root;
		Resources.root = root;
		try { return Resources.Load<TextAsset>(name); }
		finally { Resources.root = kept; }
	}

	[Fact]
	public void LoadCsvParsesQuotedFieldsAndGetAnswersInTheCurrentLanguage()
	{
		// The dictionary is static, so it is cleared first to keep out keys left by another test.
		Localization.dictionary.Clear();
		TextAsset table = Csv("table0", "KEY,Korean,English\r\n"
			+ "@Msg,\"연결, 실패\",\"Say \"\"hi\"\",\nthen go\"\r\n"
			+ "@KoreanOnly,한국어,\r\n");

		Assert.True(Localization.LoadCSV(table, false));
		Localization.language = "English";
		Assert.Equal("Say \"hi\",\nthen go", Localization.Get("@Msg"));
		// The English cell of @KoreanOnly is empty, so Get falls back to the key, yet Exists still
		// reports the key as present.
		Assert.Equal("@KoreanOnly", Localization.Get("@KoreanOnly"));
		Assert.Equal("@Missing", Localization.Get("@Missing"));
		Assert.True(Localization.Exists("@KoreanOnly"));
		Assert.False(Localization.Exists("@Missing"));

		Localization.language = "Korean";
		Assert.Equal("연결, 실패", Localization.Get("@Msg"));
	}

	[Fact]
	public void LaterTablesAddTheirKeysToTheOnesLoaded()
	{
		Localization.dictionary.Clear();
		Localization.LoadCSV(Csv("table1", "KEY,Korean,English\n@A,가,A\n"));
		// The second table has its language columns in the other order. Loaded with true, it adds
		// @B, and Korean is still found by its header name, not its position.
		Localization.LoadCSV(Csv("table2", "KEY,English,Korean\n@B,B,나\n"), true);
		Localization.language = "Korean";
		Assert.Equal("가", Localization.Get("@A"));
		Assert.Equal("나", Localization.Get("@B"));
	}

	[Fact]
	public void ReadCsvRefillsOneRowListAndEndsWithNull()
	{
		ByteReader reader = new ByteReader(Csv("dialog", "a,b,128\n\"x,y\",z\n"));
		BetterList<string> row = reader.ReadCSV();
		Assert.Equal("128", row[2]);
		// ReadCSV hands back the same list each time, refilled with the next row, so a caller must
		// copy any values it wants to keep.
		Assert.Same(row, reader.ReadCSV());
		Assert.Equal(2, row.size);
		Assert.Equal("x,y", row[0]);
		// Past the last row ReadCSV gives null and leaves the shared list empty.
		Assert.Null(reader.ReadCSV());
		Assert.Equal(0, row.size);
	}
}
