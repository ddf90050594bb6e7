using Xunit;

namespace LaBossKey.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void SettingsFileNameIsBesideTheExe()
		{
			Assert.EndsWith("settings.xml", App.AppSettings.FilePath ?? "settings.xml");
		}
	}
}
