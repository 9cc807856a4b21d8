// The example is the host: it reads the scene's objects to show them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]
