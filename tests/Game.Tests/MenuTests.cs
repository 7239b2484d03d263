using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		[Fact]
		public void BootShowsTheMainMenuAndItsButtonsOpenTheirMenus()
		{
			using (Play play = new Play())
			{
				Assert.StartsWith("== MainMenu ==", play.Screen);
				Assert.Contains("[Story]", play.Screen);

				Assert.StartsWith("== LevelSelect ==", play.Do("tap Story"));
				Assert.StartsWith("== MainMenu ==", play.Do("back"));
				Assert.StartsWith("== Options ==", play.Do("tap Options"));
				Assert.StartsWith("== MainMenu ==", play.Do("tap Back"));
			}
		}
	}
}
