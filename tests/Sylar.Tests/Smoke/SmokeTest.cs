using Xunit;
namespace Sylar.Tests { public class SmokeTest { [Fact] public void Runs() { Assert.True(true); } } }
