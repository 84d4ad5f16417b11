/*
 * Plays a game session for ten frames, then asserts it is in state Start and holds a non-null
 * particleEngine entry.
 */
using Xunit;

namespace GSS.Tests
{
    public class StartScreenTests
    {
        [Fact]
        public void GameLoadsAllContentAndShowsTheStartScreen()
        {
            GameSession.Play(s =>
            {
                s.Frames(10);
                Assert.Equal("Start", s.State);
                Assert.NotNull(s.Get<object>("particleEngine"));
            });
        }
    }
}
