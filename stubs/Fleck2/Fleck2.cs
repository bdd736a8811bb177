// Stand-in for the Fleck2 WebSocket library that SolraVia embeds as the resource
// SolraVia.Fleck2.dll. No registry serves Fleck2 and nothing in the program calls it,
// so this is an empty assembly named Fleck2: Program loads it and AssemblyResolve hands it back.
namespace Fleck2 { }
