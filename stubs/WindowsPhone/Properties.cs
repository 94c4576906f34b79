// The phone stand-in's host hooks are internal: the host (PhoneHost) and the tests drive it.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PhoneHost")]
[assembly: InternalsVisibleTo("Cryp2pass.Tests")]
