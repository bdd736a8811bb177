using System.Reflection;
using SolraVia;
using Xunit;

namespace SolraVia.Tests
{
    public class StartTests
    {
        [Fact]
        public void EmbeddedAssembly_LoadsFleck2FromTheProgramsResource()
        {
            EmbeddedAssembly.Load("SolraVia.Fleck2.dll", "Fleck2.dll");
            // Looked up by the full display name, the form an AssemblyResolve request carries.
            Assembly fleck = EmbeddedAssembly.Get("Fleck2, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null");
            Assert.NotNull(fleck);
            Assert.Equal("Fleck2", fleck.GetName().Name);
        }
    }
}
