/*
 * Checks that a fresh start reaches the daily screen, state 14, with its receive button and no
 * exception.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void AFreshStartGoesThroughTheIntroScenesToTheDailyScreen ()
	{
		Start run = Start.Run (Start.NewDataFolder (), "wait 12", "screen");
		Assert.Contains ("state 14 (choosePlane)", run.log);
		Assert.Contains ("Button [ButtonReceive]", run.log);
		Assert.DoesNotContain ("Exception", run.log);
	}
}
