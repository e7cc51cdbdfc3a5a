using System.Runtime.CompilerServices;

// The tests drive the engine's internal stream control (dispatcher, controllers) directly.
[assembly: InternalsVisibleTo("Tests")]
