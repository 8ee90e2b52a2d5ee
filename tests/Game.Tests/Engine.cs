using Xunit;

// The engine stand-in's state is static (one player loop, one scene): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests keep their PlayerPrefs in a folder of their own, apart from a start's on this machine.
static class TestData
{
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Init()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Directory.CreateTempSubdirectory("game-tests").FullName);
	}
}
