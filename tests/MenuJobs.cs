using UnityEngine;
using Xunit;

public class MenuJobs
{
	[Fact]
	public void Job01_Splash()
	{
		Play.Start("SplashState");
		Play.Run("wait 3.9");
		Assert.DoesNotContain("[scene] MainMenuState", Play.Output.ToString());
		Play.Run("wait 0.2");
		Assert.Contains("[scene] MainMenuState", Play.Output.ToString());
	}
}
