using UnityEngine;
using Xunit;

public class IntroTests
{
	// A new player ticks both terms, presses start and goes through the intro's story and dialog
	// (its line read) into the Play scene's stage 499.
	internal static void ReachStage499()
	{
		GameRun.Until(() => GameRun.Live<TitleEventReceiver>().accessTermsWindowObj.activeSelf);
		AccessTermsWindow terms = GameRun.Live<AccessTermsWindow>();
		terms.OnCheck(0, true);
		terms.OnCheck(1, true);
		terms.OnStart();
		GameRun.Until(() => Object.FindObjectOfType(typeof(IntroManager)) != null);
		IntroManager intro = GameRun.Live<IntroManager>();
		// The intro hides the title with its touch to start: its tap refused.
		Assert.True(Program.Run("tap TitleEventReceiver OnStart".Split(' ')));
		Assert.Equal("Title", GameRun.Scene);
		GameRun.Until(() => intro.buttonObj.activeSelf);
		intro.OnStartConversation();
		NextLine();
		GameRun.Until(() => GameRun.Scene == "Play" && Object.FindObjectOfType(typeof(Stage499)) != null);
	}

	// The dialog's line on the conversation box that shows it, read to its end (its two presses).
	internal static void NextLine()
	{
		ConversationBox box = null;
		GameRun.Until(() => (box = System.Array.Find(Object.FindObjectsOfType(typeof(ConversationBox)), b => ((ConversationBox)b).objs.activeSelf) as ConversationBox) != null);
		box.OnShowNextButton();
		box.OnPressNextButton();
	}

	[Fact]
	public void ANewPlayerGoesThroughTheTermsAndTheIntroIntoStage499()
	{
		using (new GameRun(false))
		{
			ReachStage499();
			Assert.Equal(499, GameManager.Instance.curStageId.Value);
		}
	}
}
