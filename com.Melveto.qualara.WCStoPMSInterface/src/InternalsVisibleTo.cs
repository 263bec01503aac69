using System.Runtime.CompilerServices;

// The repo tests (tests/, assembly BIG.Tests) drive the service's internal connection managers.
[assembly: InternalsVisibleTo("BIG.Tests")]
