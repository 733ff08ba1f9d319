using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void MainMenuLoads()
	{
		Load(0, 1);
		Assert.NotNull(Game.inst);
	}
}
