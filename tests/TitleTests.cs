using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleShowsSixItemsAndConfirmOpensOptions()
	{
		var run = new GameRunner();
		Assert.True(run.Until(() => run.app.gamPha == 7, 400));
		// The title takes no keys for its first frames (joy_wait).
		run.Frames(10);
		run.Press(KeyCode.Return);
		var texts = DrawRecord.Texts();
		foreach (string item in new[] { "no98", "no97", "no99", "no93", "no92", "no8000" })
		{
			Assert.Contains(item, texts);
		}
		// Item 3 is the options.
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.DownArrow);
		run.Press(KeyCode.DownArrow);
		Assert.Equal(3, run.app.selNum);
		run.Press(KeyCode.Return);
		Assert.True(run.Until(() => run.app.gamPha == 17 || run.app.gamPha == 19, 60));
	}
}
